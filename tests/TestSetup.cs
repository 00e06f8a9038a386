using System;
using System.IO;

// The engine stand-in is one process-wide world, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the game printed (logs, dialogs, sounds) while an action ran.
/// </summary>
public static class Printed
{
	public static string While(Action _action)
	{
		TextWriter console = Console.Out;
		StringWriter writer = new StringWriter();
		Console.SetOut(writer);
		try { _action(); }
		finally { Console.SetOut(console); }
		return writer.ToString();
	}
}
