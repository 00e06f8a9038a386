// Stand-in for Unity's engine API (UnityEngine): MonoBehaviour with its messages (Awake, OnEnable,
// Start, Update, OnDisable, OnDestroy, found by name at any access level) and coroutines.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, running, started;
		internal List<Coroutine> routines;
		MessageSet m_Messages;

		internal MessageSet messages { get { return m_Messages ?? (m_Messages = Messages.For(GetType())); } }

		/// <summary>
		/// Awake the first time the object is live, then OnEnable/OnDisable when "live and enabled"
		/// changes. Leaving the scene hierarchy (deactivation) stops the coroutines.
		/// </summary>
		internal override void RefreshState()
		{
			if (m_GameObject == null || destroyed || dying) return;
			bool live = m_GameObject.IsLive;
			if (live && !awoken)
			{
				awoken = true;
				Engine.behaviours.Add(this);
				Messages.Call(this, messages.Awake);
				if (destroyed || dying) return;
				live = m_GameObject.IsLive;
			}
			bool run = live && m_Enabled;
			if (run != running)
			{
				running = run;
				Messages.Call(this, run ? messages.OnEnable : messages.OnDisable);
			}
			if (!m_GameObject.IsLive) StopRoutines();
		}

		/// <summary>Runs the routine at once up to its first yield.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartRoutine(this, routine, null);
		}

		/// <summary>Starts the IEnumerator method of that name (any access level), passing the value if it takes one.</summary>
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value != null);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			IEnumerator routine = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
			return Engine.StartRoutine(this, routine, methodName);
		}

		/// <summary>Stops the routines of this behaviour that were started under that name.</summary>
		public void StopCoroutine(string methodName)
		{
			if (routines == null) return;
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.name != methodName) continue;
				c.stopped = true;
				routines.Remove(c);
			}
		}

		/// <summary>Stops every routine of this behaviour, the one running now included.</summary>
		public void StopAllCoroutines()
		{
			StopRoutines();
		}

		internal void StopRoutines()
		{
			if (routines == null || routines.Count == 0) return;
			foreach (Coroutine c in routines) c.stopped = true;
			routines.Clear();
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done, stopped;
		internal int resumeFrame;
		internal double resumeTime;
		/// <summary>The nested routine this one waits for, and the routine waiting for this one.</summary>
		internal Coroutine waitingFor, waiter;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	internal sealed class MessageSet
	{
		public MethodInfo Awake, Start, Update, OnEnable, OnDisable, OnDestroy;
	}

	/// <summary>Finds and calls methods by name through reflection, private ones of base classes included.</summary>
	internal static class Messages
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<System.Type, MessageSet> sets = new Dictionary<System.Type, MessageSet>();
		static readonly Dictionary<(System.Type, string, bool), MethodInfo> found = new Dictionary<(System.Type, string, bool), MethodInfo>();

		public static MessageSet For(System.Type type)
		{
			MessageSet s;
			if (sets.TryGetValue(type, out s)) return s;
			s = new MessageSet
			{
				Awake = Parameterless(type, "Awake"),
				Start = Parameterless(type, "Start"),
				Update = Parameterless(type, "Update"),
				OnEnable = Parameterless(type, "OnEnable"),
				OnDisable = Parameterless(type, "OnDisable"),
				OnDestroy = Parameterless(type, "OnDestroy"),
			};
			sets[type] = s;
			return s;
		}

		static MethodInfo Parameterless(System.Type type, string name)
		{
			for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, Declared, null, System.Type.EmptyTypes, null);
				if (m != null) return m;
			}
			return null;
		}

		/// <summary>The most derived method of that name taking no argument or one; with an argument, one taking it is preferred.</summary>
		public static MethodInfo Find(System.Type type, string name, bool withArgument)
		{
			var key = (type, name, withArgument);
			MethodInfo result;
			if (found.TryGetValue(key, out result)) return result;
			MethodInfo none = null, one = null;
			for (System.Type t = type; t != null && t != typeof(MonoBehaviour) && none == null && one == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name != name) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && none == null) none = m;
					if (n == 1 && one == null) one = m;
				}
			}
			result = withArgument ? one ?? none : none ?? one;
			found[key] = result;
			return result;
		}

		/// <summary>Calls the method; an exception is logged, as Unity does, and does not reach the caller.</summary>
		public static void Call(MonoBehaviour target, MethodInfo m)
		{
			if (m == null) return;
			try
			{
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
			}
		}

		public static bool Send(MonoBehaviour target, string name, object value)
		{
			MethodInfo m = Find(target.GetType(), name, value != null);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			try
			{
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
			}
			return true;
		}
	}
}
