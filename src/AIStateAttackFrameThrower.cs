/*
 * A continuous stream attack built on the ranged attack. Between "ATTACK_START" and "ATTACK_END"
 * animation events, it emits particles and fires a hit every 1/m_attackFrequency seconds. Each
 * hit's power is divided by the frequency, so the damage per second equals one undivided hit. The
 * attack sounds assigned to the state play once when the stream starts, not on every hit.
 */
using UnityEngine;

public class AIStateAttackFrameThrower : AIStateAttackRange
{
	public float m_attackFrequency = 1.0f;

	private bool m_throw;
	private float m_latestThrowTime;
	private ParticleSystem m_particleSystem;
	private AudioClip[] m_throwerSoundClips;

	public AIStateAttackFrameThrower()
	{
	}

	public override void Initialize(AIController controller)
	{
		base.Initialize(controller);

		m_particleSystem = m_creature.GetComponentInChildren<ParticleSystem>();
		if( null != m_particleSystem ) {
			m_particleSystem.enableEmission = false;
		}

		// 외부에서 공격사운드 지정을 했을테니 이 사운드는 스로어 전용 사운드로 만든다. --;
		m_throwerSoundClips = m_attackSoundClips;
		// With the list cleared, the base Action's null check skips its per-hit sound.
		m_attackSoundClips = null;
	}

	protected override void StartImmediatelyAttack()
	{
		base.StartImmediatelyAttack();
	}

	protected override void StopImmediatelyAttack()
	{
		base.StopImmediatelyAttack();
		m_throw = false;
		if( null != m_particleSystem ) {
			m_particleSystem.enableEmission = false;
		}
	}

	public override bool OnRecvAnimationEvent(string eventTag)
	{
		if( eventTag.Equals( "ATTACK_START" ) ) {
			if( null != m_creature.m_audioEffect && 0 < m_throwerSoundClips.Length ) {
				m_creature.m_audioEffect.Play( m_throwerSoundClips[Random.Range( 0, m_throwerSoundClips.Length )] );
			}
			m_throw = true;
			// Zeroing the last hit time makes the first hit fire on the next update.
			m_latestThrowTime = 0;
			if( null != m_particleSystem ) {
				m_particleSystem.enableEmission = true;
			}
			return	true;
		} else if( eventTag.Equals( "ATTACK_END" ) ) {
			m_throw = false;
			if( null != m_particleSystem ) {
				m_particleSystem.enableEmission = false;
			}
			return	true;
		}
		return	base.OnRecvAnimationEvent( eventTag );
	}

	protected override void Action( Entity target, float attackPower, float range )
	{
		// For example, power 30 at frequency 4 gives 7.5 per hit, four hits per second, 30 per
		// second.
		base.Action( target, attackPower / m_attackFrequency, range );
	}

	protected override bool _Update()
	{
		if( false == base._Update() ) {
			return	false;
		}

		if( m_attacking ) {
			if( m_throw ) {
				float curTime = Time.time;
				if( curTime > m_latestThrowTime + 1.0f / m_attackFrequency ) {
					OnRecvAnimationEvent( "ATTACK" );
					m_latestThrowTime = curTime;
				}
			}
		} else {
			// The cooldown is checked here because the base ranged state does not start attacks
			// itself; the coroutine's clip supplies the start and end events.
			if( Time.time - m_lastAttackTime >= m_attackTime ) {
				if( true == IsFacingTarget(m_target) ) {
					StartCoroutine( ExecuteAttackAction() );
					return	false;
				}
			}
		}

		return	true;
	}

	protected override bool _FixedUpdate()
	{
		if( false == base._FixedUpdate() ) {
			return	false;
		}

		if( m_attacking ) {
			return	false;
		}

		return	true;
	}
}
