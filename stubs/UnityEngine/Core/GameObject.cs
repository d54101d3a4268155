// Stand-in for the Unity engine (UnityEngine.GameObject): a named, tagged, layered object holding
// a Transform and components; active state with Unity's activeSelf/activeInHierarchy rules,
// component lookup, messages by name and the static Find functions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal Transform m_transform;
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true, m_template, m_keep;
		internal int m_layer;
		internal string m_tag = "Untagged";

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool template)
		{
			m_name = name;
			m_template = template;
			m_transform = (Transform)EngineCore.NewComponent(typeof(Transform), this);
			if(!template) EngineCore.s_objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		public int layer { get { return m_layer; } set { m_layer = value; } }
		/// <summary>
		/// The tag setter takes any string, unlike Unity, which throws when the tag is not defined
		/// in the project's tag list.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }

		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return m_activeSelf && (m_transform.m_parent is null || m_transform.m_parent.m_gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if(m_activeSelf == value) return;
			m_activeSelf = value;
			EngineCore.ActivationChanged(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return EngineCore.AddComponent(this, componentType); }

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach(Component c in m_components) if(type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : Component { return (T[])GetComponents(typeof(T)); }
		public Component[] GetComponents(Type type) { return EngineCore.Collect(this, type, false, false, true); }

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			Component[] all = EngineCore.Collect(this, type, true, false, false);
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return (T[])GetComponentsInChildren(typeof(T), false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return (T[])GetComponentsInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return EngineCore.Collect(this, type, true, includeInactive, false); }

		public void SendMessage(string methodName) { EngineCore.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, object value) { EngineCore.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { EngineCore.SendMessage(this, methodName, null, false, options, 0); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { EngineCore.SendMessage(this, methodName, value, true, options, 0); }

		// Legacy shortcuts of Unity 4.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public static GameObject Find(string name) { return EngineCore.Find(name); }
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach(GameObject go in EngineCore.s_objects) if(go.m_tag == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}
	}
}
