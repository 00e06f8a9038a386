// Stand-in for Unity's engine API (UnityEngine): Resources.Load, answering from the assets the host
// registered, else from text files under Resources/ in the output folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>
		/// The asset of that type registered under the path (for a GameObject asked for as a component
		/// type, that component on it), else a TextAsset read from Resources/&lt;path&gt;.json or .txt, else null.
		/// Repeated loads return the same asset.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			List<Object> atPath;
			if (Engine.assets.TryGetValue(path, out atPath))
			{
				foreach (Object asset in atPath)
				{
					if (type.IsInstanceOfType(asset)) return asset;
					GameObject go = asset as GameObject;
					Component component = go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
					if (component != null) return component;
				}
				return null;
			}
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			foreach (string extension in new[] { ".json", ".txt" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
				if (!File.Exists(file)) continue;
				TextAsset text = new TextAsset(File.ReadAllText(file));
				text.name = Path.GetFileName(path);
				Engine.assets[path] = new List<Object> { text };
				return text;
			}
			return null;
		}
	}
}
