/// <summary>
/// Placeholder until the scene is written.
/// </summary>
public static class BattleSkillsScene
{
	public static void Run()
	{
	}
}
