/*
 * Fires one ranged shot per cooldown. When idle, off cooldown and facing the target, it starts the
 * base attack coroutine, which fires the projectile.
 */
using UnityEngine;

public class AIStateAttackRangeSingle : AIStateAttackRange
{
	public AIStateAttackRangeSingle()
	{
	}

	protected override bool _Update()
	{
		if( false == base._Update() ) {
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

		if( m_attacking ) {
			return	false;
		}

		return	true;
	}
}
