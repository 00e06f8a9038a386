using System;

/// <summary>
/// The host: builds a scene in code, as Unity would load it from the scene and its prefabs, then
/// plays it frame by frame with the player's input, printing what the game does.
/// Usage: dotnet run --project example -- battle|boss|endless|menu
/// </summary>
public static class Program
{
	public static int Main(string[] _args)
	{
		string scene = _args.Length > 0 ? _args[0] : "";
		switch (scene)
		{
			case "battle":
				BattleSpellsScene.Run();
				BattleSkillsScene.Run();
				return 0;
			case "boss":
				BossScene.Run();
				return 0;
			case "endless":
				EndlessScene.Run();
				return 0;
			case "menu":
				MenuScene.Run();
				return 0;
			default:
				Console.WriteLine("usage: dotnet run --project example -- battle|boss|endless|menu");
				return 2;
		}
	}
}
