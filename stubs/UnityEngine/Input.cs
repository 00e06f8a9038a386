// Stand-in for Unity's engine API (UnityEngine): Input, the keys and pointer the host plays.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> current = new HashSet<KeyCode>();

		/// <summary>Set by EngineHost.SetMouse.</summary>
		public static Vector3 mousePosition { get; internal set; }

		/// <summary>True only in the frame after EngineHost.KeyDown(key).</summary>
		public static bool GetKeyDown(KeyCode key) { return current.Contains(key); }

		internal static void BeginFrame()
		{
			current.Clear();
			current.UnionWith(pending);
			pending.Clear();
		}

		internal static void EndFrame() { current.Clear(); }
	}
}
