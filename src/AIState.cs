/*
 * Abstract MonoBehaviour base for the AI states an AIController switches between. Initialize
 * disables the component, caches the controller, creature, transform and rigidbody, and puts every
 * configured clip on animation layer 50. OnEnterState resets the timer, copies the controller's
 * commander and target, and may play a random clip and sound; OnLeaveState stops that clip and the
 * creature's navigation. Update and FixedUpdate call the _Update and _FixedUpdate hooks that
 * subclasses override.
 */
using UnityEngine;

public abstract class AIState : MonoBehaviour
{
	#region editor members
	[HideInInspector]
	public string	m_name;
	[HideInInspector]
	public bool		m_playAutomatically;
	[HideInInspector]
	public AnimationClip[]	m_animationClips;
	[HideInInspector]
	public AudioClip[]		m_audioClips;
	#endregion editor members

	#region Members
	protected AnimationClip m_curAnimationClip;
	protected Transform m_transform;
	protected Creature m_creature;
	protected AIController m_controller;
	protected Entity m_target;
	protected Creature m_commander;
	protected Rigidbody m_rigidBody;
	
	private float m_elapsedTime;
	private bool m_ignored;

	[HideInInspector]
	public float			m_effectiveRange = 1f;
	#endregion members
	protected AIState() {}

	public string Name { get { return m_name; } }
	protected float ElapsedTime { get { return m_elapsedTime; } }
	public bool IgnoreState { get { return m_ignored; } set { m_ignored = value; } }

	public virtual void Initialize(AIController controller)
	{
		// Unity calls no Update or FixedUpdate on this state until the component is enabled again.
		this.enabled = false;
		m_controller = controller;
		m_creature = controller.m_creature;
		m_transform = m_creature.m_transform;
		m_rigidBody = m_creature.rigidbody;
		
		// Needs m_animationClips to be non-null, and each clip name must exist in the creature's
		// Animation.
		foreach (AnimationClip curAnimClip in m_animationClips)
			m_creature.m_animation[curAnimClip.name].layer = 50;
	}

	public virtual float GetEffectiveRange()
	{
		return m_effectiveRange;
	}

	protected bool IsFacingTarget(Transform target)
	{
		if (null == target) return false;
	
		// The height difference is dropped before normalizing, so only the horizontal angle
		// counts; within 5 degrees of FacingDirection counts as facing.
		Vector3 direction = target.position - m_transform.position;
		direction.y = 0f;
		direction.Normalize();

		return ( Vector3.Angle(m_controller.FacingDirection, direction) <= 5f );
	}
	
	protected bool IsFacingTarget(Entity target)
	{
		// The Entity itself must be non-null; only a null transform gives false.
		return IsFacingTarget(target.m_transform);
	}
	
	public virtual bool IsBlockedFront(Entity target)
	{
		return false;
	}
	
	protected void ResetStateTime()
	{
		m_elapsedTime = 0f;
	}
	
	public bool ChangeState(string state)
	{
		return m_controller.SetState(state);
	}

	public bool ChangeState(AIState state)
	{
		return m_controller.SetState(state);
	}
	
	public virtual void OnEnterState()
	{
		m_elapsedTime = 0f;
		m_commander = m_controller.Commander;
		m_target = m_controller.Target;

		m_curAnimationClip = null;
		// Random.Range with ints excludes the upper bound, so with 3 clips the index is 0, 1 or 2.
		if (m_playAutomatically && 0 < m_animationClips.Length) {
			m_curAnimationClip = m_animationClips[Random.Range(0, m_animationClips.Length)];
			if (null != m_curAnimationClip) m_creature.m_animation.CrossFade(m_curAnimationClip.name);
		}

		// Sound is played only when clips exist and the creature has an audio effect.
		if (0 < m_audioClips.Length && null != m_creature.m_audioEffect) {
			m_creature.m_audioEffect.Play( m_audioClips[Random.Range(0, m_audioClips.Length)] );
		}
	} // eofun OnEnterState
	
	public virtual void OnLeaveState()
	{
		// Only the clip chosen in OnEnterState is stopped, since m_curAnimationClip stays null
		// when nothing was played.
		if (null != m_curAnimationClip) {
			m_creature.m_animation.Stop(m_curAnimationClip.name);
			m_curAnimationClip = null;
		}
		m_elapsedTime = 0f;
		
		m_creature.StopNavigation();
	}
	
	public virtual bool OnRecvAnimationEvent(string eventTag)
	{
		return false;
	}
	
	public virtual Entity OnUpdateTarget(Entity target)
	{
		// Returns the previous target so overrides can compare old and new.
		Entity oldTarget = m_target;
		m_target = target;
		return oldTarget;
	}
	
	public virtual void OnArriveAtDestination() {}
	
	public virtual Creature OnUpdateCommander(Creature commander)
	{
		Creature oldCommander = m_commander;
		m_commander = commander;
		return oldCommander;
	}
	
	/// <summary>
	/// The base hooks report false; subclasses treat true as handled and stop further checks.
	/// </summary>
	protected virtual bool _Update() { return false; }
	protected virtual bool _FixedUpdate() { return false; }
	
	protected virtual void Update()
	{
		// Time accumulates only while enabled and is reset on entering, leaving, or by
		// ResetStateTime.
		m_elapsedTime += Time.deltaTime;
		_Update();
	} // eofun Update
	
	protected virtual void FixedUpdate()
	{
		_FixedUpdate();
	} // eofun FixedUpdate
		
	protected virtual void OnDrawGizmosSelected() {}
}
