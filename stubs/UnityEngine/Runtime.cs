// Stand-in for Unity's engine API (UnityEngine): Time, Random, Debug and Application.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now;

		/// <summary>Seconds since the start, fixed within a frame.</summary>
		public static float time { get { return (float)now; } }

		/// <summary>The length of the last frame.</summary>
		public static float deltaTime { get; internal set; }

		public static int frameCount { get { return Engine.frameCount; } }
	}

	public static class Random
	{
		internal const int DefaultSeed = 0;
		static System.Random generator = new System.Random(DefaultSeed);
		static int m_Seed = DefaultSeed;

		/// <summary>Setting re-seeds the generator.</summary>
		public static int seed
		{
			get { return m_Seed; }
			set
			{
				m_Seed = value;
				generator = new System.Random(value);
			}
		}

		/// <summary>min inclusive, max exclusive; min when the range is empty.</summary>
		public static int Range(int min, int max)
		{
			return min >= max ? min : generator.Next(min, max);
		}

		/// <summary>Both ends inclusive.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>0..1, both inclusive.</summary>
		public static float value
		{
			get { return (float)(generator.Next(0, 16777217) / 16777216.0); }
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = generator.NextDouble() * 2.0 * Math.PI;
				double r = Math.Sqrt(value);
				return new Vector2((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)));
			}
		}
	}

	/// <summary>Prints to the console.</summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + (message == null ? "Null" : message.ToString()));
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + (message == null ? "Null" : message.ToString()));
		}

		public static void LogException(Exception exception)
		{
			Console.WriteLine("Exception: " + exception);
		}
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
	}

	public static class Application
	{
		/// <summary>The game is built for phones.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		/// <summary>EngineHost.PersistentDataPath, created if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(EngineHost.PersistentDataPath);
				return EngineHost.PersistentDataPath;
			}
		}
	}
}
