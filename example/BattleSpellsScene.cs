/// <summary>
/// Placeholder until the scene is written.
/// </summary>
public static class BattleSpellsScene
{
	public static void Run()
	{
	}
}
