// Stand-in for Unity's engine API (UnityEngine): Component and Behaviour, the parts attached to a
// GameObject.

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }

		internal override string GetName() { return m_GameObject == null ? base.GetName() : m_GameObject.name; }

		internal override void SetName(string value)
		{
			if (m_GameObject == null) base.SetName(value);
			else m_GameObject.name = value;
		}

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { m_GameObject.SendMessage(methodName, value); }

		/// <summary>Brings the component's messages in line with its object's state (behaviours only).</summary>
		internal virtual void RefreshState() { }

		/// <summary>Copies the engine-held state of the same component type, for Instantiate.</summary>
		internal virtual void CopyEngineState(Component source) { }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		/// <summary>A change runs OnEnable or OnDisable at once while the object is active.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				RefreshState();
			}
		}

		internal override void CopyEngineState(Component source) { m_Enabled = ((Behaviour)source).m_Enabled; }
	}
}
