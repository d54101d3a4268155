// Stand-in for the Unity engine (UnityEngine.Animation, AnimationState, AnimationClip, AnimationEvent,
// WrapMode, AnimationBlendMode, PlayMode): the legacy animation player without poses. Each frame
// (EngineHooks.Frame) the enabled states of an enabled Animation on an active object advance by
// deltaTime * speed. Once/Default clips stop and rewind at their end (or at 0 when playing backwards);
// Loop, PingPong and ClampForever keep playing (time keeps counting). Clip events whose time is
// crossed (each loop too) are sent by name to the Animation's object with SendMessage, the argument
// picked by the receiving method's parameter (string, float, int, Object or AnimationEvent).
// playAutomatically plays `clip` when the Animation becomes enabled and active with nothing playing.
// CrossFade acts at once (no fading).
// Layouts set: Animation clip (a name in clips stands for that clip), clips (AnimationClip[]: the
// named states), playAutomatically, wrapMode; AnimationClip name, length, wrapMode, events (AnimationEvent[] with time,
// functionName, stringParameter, floatParameter, intParameter, objectReferenceParameter).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	public sealed class AnimationClip : Object
	{
		public AnimationClip() { }

		public float length { get; internal set; }
		public WrapMode wrapMode { get; set; }
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}

	public sealed class AnimationState
	{
		internal Animation m_owner;
		internal bool m_enabled, m_fresh;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			m_owner = owner;
			this.clip = clip;
			this.name = name;
		}

		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }

		// Enabling a state makes it play from its current time.
		public bool enabled
		{
			get { return m_enabled; }
			set { if(value && !m_enabled) m_fresh = true; m_enabled = value; }
		}

		// Bones are not animated here, so mixing transforms change nothing that can be read back.
		public void AddMixingTransform(Transform mix, bool recursive) { }

		internal WrapMode Mode
		{
			get
			{
				WrapMode m = wrapMode;
				if(m == WrapMode.Default && clip != null) m = clip.wrapMode;
				if(m == WrapMode.Default) m = m_owner.wrapMode;
				return m == WrapMode.Default ? WrapMode.Once : m;
			}
		}

		internal void Stop()
		{
			m_enabled = false;
			time = 0f;
		}

		internal void Advance(float dt)
		{
			float t0 = time, t1 = t0 + dt * speed;
			bool fresh = m_fresh;
			m_fresh = false;
			time = t1;
			WrapMode mode = Mode;
			bool loops = mode == WrapMode.Loop || mode == WrapMode.PingPong;
			if(clip != null && clip.events != null && clip.events.Length > 0)
			{
				List<AnimationEvent> due = new List<AnimationEvent>();
				float len = clip.length;
				float lo = Mathf.Min(t0, t1), hi = Mathf.Max(t0, t1);
				int first = loops && len > 0f ? Mathf.FloorToInt(lo / len) : 0;
				int last = loops && len > 0f ? Mathf.FloorToInt(hi / len) : 0;
				for(int k = first; k <= last; k++)
					foreach(AnimationEvent e in clip.events)
					{
						if(e == null) continue;
						float et = k * len + e.time;
						bool hit = t1 >= t0 ? (fresh ? et >= t0 : et > t0) && et <= t1 : et >= t1 && (fresh ? et <= t0 : et < t0);
						if(hit) due.Add(e);
					}
				foreach(AnimationEvent e in due)
				{
					if(!m_owner || !m_owner.gameObject.activeInHierarchy) break;
					Animation.SendEvent(m_owner.gameObject, e);
				}
			}
			if(m_enabled && time == t1 && (mode == WrapMode.Once) && (speed >= 0f ? t1 >= length : t1 <= 0f))
				Stop();
		}
	}

	public sealed class Animation : Behaviour
	{
		[SerializeField] AnimationClip m_Animation;
		[SerializeField] AnimationClip[] clips = new AnimationClip[0];
		[SerializeField] bool m_PlayAutomatically = true;
		[SerializeField] WrapMode m_WrapMode;

		List<AnimationState> m_states;

		public AnimationClip clip { get { if(m_states == null) Init(); return m_Animation; } set { m_Animation = value; } }
		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

		public bool isPlaying
		{
			get
			{
				foreach(AnimationState s in States) if(s.m_enabled) return true;
				return false;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach(AnimationState s in States) if(s.name == name) return s;
				return null;
			}
		}

		List<AnimationState> States { get { if(m_states == null) Init(); return m_states; } }

		void Init()
		{
			m_states = new List<AnimationState>();
			foreach(AnimationClip c in clips ?? new AnimationClip[0])
				if(c != null && this[c.name] == null) m_states.Add(new AnimationState(this, c, c.name));
			// A default clip named like a listed one is that clip.
			if(m_Animation != null && this[m_Animation.name] != null) m_Animation = this[m_Animation.name].clip;
			else if(m_Animation != null) m_states.Add(new AnimationState(this, m_Animation, m_Animation.name));
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState old = this[newName];
			if(old != null) States.Remove(old);
			States.Add(new AnimationState(this, clip, newName));
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode)
		{
			if(m_Animation == null) return false;
			if(this[m_Animation.name] == null) AddClip(m_Animation, m_Animation.name);
			return Play(m_Animation.name, mode);
		}
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = this[animation];
			if(state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach(AnimationState s in States)
				if(s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) s.Stop();
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

		public void Stop() { foreach(AnimationState s in States) s.Stop(); }
		public void Stop(string name)
		{
			AnimationState s = this[name];
			if(s != null) s.Stop();
		}

		public void Rewind(string name)
		{
			AnimationState s = this[name];
			if(s != null) Rewind(s);
		}
		static void Rewind(AnimationState s)
		{
			s.time = 0f;
			s.m_fresh = s.m_enabled;
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.m_enabled;
		}

		// No poses are computed, so layer syncing leaves nothing to read back.
		public void SyncLayer(int layer) { }

		// ---- the frame step

		static HashSet<Animation> s_live = new HashSet<Animation>();

		internal static void ResetState() { s_live = new HashSet<Animation>(); }

		internal static void Step(float dt)
		{
			HashSet<Animation> live = new HashSet<Animation>();
			foreach(Animation a in Object.FindObjectsOfType<Animation>())
			{
				if(!a.enabled) continue;
				live.Add(a);
				if(!s_live.Contains(a) && a.m_PlayAutomatically && a.m_Animation != null && !a.isPlaying) a.Play();
			}
			s_live = live;
			foreach(Animation a in live)
				foreach(AnimationState s in a.States.ToArray())
					if(s.m_enabled && a && a.enabled && a.gameObject.activeInHierarchy) s.Advance(dt);
		}

		// Sends one clip event, passing the parameter the receiving method takes.
		internal static void SendEvent(GameObject go, AnimationEvent e)
		{
			if(string.IsNullOrEmpty(e.functionName)) return;
			foreach(MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				for(Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if(m.Name != e.functionName) continue;
						ParameterInfo[] ps = m.GetParameters();
						if(ps.Length == 0) { go.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver); return; }
						if(ps.Length != 1) continue;
						Type p = ps[0].ParameterType;
						object arg = p == typeof(string) ? e.stringParameter : p == typeof(float) ? e.floatParameter
							: p == typeof(int) ? e.intParameter : p == typeof(AnimationEvent) ? (object)e : e.objectReferenceParameter;
						go.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
						return;
					}
		}
	}
}
