// Stand-in for the Unity engine (UnityEngine.Component, Behaviour, MonoBehaviour): components of a
// GameObject with Unity's lookups and legacy shortcuts; Behaviour.enabled driving
// OnEnable/OnDisable; MonoBehaviour's Invoke timers and coroutines (run by EngineCore).
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken, m_onEnabled, m_started;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.m_transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		/// <summary>
		/// Compares the tag strings only; Unity also logs an error when the tag asked for is not
		/// defined in the project, which this stub never does.
		/// </summary>
		public bool CompareTag(string tag) { return m_gameObject.m_tag == tag; }

		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

		// Legacy shortcuts of Unity 4.
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if(m_enabled == value) return;
				m_enabled = value;
				if(m_awoken) EngineCore.Refresh(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) { EngineCore.AddInvoke(this, methodName, time, 0f); }
		public void CancelInvoke() { EngineCore.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineCore.CancelInvoke(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			System.Reflection.MethodInfo method = null;
			for(System.Type type = GetType(); method == null; type = type.BaseType)
				method = type.GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
			return Coroutine.Start(this, (IEnumerator)method.Invoke(this, null), methodName);
		}
		public void StopCoroutine(string methodName) { Coroutine.Stop(this, methodName); }
		public void StopAllCoroutines() { Coroutine.Stop(this, null); }
	}
}
