/*
 * Blends an enemy's looping idle clip on layer 0 against a looping move clip on layer 1, based on
 * how far its transform moves between physics steps. Animation events are handed on to the Enemy
 * component that Awake finds on m_transform. OnEnable sets up both clip states and records the
 * starting position, so the first FixedUpdate measures real movement rather than a jump from the
 * origin.
 */
using UnityEngine;

public class AlienAnimationController : EntityAnimationController {
	public Enemy		m_owner;
	
	public AnimationClip m_idleClip = null;
	public AnimationClip m_idleMove = null;
	
	private Vector3 m_befPosition = Vector3.zero;

	protected override void Awake() {
		base.Awake();
		
		if (null != m_transform)
			m_owner = m_transform.GetComponent<Enemy>();
	}

	protected override void OnEnable () {
		base.OnEnable();
		
		if (null != m_animation) {
			if (null != m_idleClip) {
				m_animation[m_idleClip.name].layer = 0;
				m_animation[m_idleClip.name].weight = 1f;
				m_animation[m_idleClip.name].enabled = true;
				m_animation[m_idleClip.name].wrapMode = WrapMode.Loop;
			}
			if (null != m_idleMove) {
				m_animation[m_idleMove.name].layer = 1;
				m_animation[m_idleMove.name].weight = 1f;
				m_animation[m_idleMove.name].enabled = true;
				m_animation[m_idleMove.name].wrapMode = WrapMode.Loop;
			}
		}
		
		m_befPosition = m_transform.position;
	}

	void FixedUpdate() {
		// Inside FixedUpdate, Time.deltaTime is the fixed timestep, so this is the speed in units
		// per second over the last physics step.
		Vector3 velocity = (m_transform.position - m_befPosition) / Time.deltaTime;
		// A speed at or below 0.5 gives full idle and a speed at or above 1.0 gives full move. For
		// example, 0.75 units per second gives 0.5 to each clip, because the two weights always
		// sum to 1.
		float idlePower = Mathf.InverseLerp(1.0f, 0.5f, velocity.magnitude);
		float movePower = 1f - idlePower;
		if (null != m_idleMove)
			m_animation[m_idleMove.name].weight = movePower;
		if (null != m_idleClip)
			m_animation[m_idleClip.name].weight = idlePower;
		
		m_befPosition = m_transform.position;
	}

	private float HorizontalAngle(Vector3 direction) {
		return Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;		
	}
	
	
	/// <summary>
	/// Returns false when no Enemy was found, so the event counts as unhandled.
	/// </summary>
	private bool OnRecvAnimationEvent(string eventTag) {
		if (null != m_owner)
			return m_owner.OnRecvAnimationEvent(eventTag);
		return false;
	}
}
