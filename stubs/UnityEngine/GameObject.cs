// Stand-in for Unity's engine API (UnityEngine): GameObject, a named holder of components with
// its own active flag, tag and layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>(4);
		internal bool m_Active = true;
		/// <summary>Set by EngineHost.NewPrefab: the hierarchy under it is an asset, not part of the scene.</summary>
		internal bool isPrefab;
		readonly Transform m_Transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		/// <summary>Active, at the scene root.</summary>
		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			Attach(m_Transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public bool activeSelf { get { return m_Active; } }

		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
					if (!t.gameObject.m_Active) return false;
				return true;
			}
		}

		/// <summary>Active in a scene hierarchy (not an asset) and not destroyed: messages, Update and coroutines run.</summary>
		internal bool IsLive
		{
			get
			{
				if (destroyed) return false;
				Transform t = m_Transform;
				while (true)
				{
					GameObject g = t.gameObject;
					if (!g.m_Active) return false;
					if ((object)t.m_Parent == null) return !g.isPrefab;
					t = t.m_Parent;
				}
			}
		}

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			m_Active = value;
			RefreshTree();
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			components.Add(c);
		}

		/// <summary>Brings every behaviour of the hierarchy in line with its active and enabled state.</summary>
		internal void RefreshTree()
		{
			if (destroyed) return;
			foreach (Component c in components.ToArray())
				if (!c.destroyed && c.m_GameObject == this) c.RefreshState();
			foreach (Transform child in m_Transform.children.ToArray())
				child.gameObject.RefreshTree();
		}

		/// <summary>Runs Awake and OnEnable at once when the object is active in the scene.</summary>
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			c.RefreshState();
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			List<T> found = new List<T>();
			if (activeInHierarchy) Collect(found, false, true);
			return found.Count > 0 ? found[0] : default(T);
		}

		/// <summary>The object itself, then its descendants depth-first; active ones only unless asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			if (includeInactive || activeInHierarchy) Collect(found, includeInactive, false);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive, bool firstOnly)
		{
			foreach (Component c in components)
			{
				if (!(c is T)) continue;
				found.Add((T)(object)c);
				if (firstOnly) return;
			}
			foreach (Transform child in m_Transform.children)
			{
				GameObject g = child.gameObject;
				if (!includeInactive && !g.m_Active) continue;
				g.Collect(found, includeInactive, firstOnly);
				if (firstOnly && found.Count > 0) return;
			}
		}

		/// <summary>
		/// Calls the method of that name, at any access level, on every behaviour of this object.
		/// Inactive objects get nothing; a missing receiver is logged.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.destroyed) continue;
				if (Messages.Send(mb, methodName, value)) received = true;
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
