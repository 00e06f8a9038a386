// Stand-in for Unity's engine API (UnityEngine): the host's side (EngineHost: frames, input, assets,
// reset) and the engine's bookkeeping of objects, behaviours, coroutines and destroy requests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>What Application.persistentDataPath answers.</summary>
		public static string PersistentDataPath { get; set; } =
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameHost");

		/// <summary>
		/// One frame: time advances, pending Starts run, then Update of every enabled behaviour on
		/// active objects, then the coroutines due, then the frame's Destroy requests.
		/// </summary>
		public static void Frame(float deltaTime = 1f / 30f)
		{
			Engine.frameCount++;
			Time.now += deltaTime;
			Time.deltaTime = deltaTime;
			Input.BeginFrame();
			List<MonoBehaviour> all = Engine.behaviours;
			for (int i = 0; i < all.Count; i++)
			{
				MonoBehaviour b = all[i];
				if (!b.running || b.started || b.destroyed) continue;
				b.started = true;
				Messages.Call(b, b.messages.Start);
			}
			for (int i = 0, n = all.Count; i < n; i++)
			{
				MonoBehaviour b = all[i];
				if (b.running && b.started && !b.destroyed && b.messages.Update != null) Messages.Call(b, b.messages.Update);
			}
			Engine.ResumeRoutines();
			Engine.DestroyPending();
			Input.EndFrame();
		}

		/// <summary>Frames until that much time has passed.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 30f)
		{
			double end = Time.now + seconds;
			while (Time.now < end - 1e-6) Frame(deltaTime);
		}

		/// <summary>Input.GetKeyDown(key) is true during the next frame only.</summary>
		public static void KeyDown(KeyCode key)
		{
			Input.pending.Add(key);
		}

		public static void SetMouse(Vector3 screenPosition)
		{
			Input.mousePosition = screenPosition;
		}

		/// <summary>
		/// What Resources.Load(path) returns. Assets of different types may share a path, as an atlas
		/// prefab and its texture do; one of the same type is replaced.
		/// </summary>
		public static void RegisterAsset(string path, Object asset)
		{
			List<Object> atPath;
			if (!Engine.assets.TryGetValue(path, out atPath)) Engine.assets[path] = atPath = new List<Object>();
			atPath.RemoveAll(a => a.GetType() == asset.GetType());
			atPath.Add(asset);
		}

		/// <summary>
		/// A GameObject that is an asset, not part of the scene, nor are its components and the
		/// GameObjects parented under it: no messages, no Update, not found by FindObjectsOfType,
		/// until Instantiate clones it into the scene.
		/// </summary>
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.isPrefab = true;
			return go;
		}

		/// <summary>
		/// As on a fresh start: every object destroyed at once (OnDisable/OnDestroy run), assets
		/// cleared, time 0, input cleared, Random reseeded.
		/// </summary>
		public static void Reset()
		{
			for (int pass = 0; pass < 3 && Engine.objects.Count > 0; pass++)
			{
				foreach (GameObject go in Engine.objects.ToArray())
					if (!go.destroyed && (object)go.transform.m_Parent == null) Engine.DestroyNow(go);
			}
			foreach (GameObject go in Engine.objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			Engine.objects.Clear();
			Engine.behaviours.Clear();
			Engine.routines.Clear();
			Engine.pendingDestroy.Clear();
			Engine.assets.Clear();
			Engine.frameCount = 0;
			Time.now = 0;
			Time.deltaTime = 0f;
			Input.pending.Clear();
			Input.current.Clear();
			Input.mousePosition = Vector3.zero;
			Random.seed = Random.DefaultSeed;
		}
	}

	internal static class Engine
	{
		/// <summary>Every GameObject not destroyed, scene and asset alike, in creation order.</summary>
		internal static readonly List<GameObject> objects = new List<GameObject>();
		/// <summary>Every awoken behaviour, in the order of Awake.</summary>
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();
		internal static int frameCount;
		static bool behavioursDirty;

		#region Coroutines

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, name = name };
			if (owner.routines == null) owner.routines = new List<Coroutine>();
			owner.routines.Add(c);
			routines.Add(c);
			Step(c);
			return c;
		}

		/// <summary>Runs the routine to its next yield and records what it waits for.</summary>
		static void Step(Coroutine c)
		{
			while (true)
			{
				if (c.stopped) return;
				bool more;
				try
				{
					more = c.routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
				}
				if (c.stopped) return;
				if (!more)
				{
					Finish(c);
					return;
				}
				object yielded = c.routine.Current;
				if (yielded is IEnumerator) yielded = StartRoutine(c.owner, (IEnumerator)yielded, null);
				Coroutine inner = yielded as Coroutine;
				if (inner != null)
				{
					if (inner.done) continue;
					inner.waiter = c;
					c.waitingFor = inner;
					return;
				}
				c.resumeFrame = frameCount + 1;
				WaitForSeconds wait = yielded as WaitForSeconds;
				c.resumeTime = wait == null ? 0 : Time.now + wait.seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			if (c.owner.routines != null) c.owner.routines.Remove(c);
			Coroutine waiter = c.waiter;
			if (waiter != null && !waiter.stopped && !waiter.done && waiter.waitingFor == c)
			{
				waiter.waitingFor = null;
				Step(waiter);
			}
		}

		internal static void ResumeRoutines()
		{
			for (int i = 0, n = routines.Count; i < n; i++)
			{
				Coroutine c = routines[i];
				if (c.stopped || c.done || c.waitingFor != null) continue;
				if (frameCount < c.resumeFrame || Time.now < c.resumeTime - 1e-5) continue;
				Step(c);
			}
			routines.RemoveAll(c => c.stopped || c.done);
		}

		#endregion

		#region Destroy

		internal static void QueueDestroy(Object obj)
		{
			if (obj == null || obj.dying) return;
			pendingDestroy.Add(obj);
		}

		internal static void DestroyPending()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] due = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object obj in due) DestroyNow(obj);
			}
			if (behavioursDirty)
			{
				behaviours.RemoveAll(b => b.destroyed);
				behavioursDirty = false;
			}
		}

		/// <summary>OnDisable, then OnDestroy, on the object and its hierarchy; then it is gone (fake null).</summary>
		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed || obj.dying) return;
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component of '" + obj.name + "' is not allowed.");
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = obj as Component;
				if (c != null) DestroyComponent(c);
				else obj.destroyed = true;
				return;
			}
			List<GameObject> tree = new List<GameObject>();
			Collect(go, tree);
			foreach (GameObject g in tree) g.dying = true;
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if ((object)b == null) continue;
					if (b.running)
					{
						b.running = false;
						Messages.Call(b, b.messages.OnDisable);
					}
					b.StopRoutines();
				}
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if ((object)b != null && b.awoken) Messages.Call(b, b.messages.OnDestroy);
				}
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components)
				{
					c.destroyed = true;
					if (c is MonoBehaviour) behavioursDirty = true;
				}
				g.destroyed = true;
				objects.Remove(g);
			}
			go.transform.Link(null);
		}

		static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, tree);
		}

		static void DestroyComponent(Component c)
		{
			c.dying = true;
			MonoBehaviour b = c as MonoBehaviour;
			if ((object)b != null)
			{
				if (b.running)
				{
					b.running = false;
					Messages.Call(b, b.messages.OnDisable);
				}
				b.StopRoutines();
				if (b.awoken) Messages.Call(b, b.messages.OnDestroy);
				behavioursDirty = true;
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		#endregion
	}
}
