// Stand-in for the Unity engine (UnityEngine.ParticleSystem, ParticleEmitter): no particles are drawn;
// their count and play state follow game time (Time.time). A ParticleSystem plays from Play() (with
// its child systems) until Stop(), or, when not looping, until duration + startLifetime has passed.
// A legacy ParticleEmitter emits 50 particles a second while `emit` is on (from its first use) and
// each lives 3 seconds (Unity's defaults), which gives particleCount.
// Layouts set: ParticleSystem enableEmission, startLifetime, duration, loop; ParticleEmitter emit.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		[SerializeField] bool m_EnableEmission = true;
		[SerializeField] float m_StartLifetime = 5f;
		[SerializeField] float m_Duration = 5f;
		[SerializeField] bool m_Loop = true;

		bool m_playing;
		float m_playStart;

		public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
		public float duration { get { return m_Duration; } internal set { m_Duration = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool isPlaying { get { return m_playing && (m_Loop || Time.time - m_playStart < m_Duration + m_StartLifetime); } }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach(ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
				if(!p.isPlaying)
				{
					p.m_playing = true;
					p.m_playStart = Time.time;
				}
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			foreach(ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) p.m_playing = false;
		}
	}

	public sealed class ParticleEmitter : Component
	{
		const float Energy = 3f, Emission = 50f;
		[SerializeField] bool m_Emit = true;

		// Emission spans in game time (x = start, y = end; +infinity while emitting).
		List<Vector2> m_spans;

		public bool emit
		{
			get { return m_Emit; }
			set
			{
				List<Vector2> spans = Spans;
				if(value == m_Emit) return;
				m_Emit = value;
				if(value) spans.Add(new Vector2(Time.time, float.PositiveInfinity));
				else if(spans.Count > 0) spans[spans.Count - 1] = new Vector2(spans[spans.Count - 1].x, Time.time);
			}
		}

		public int particleCount
		{
			get
			{
				float now = Time.time, from = now - Energy, count = 0f;
				List<Vector2> spans = Spans;
				spans.RemoveAll(s => s.y < from);
				foreach(Vector2 s in spans) count += Mathf.Max(0f, Mathf.Min(s.y, now) - Mathf.Max(s.x, from));
				return Mathf.CeilToInt(count * Emission);
			}
		}

		public void ClearParticles()
		{
			Spans.Clear();
			if(m_Emit) m_spans.Add(new Vector2(Time.time, float.PositiveInfinity));
		}

		List<Vector2> Spans
		{
			get
			{
				if(m_spans == null)
				{
					m_spans = new List<Vector2>();
					if(m_Emit) m_spans.Add(new Vector2(Time.time, float.PositiveInfinity));
				}
				return m_spans;
			}
		}
	}
}
