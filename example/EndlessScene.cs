/// <summary>
/// Placeholder until the scene is written.
/// </summary>
public static class EndlessScene
{
	public static void Run()
	{
	}
}
