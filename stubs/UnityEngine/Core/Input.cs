// Stand-in for the Unity engine (UnityEngine.Input, Touch, TouchPhase, KeyCode): input from the
// queue the host fills through Engine.Touch/PressKey/SetAxis. Each frame takes one queued event
// per finger (a finger held in between reports Stationary); the mouse button is emulated from the
// touches as on a phone; a pressed key is down (and held) for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		LeftShift = 304, LeftControl = 306, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public struct Touch
	{
		internal int m_fingerId;
		internal Vector2 m_position;
		internal TouchPhase m_phase;

		public int fingerId { get { return m_fingerId; } }
		public Vector2 position { get { return m_position; } }
		public TouchPhase phase { get { return m_phase; } }
	}

	public sealed class Input
	{
		static readonly List<Touch> s_queue = new List<Touch>();
		static readonly Dictionary<int, Vector2> s_fingers = new Dictionary<int, Vector2>();
		static Touch[] s_touches = new Touch[0];
		static readonly HashSet<KeyCode> s_pending = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

		internal static void Queue(int fingerId, Vector2 position, TouchPhase phase)
		{
			s_queue.Add(new Touch { m_fingerId = fingerId, m_position = position, m_phase = phase });
		}
		internal static void Hold(int fingerId, Vector2 down, Vector2? at)
		{
			Vector2 last;
			bool held = s_fingers.TryGetValue(fingerId, out last);
			if(at == null) { if(held) Queue(fingerId, last, TouchPhase.Ended); }
			else Queue(fingerId, held ? at.Value : down, held ? TouchPhase.Moved : TouchPhase.Began);
		}
		internal static void QueueKey(KeyCode key) { s_pending.Add(key); }
		internal static void SetAxis(string name, float value) { s_axes[name] = value; }

		internal static void BeginFrame()
		{
			s_down.Clear();
			s_down.UnionWith(s_pending);
			s_pending.Clear();

			List<Touch> touches = new List<Touch>();
			for(int i = 0; i < s_queue.Count;)
			{
				Touch t = s_queue[i];
				if(touches.Exists(x => x.m_fingerId == t.m_fingerId)) { i++; continue; }
				s_queue.RemoveAt(i);
				touches.Add(t);
			}
			foreach(KeyValuePair<int, Vector2> f in s_fingers)
				if(!touches.Exists(x => x.m_fingerId == f.Key))
					touches.Add(new Touch { m_fingerId = f.Key, m_position = f.Value, m_phase = TouchPhase.Stationary });
			touches.Sort((a, b) => a.m_fingerId.CompareTo(b.m_fingerId));
			foreach(Touch t in touches)
			{
				if(t.m_phase == TouchPhase.Ended || t.m_phase == TouchPhase.Canceled) s_fingers.Remove(t.m_fingerId);
				else s_fingers[t.m_fingerId] = t.m_position;
			}
			s_touches = touches.ToArray();
		}

		internal static void Reset()
		{
			s_queue.Clear();
			s_fingers.Clear();
			s_touches = new Touch[0];
			s_pending.Clear();
			s_down.Clear();
			s_axes.Clear();
		}

		public static int touchCount { get { return s_touches.Length; } }
		public static Touch GetTouch(int index) { return s_touches[index]; }

		static bool AnyTouch(bool began, bool held, bool ended)
		{
			foreach(Touch t in s_touches)
			{
				bool end = t.m_phase == TouchPhase.Ended || t.m_phase == TouchPhase.Canceled;
				if((began && t.m_phase == TouchPhase.Began) || (held && !end) || (ended && end)) return true;
			}
			return false;
		}
		// A button is also held while its key (KeyCode.Mouse0 + button) is, as in Unity.
		public static bool GetMouseButton(int button) { return button == 0 && AnyTouch(false, true, false) || GetKey(KeyCode.Mouse0 + button); }

		/// <summary>
		/// GetKey and GetKeyDown read the same set, so both are true only in the one frame after
		/// the key was queued. In Unity, GetKey stays true for every frame the key is held, and
		/// GetKeyDown is true only in the first of those frames.
		/// </summary>
		public static bool GetKey(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }

		/// <summary>
		/// An axis name that was never set gives 0 in this stub, unlike Unity, which throws for an
		/// axis not set up in the input settings.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float v;
			return s_axes.TryGetValue(axisName, out v) ? v : 0f;
		}
	}
}
