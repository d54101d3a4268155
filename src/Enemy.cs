/*
 * Enemy is the base for hostile creatures. It turns its first child collider on at first enable
 * and off at death, and tells its spawn group when it dies. It forwards animation events to the
 * controller and shows each health loss as yellow floating text one unit above it.
 */
using UnityEngine;
using JsonFx.Json;

public class Enemy : Creature {

	[HideInInspector] public AlienSpawnPointGroup m_spawnGroup = null;

	public AudioClip m_footStepSoundClip;
	
	private Collider m_collider;
	
	protected override void Awake() {
		base.Awake();
		
		m_collider = GetComponentInChildren<Collider>();
	}
	
	protected override void OnEnable() {
		if(false == m_instantiated && null != m_collider) {
			m_collider.enabled = true;
		}
		
		base.OnEnable();
	}
	
	public virtual bool OnRecvAnimationEvent(string eventTag) {
		if(null != m_controller) {
			// With no controller the event is reported as unhandled (false).
			return m_controller.OnRecvAnimationEvent(eventTag);
		}		
		
		return false;
	}
	
	public override void OnChangedCurHealthPoint(int deltaHealthPoint) {
		base.OnChangedCurHealthPoint(deltaHealthPoint);
		
		// Only losses are shown, so a delta of -12 displays "-12" and healing shows nothing.
		if(0 > deltaHealthPoint) {
			string text = string.Format("{0}", deltaHealthPoint.ToString());
			FlyingTextManager.Instance.Generate(m_transform.position + Vector3.up, text, Color.yellow);
		}
	}
	
	public override void OnDie(Creature killer, bool immediately) {
		if(null != m_collider) {
			m_collider.enabled = false;
		}
		
		if(null != m_spawnGroup) {
			m_spawnGroup.OnDisabledSpawnedEntity(this);
		}
		
		base.OnDie(killer, immediately);
	}
}
