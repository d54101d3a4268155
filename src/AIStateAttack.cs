/*
 * Abstract base for attack states. It keeps the cooldown (last attack time against m_attackTime),
 * plays attack sounds, and provides a coroutine that plays one random attack clip and waits for
 * its length. Subclasses decide target validity and what Action does; Action runs on an "ATTACK"
 * animation event, or directly when there are no clips. When the state belongs to a group, the
 * group drives it, and the lost-target transitions and facing checks here are skipped. Fixed
 * updates recheck the target every 0.1 s, turning toward it or leaving for m_stateLostTarget.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class AIStateAttack : AIState
{
	private const float TARGET_CHECK_TIME = 0.10f;

	[HideInInspector]
	public AIState				m_stateLostTarget;
	[HideInInspector]
	public float				m_attackTime = 2;
	[HideInInspector]
	public float				m_powerRate = 1.0f;
	[HideInInspector]
	public bool					m_facing = false;
	public AudioClip[]			m_attackSoundClips;
	protected bool				m_attacking = false;
	protected float				m_lastAttackTime = 0;
	protected RaycastHit		m_hitInfo = new RaycastHit();
	private float				m_targetChecker = 0.0f;
	protected AIStateAttackGroup	m_attackGroup = null;

	protected AIStateAttack()
	{
	}

	public void SetGroup( AIStateAttackGroup attackGroup )
	{
		m_attackGroup = attackGroup;
	}

	public override void Initialize(AIController controller)
	{
		base.Initialize(controller);

		// Only logged: a standalone attack needs this state, because losing, invalidating or being
		// blocked from the target all switch to it.
		if( null == m_attackGroup && null == m_stateLostTarget ) {
			Debug.LogError( "m_stateLostTarget is null." );
		}
	}

	public override void OnEnterState()
	{
		base.OnEnterState();

		m_targetChecker = 0.0f;

		if( null != m_rigidBody ) {
			// Entering an attack stops any leftover movement.
			m_rigidBody.velocity = Vector3.zero;
		}
	}

	public override void OnLeaveState()
	{
		base.OnLeaveState();

		m_attacking = false;
		// Calling the virtual stop lets subclasses shut off their own effects, such as particles
		// or burst animations, whenever the state is left.
		StopImmediatelyAttack();
	}

	public bool IsInvalidTarget()
	{
		return IsInvalidTarget( m_target );
	}

	abstract public bool IsInvalidTarget( Entity target );

	public override Entity OnUpdateTarget( Entity target )
	{
		Entity curTarget = base.OnUpdateTarget( target );

		// Tests the incoming target, not the value returned by the base, and only standalone
		// attacks leave the state here.
		if( null == m_attackGroup && null == target ) {
			m_controller.SetState( m_stateLostTarget );
		}

		return	curTarget;
	}

	virtual protected void StartImmediatelyAttack()
	{
		m_attacking = true;
	}

	virtual protected void StopImmediatelyAttack()
	{
		m_attacking = false;
	}

	virtual protected void Action( Entity target, float attackPower, float range )
	{
		if( null != m_creature.m_audioEffect && null != m_attackSoundClips && 0 < m_attackSoundClips.Length ) {
			m_creature.m_audioEffect.Play( m_attackSoundClips[Random.Range( 0, m_attackSoundClips.Length )] );
		}
	}

	virtual protected void OnStartAttackAction()
	{
		m_attacking = true;
		m_lastAttackTime = Time.time;
		if( null != m_attackGroup ) {
			m_attackGroup.OnStartAttackState( this );
		}
	}

	virtual protected void OnEndAttackAction()
	{
		m_attacking = false;
		if( null != m_attackGroup ) {
			m_attackGroup.OnEndAttackState( this );
		}
	}

	protected IEnumerator ExecuteAttackAction()
	{
		// Marks the attack as running and stamps the start time, and tells the group if there is
		// one.
		OnStartAttackAction();

		if( 0 < m_animationClips.Length ) {
			AnimationClip clip = m_animationClips[Random.Range( 0, m_animationClips.Length )];
			if( null != clip ) {
				m_creature.m_animation.Play( clip.name );
				// Pushes the cooldown start to the clip's end. With a 1.5 s clip and m_attackTime
				// of 2, the next attack can begin no sooner than 3.5 s after this one started.
				m_lastAttackTime += clip.length;
				yield return new WaitForSeconds( clip.length );
			} else {
				yield return new WaitForSeconds( 1.0f );
			}
		} else {
			// With no clips, no animation event will call Action, so it is called here, followed
			// by a fixed one-second wait. A null clip entry only waits and deals nothing.
			Action( m_target, m_creature.GetAttackPower(), GetEffectiveRange() );
			yield return new WaitForSeconds( 1.0f );
		}

		OnEndAttackAction();
	}

	public virtual bool IsUsable()
	{
		return	Time.time - m_lastAttackTime >= m_attackTime;
	}

	public void StartAttack()
	{
		StartCoroutine( ExecuteAttackAction() );
	}

	public void StartAttack( Entity target )
	{
		m_target = target;
		StartCoroutine( ExecuteAttackAction() );
	}

	public void SetFacingToTarget()
	{
		if( null == m_target ) {
			return;
		}

		Vector3 wayToTarget = m_target.transform.position - m_transform.position;
		// Flattened to the ground plane, and normalized only when longer than one unit; shorter
		// vectors are passed as they are.
		wayToTarget.y = 0;
		if( 1.0f < wayToTarget.sqrMagnitude ) {
			wayToTarget.Normalize();
		}
		m_controller.ImmediatelyApplyFacingDirection( wayToTarget );
	}

	public override bool OnRecvAnimationEvent(string eventTag)
	{
		if( eventTag.Equals( "ATTACK" ) ) {
			Action( m_target, m_creature.GetAttackPower(), GetEffectiveRange() );
			return	true;
		}
		return	false;
	}

	protected override	bool	_Update()
	{
		if( base._Update() ) {
			return	true;
		}

		if( null != m_attackGroup ) {
			return	true;
		}

		if( null == m_target ) {
			return	true;
		}

		// A target that can no longer be chased is cleared on the controller, and false is
		// returned.
		if( null != m_target && false == m_target.IsChaseable() ) {
			m_controller.Target = null;
			return	false;
		}

		return	true;
	}

	protected override	bool	_FixedUpdate()
	{
		if( base._FixedUpdate() ) {
			return	true;
		}

		if( null != m_attackGroup ) {
			return	true;
		}

		// Attacks with m_facing set keep turning and checking during the swing; others hold still
		// until it ends.
		if( m_attacking && false == m_facing ) {
			// 공격은 중이지만 공격 도중 방향을 바꾸지 않는 공격이라면 접두를 하지 않는다.
			return	true;
		}

		m_targetChecker -= Time.deltaTime;
		if( m_targetChecker <= 0 ) {
			if( true == IsInvalidTarget() ) {
				m_controller.SetState( m_stateLostTarget );
				return	true;
			}
			m_targetChecker = TARGET_CHECK_TIME;
			// The blocked-front check runs only once the creature already faces the target, so
			// turning takes priority.
			if( false == IsFacingTarget( m_target ) ) {
				SetFacingToTarget();
			// 전방에 막혀 있지 않는가?
			} else if( true == IsBlockedFront(m_target) ) {
				m_controller.SetState( m_stateLostTarget );
				return	true;
			}
		}

		return	false;
	}
}
