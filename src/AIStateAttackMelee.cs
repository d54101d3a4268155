/*
 * A close-range attack. Once its cooldown passes and it faces the target, it runs the base attack
 * coroutine. Each hit damages the target directly if it is within 1.2 times the given range.
 * Damage is attack power times m_powerRate plus up to ±10% of attack power, never below 1.
 */
using UnityEngine;

public class AIStateAttackMelee : AIStateAttack
{
	[HideInInspector]
	public GameObject	m_hitEffect;

	public AIStateAttackMelee() : base()
	{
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

	protected override	void	Action( Entity target, float attackPower, float range )
	{
		base.Action( target, attackPower, range );

		float distance = Vector3.Distance( target.m_transform.position, m_transform.position );
		// The extra 20% lets a target that steps back during the swing still be hit: range 2
		// allows up to 2.4.
		if( distance > range*1.2f ) {
			return;
		}

		// Attack power 20 with rate 1.5 gives 30, plus a random value in [-2, 2], so 28 to 32,
		// truncated to an int.
		float power = attackPower * m_powerRate;
		power += Random.Range( -attackPower*0.1f, attackPower*0.1f );
		if( 1.0f > power ) power = 1.0f;

		target.OnDamage( m_creature, (int)power, m_transform.position, -m_transform.forward );
		if( null != m_hitEffect ) {
			ObjectPoolManager.PlayEffect( m_hitEffect, target.m_transform.position, target.m_transform.rotation );
		}
	}

	protected override bool _Update()
	{
		if( false == base._Update() ) {
			return	false;
		}

		if( null != m_attackGroup ) {
			return	false;
		}

		if( m_attacking ) {
			return	false;
		}

		if( Time.time - m_lastAttackTime >= m_attackTime ) {
			if( true == IsFacingTarget(m_target) ) {
				StartAttack();
				return	false;
			}
		}

		return	true;
	}

	protected override bool _FixedUpdate()
	{
		if( false == base._FixedUpdate() ) {
			return	false;
		}

		if( null != m_attackGroup ) {
			return	false;
		}

		if( m_attacking ) {
			return	false;
		}

		return	true;
	}
}
