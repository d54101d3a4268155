/*
 * A composite attack that gathers every non-group attack component on its object and children. It
 * sets itself as their lost-target state and group, and initializes them. Its range is the largest
 * among currently usable members. Once its own cooldown passes and it faces the target, it starts
 * the first member in list order that is usable and accepts the target. That member reports its
 * start and end back, which restamps the group's cooldown and disables the member again. Animation
 * events are forwarded only to the current member.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIStateAttackGroup : AIStateAttack
{
	public AIStateAttack	m_curAttack;
	private List<AIStateAttack>	m_attackList = new List<AIStateAttack>();

	public AIStateAttackGroup()
	{
	}

	public override void Initialize(AIController controller)
	{
		base.Initialize(controller);
		AIStateAttack[] attacks = this.gameObject.GetComponentsInChildren<AIStateAttack>();
		for( int i=0; i<attacks.Length; i++ ) {
			if( attacks[i] is AIStateAttackGroup ) {
				continue;
			}
			// Set before Initialize, so the member's missing lost-target check does not log.
			attacks[i].m_stateLostTarget = this;
			attacks[i].SetGroup( this );
			attacks[i].Initialize( controller );
			m_attackList.Add( attacks[i] );
		}
	}

	public override float GetEffectiveRange()
	{
		float	effectiveRange = 0;
		foreach( AIStateAttack attack in m_attackList ) {
			// With members of range 5 and 12 and the 12 one cooling down, the result is 5. With
			// none usable it is 0, so a group that is not attacking treats any target at a
			// positive distance as invalid.
			if( attack.IsUsable() && effectiveRange < attack.GetEffectiveRange() ) {
				effectiveRange = attack.GetEffectiveRange();
			}
		}
		return	effectiveRange;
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

	public override void OnEnterState()
	{
		base.OnEnterState();

		m_curAttack = null;
	}

	public override bool OnRecvAnimationEvent(string eventTag)
	{
		if( null != m_curAttack ) {
			return	m_curAttack.OnRecvAnimationEvent( eventTag );
		}
		return	false;
	}

	public void OnStartAttackState( AIStateAttack attackState )
	{
		m_lastAttackTime = Time.time;
	}

	public void OnEndAttackState( AIStateAttack attackState )
	{
		m_attacking = false;
		if( null != m_curAttack ) {
			m_curAttack.OnLeaveState();
			m_curAttack.enabled = false;
			m_curAttack = null;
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

		if( true == m_attacking ) {
			return	false;
		}

		// Members are tried in discovery order, so earlier components win whenever several
		// qualify.
		if( Time.time - m_lastAttackTime >= m_attackTime ) {
			if( true == IsFacingTarget(m_target) ) {
				foreach( AIStateAttack attack in m_attackList ) {
					if( true == attack.IsUsable() ) {
						if( false == attack.IsInvalidTarget( m_target ) ) {
							m_curAttack = attack;
							m_curAttack.enabled = true;
							m_attacking = true;
							attack.OnEnterState();
							attack.StartAttack( m_target );
							return	false;
						}
					}
				}
			}
		}
		return	true;
	}

	protected override bool _FixedUpdate()
	{
		if( true == base._FixedUpdate() ) {
			return	true;
		}

		return	false;
	}
}
