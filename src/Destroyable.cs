/*
 * Destroyable is a breakable object. Its health is either its fixed durability or the local
 * player's maximum health scaled by a factor. On first enable it returns to its spawn position,
 * turns its colliders back on, plays an activation clip, and then plays the default clip once that
 * clip's length has elapsed. On death it swaps the intact objects for the destroyed ones, can
 * disable its solid colliders, and fires a TriggerActivator. ImmDestroy spawns an explosion and
 * hides the object only if m_hideAfterDestroy is set.
 */
using UnityEngine;

public class Destroyable : Creature {
	
	[HideInInspector] public bool m_inactiveWhenDestroyed = false;
	[HideInInspector] public AnimationClip m_activateAnimationClip;
	[HideInInspector] public AnimationClip m_defaultAnimationClip;
	[HideInInspector] public AnimationClip m_destroyAnimationClip;
	[HideInInspector] public GameObject m_explosionPrefab;
	[HideInInspector] public float m_explosionRadius;
	[HideInInspector] public float m_explosionPower;
	[HideInInspector] public float m_explosionDelay;
	public GameObject[] m_defaultObjectList;
	public GameObject[] m_destroyedObjectList;

	[HideInInspector] public bool m_autoDurability = true;
	[HideInInspector] public float m_autoDurabilityFactor = 1.0f;
	[HideInInspector] public int m_durability = 1;
	[HideInInspector] public bool m_hideAfterDestroy = true;
		
	private TriggerActivator m_triggerActivator;
	private Collider[] m_colliderList;
	
	protected Vector3 m_defaultPosition = Vector3.zero;
	
	private float m_activateTime = 0.0f;
	private bool m_activating = false;
	private float m_fadeTime = 1.0f;
	
	protected override void Awake() {
		base.Awake();
		
		m_colliderList = GetComponentsInChildren<Collider>();
		m_triggerActivator = GetComponent<TriggerActivator>();
		// The position is captured once in Awake, so every later first-enable moves the object
		// back here.
		m_defaultPosition = m_transform.position;
		
		// Durability is the starting maximum health. ResetAttributes replaces it when
		// m_autoDurability applies.
		MaxHealthPoint = m_durability;
	}

	protected override void ResetAttributes(bool initialize) {
		if(true == m_autoDurability && null != LocalPlayerInfo.Instance) {
			// For example, a player maximum of 200 with factor 1.5 gives 300. The cast truncates
			// any fraction.
			MaxHealthPoint = (int)(LocalPlayerInfo.Instance.MaxHealthPoint * m_autoDurabilityFactor);
		}
		
		base.ResetAttributes(initialize);
	}

	protected override void Start() {
		base.Start();
		
		foreach(GameObject obj in m_defaultObjectList) {
			obj.SetActive(true);
		}
		foreach(GameObject obj in m_destroyedObjectList) {
			obj.SetActive(false);
		}
	}
	
	protected override void OnEnable() {
		
		if(false == m_instantiated) {
			
			m_transform.position = m_defaultPosition;
			
			if(null != m_animation && null != m_animation.clip) {
				// Animation is stopped only when a default clip exists.
				m_animation.Stop();
			}
			
			foreach(Collider col in m_colliderList) {
				col.enabled = true;
			}
			
			UpdateStats(true);
			
			if(null != m_animation) {
				// m_activating is set whenever an Animation component exists. Without an activate
				// clip the timer is 0, so the next Update switches straight to the default clip.
				m_activating = true;
				if(null != m_activateAnimationClip) {
					m_activateTime = m_activateAnimationClip.length;
					m_animation.Play(m_activateAnimationClip.name);
				} else {
					m_activateTime = 0f;
				}
			}
		}
		
		base.OnEnable();
	}

	public override void ImmDestroy() {

		if(null != m_explosionPrefab) {
			GameObject explosion = ObjectPoolManager.Spawn(m_explosionPrefab, m_transform.position, m_transform.rotation);
			ImmediatelyExplosive explosive = explosion.GetComponent<ImmediatelyExplosive>();
			explosive.m_targetLayerMask = m_hostileLayerMask;
			explosive.m_radius = m_explosionRadius;
			explosive.m_power = m_explosionPower;
		}
		
		// The explosion is spawned either way. With m_hideAfterDestroy false, the base destroy is
		// skipped and the object stays in the scene.
		if(true == m_hideAfterDestroy)
			base.ImmDestroy();
	}

	protected override void Update() {
		base.Update();
		
		if(m_activating) {
			m_activateTime -= Time.deltaTime;
			// The countdown ends only once. At that point the default clip plays and activation
			// handling stops.
			if(0f >= m_activateTime) {
				m_activateTime = 0f;
				m_activating = false;
				if(null != m_defaultAnimationClip) {
					m_animation.Play(m_defaultAnimationClip.name);
				}
			}
		} 
		
	}
	
	public override void OnDie(Creature killer, bool immediately) {
		
		if(true == m_inactiveWhenDestroyed) {
			foreach(Collider col in m_colliderList) {
				// Only solid colliders are turned off. Trigger colliders stay enabled.
				if(false == col.isTrigger) col.enabled = false;
			}
		}

		foreach(GameObject obj in m_defaultObjectList) {
			obj.SetActive(false);
		}
		
		foreach(GameObject obj in m_destroyedObjectList) {
			obj.SetActive(true);
		}

		if(null != m_triggerActivator) m_triggerActivator.Activate();
		
		base.OnDie(killer, immediately);
	}
}
