/// <summary>
/// Placeholder until the scene is written.
/// </summary>
public static class MenuScene
{
	public static void Run()
	{
	}
}
