/// <summary>
/// Placeholder until the scene is written.
/// </summary>
public static class BossScene
{
	public static void Run()
	{
	}
}
