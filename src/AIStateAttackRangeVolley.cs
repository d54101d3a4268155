/*
 * A ranged burst that runs without the coroutine. Starting plays a random attack clip; each update
 * then raises an "ATTACK" event every 1/m_attackFrequency seconds. It stops after m_attackCapacity
 * shots, or never by count if the capacity is 0 or less. Stopping stops the clip and restarts the
 * cooldown from that moment.
 */
using UnityEngine;

public class AIStateAttackRangeVolley : AIStateAttackRange
{
	public float	m_attackFrequency = 1.0f;
	public int		m_attackCapacity;
	private float	m_latestShootTime;
	private int		m_curAttackCount;
	private AnimationClip	m_attackAniClip;

	public AIStateAttackRangeVolley()
	{
	}

	protected override void StartImmediatelyAttack()
	{
		base.StartImmediatelyAttack();

		m_curAttackCount = 0;
		m_latestShootTime = 0.0f;
		// Requires at least one entry in m_animationClips.
		m_attackAniClip = m_animationClips[Random.Range( 0, m_animationClips.Length )];
		if( null != m_attackAniClip ) {
			m_creature.m_animation.Play( m_attackAniClip.name );
		}
	}

	protected override void StopImmediatelyAttack()
	{
		base.StopImmediatelyAttack();
		// The cooldown counts from the burst's end rather than its start.
		m_lastAttackTime = Time.time;

		if( null != m_attackAniClip ) {
			m_creature.m_animation.Stop( m_attackAniClip.name );
			m_attackAniClip = null;
		}
	}

	public override bool IsInvalidTarget( Entity target )
	{
		if( false == m_attacking ) {
			if( Vector3.Distance( target.m_transform.position, m_transform.position ) > GetEffectiveRange() ) {
				return	true;
			}
		}
		return	false;
	}

	protected override bool _Update()
	{
		if( false == base._Update() ) {
			return	false;
		}

		if( m_attacking ) {
			float curTime = Time.time;
			// Because the last shot time starts at 0, the first shot fires at once. At frequency 2
			// the shots come 0.5 s apart, so a capacity of 5 ends about 2 s after the first.
			if( curTime > m_latestShootTime + 1.0f / m_attackFrequency ) {
				m_latestShootTime = curTime;
				OnRecvAnimationEvent( "ATTACK" );

				if( 0 < m_attackCapacity ) {
					m_curAttackCount++;
					if( m_curAttackCount >= m_attackCapacity ) {
						StopImmediatelyAttack();
						return	true;
					}
				}
			}
		} else {
			if( Time.time - m_lastAttackTime >= m_attackTime ) {
				if( true == IsFacingTarget(m_target) ) {
					StartImmediatelyAttack();
					return	true;
				}
			}
		}
		return	false;
	}
}
