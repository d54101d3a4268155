// Stand-in for the Unity engine's coroutines (UnityEngine.YieldInstruction, Coroutine,
// WaitForSeconds, WaitForFixedUpdate, AsyncOperation): a coroutine runs at once
// up to its first yield, then EngineCore's frame loop resumes it in the phase its yield asks for
// (null: next frame's Update; WaitForSeconds: scaled game time; WWW/AsyncOperation: when done;
// a nested IEnumerator or Coroutine: when that one ends). Deactivating or destroying the owner's
// object stops it, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_isDone;
		public bool isDone { get { return m_isDone; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal const int FixedPhase = 0, UpdatePhase = 1;
		internal static readonly List<Coroutine> s_all = new List<Coroutine>();
		static int s_tick;

		MonoBehaviour m_owner;
		IEnumerator m_routine;
		string m_name;
		object m_wait;
		int m_frame, m_waitTick;
		double m_until;
		internal bool m_done;

		Coroutine() { }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if(routine == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
			if(!CanRun(owner)) return null;
			Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_name = name };
			s_all.Add(co);
			co.Step();
			return co;
		}

		static bool CanRun(MonoBehaviour owner)
		{
			if(EngineCore.IsLive(owner.m_gameObject) && !owner.m_destroyed) return true;
			Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
			return false;
		}

		// Stops the owner's coroutines: all of them (name null) or those started by that name.
		internal static void Stop(MonoBehaviour owner, string name)
		{
			foreach(Coroutine co in s_all)
				if(ReferenceEquals(co.m_owner, owner) && (name == null || co.m_name == name)) co.m_done = true;
		}

		internal static void Clear() { s_all.Clear(); }

		void Step()
		{
			while(!m_done)
			{
				object y;
				try
				{
					if(!m_routine.MoveNext()) { Finish(); return; }
					y = m_routine.Current;
				}
				catch(Exception e)
				{
					Debug.LogException(e);
					Finish();
					return;
				}
				if(m_done) return;
				if(y is IEnumerator nested) y = Start(m_owner, nested, null);
				if(y is Coroutine child && child.m_done) continue;
				m_wait = y;
				m_frame = Time.frameCount;
				m_waitTick = s_tick;
				if(y is WaitForSeconds w) m_until = EngineCore.s_time + w.m_seconds;
				return;
			}
		}

		void Finish()
		{
			m_done = true;
			foreach(Coroutine co in s_all.ToArray())
				if(!co.m_done && ReferenceEquals(co.m_wait, this)) co.Resume();
		}

		void Resume()
		{
			if(m_owner.m_destroyed || !EngineCore.IsLive(m_owner.m_gameObject)) m_done = true;
			else Step();
		}

		// Resumes the coroutines whose wait is over in this phase of the frame.
		internal static void Process(int phase)
		{
			int tick = ++s_tick;
			foreach(Coroutine co in s_all.ToArray())
				if(!co.m_done && co.m_waitTick < tick && co.Ready(phase)) co.Resume();
			s_all.RemoveAll(co => co.m_done);
		}

		bool Ready(int phase)
		{
			if(m_wait is WaitForFixedUpdate) return phase == FixedPhase;
			if(phase != UpdatePhase) return false;
			if(m_wait is Coroutine child) return child.m_done;
			if(m_frame >= Time.frameCount) return false;
			if(m_wait is WaitForSeconds) return EngineCore.s_time + 1e-5 >= m_until;
			if(m_wait is WWW www) return www.isDone;
			if(m_wait is AsyncOperation op) return op.isDone;
			return true;
		}
	}
}
