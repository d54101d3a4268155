/*
 * Base for timed effects on a creature, copied through Clone. Update checks at most once a second
 * whether m_duration seconds have passed since m_activatedTime, and returns false once they have.
 * AttrBuff and ShieldBuff call it first and stop when it fails. A duration of zero or less marks
 * the buff as applied immediately.
 */
using UnityEngine;

public abstract class Buff
{
	public enum Type
	{
		ATTRIBUTES = 0,		// 기본 속성 변경
		SHIELD,
		_COUNT,
		_UNKNOWN,
	};

	public Type		m_type = Type._UNKNOWN;
	public float	m_duration = 0.0f;
	public string 	m_name;
	public GameObject m_effectPrefab = null;

	protected float m_activatedTime = 0.0f;
	protected float m_latestCheckTime = 0.0f;

	public Buff()
	{
	}

	/// <summary>
	/// Copies only type, duration and name; the effect prefab and timing fields start fresh.
	/// </summary>
	public Buff(Buff src)
	{
		m_type		= src.m_type;
		m_duration	= src.m_duration;
		m_name		= src.m_name;
	}

	public bool IsEmmediately
	{
		get
		{
			return 0 >= m_duration;
		}
	}

	public float ActivatedTime
	{
		get
		{
			return m_activatedTime;
		}
	}

	public abstract Buff Clone();

	public virtual bool Activate(Creature creature)
	{
		return true;
	}

	public virtual void Inactivate(Creature creature)
	{
	}
	
	public virtual void OnImmediatelyApply()
	{
	}
	
	public virtual bool Update(float curTime, Creature creature)
	{
		// Example: activated at 10 with duration 3, checks run near 10, 11, 12 and 13, and at 13
		// the three seconds have passed, so it returns false.
		if ( 1.0f <= curTime - m_latestCheckTime )
		{
			m_latestCheckTime = curTime;
			
			// 1초마다 체크
			if ( m_duration <= curTime - m_activatedTime )
			{
				return false;
			}
		}


		return true;
	}

}
