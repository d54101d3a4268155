// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip, AudioListener,
// AudioRolloffMode): silent playback state. Play() plays `clip` from the start; each frame
// (EngineHooks.Frame) a playing source's time advances by the unscaled frame time (audio
// ignores Time.timeScale, as in Unity); a clip that is not looped stops at its length, a looped one
// wraps. Disabling the source or deactivating its object stops it. A source plays its clip when it
// becomes enabled and active (Unity's default playOnAwake). PlayOneShot and PlayClipAtPoint leave no
// state (isPlaying only follows Play, as in Unity); they and Play of a clip that is not looped go to the
// host's record, Engine.EffectsPlayed.
// Layouts set: AudioSource clip, loop, volume, mute, minDistance, maxDistance, rolloffMode; AudioClip
// name, length.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public sealed class AudioClip : Object
	{
		public AudioClip() { }

		public float length { get; internal set; }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_audioClip;
		[SerializeField] bool m_Loop;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] bool m_Mute;
		[SerializeField] float m_MinDistance = 1f;
		[SerializeField] float m_MaxDistance = 500f;
		[SerializeField] AudioRolloffMode m_RolloffMode;

		bool m_playing;
		float m_time;

		public AudioClip clip { get { return m_audioClip; } set { m_audioClip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public float minDistance { get { return m_MinDistance; } set { m_MinDistance = value; } }
		public float maxDistance { get { return m_MaxDistance; } set { m_MaxDistance = value; } }
		public AudioRolloffMode rolloffMode { get { return m_RolloffMode; } set { m_RolloffMode = value; } }

		public bool isPlaying { get { return m_playing; } }

		public void Play()
		{
			Stop();
			if(m_audioClip == null || !enabled || !gameObject.activeInHierarchy) return;
			m_playing = true;
			s_playing.Add(this);
			if(!m_Loop) Played(m_audioClip, m_Volume, m_Mute);
		}
		public void Stop()
		{
			m_playing = false;
			m_time = 0f;
			s_playing.Remove(this);
		}

		public void PlayOneShot(AudioClip clip) { Played(clip, m_Volume, m_Mute); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { Played(clip, volume, false); }

		static void Played(AudioClip clip, float volume, bool mute)
		{
			if(clip != null) Engine.EffectsPlayed.Add(clip.name + " " + volume.ToString("0.##", CultureInfo.InvariantCulture) + (mute ? " muted" : ""));
		}

		// ---- the frame step

		static HashSet<AudioSource> s_playing = new HashSet<AudioSource>();
		static HashSet<AudioSource> s_live = new HashSet<AudioSource>();

		internal static void ResetState()
		{
			s_playing = new HashSet<AudioSource>();
			s_live = new HashSet<AudioSource>();
			AudioListener.volume = 1f;
			Engine.EffectsPlayed.Clear();
		}

		internal static void Step(float dt)
		{
			HashSet<AudioSource> live = new HashSet<AudioSource>();
			foreach(AudioSource s in Object.FindObjectsOfType<AudioSource>())
			{
				if(!s.enabled) continue;
				live.Add(s);
				if(!s_live.Contains(s) && s.m_audioClip != null && !s.m_playing) s.Play();
			}
			s_live = live;
			float real = Time.timeScale > 0f ? dt / Time.timeScale : Time.fixedDeltaTime;
			foreach(AudioSource s in new List<AudioSource>(s_playing))
			{
				if(!live.Contains(s) || s.m_audioClip == null) { s.Stop(); continue; }
				s.m_time += real;
				float length = s.m_audioClip.length;
				if(s.m_Loop) { if(length > 0f) s.m_time = Mathf.Repeat(s.m_time, length); }
				else if(s.m_time >= length) s.Stop();
			}
		}
	}
}
