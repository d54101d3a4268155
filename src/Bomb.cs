/*
 * Bomb is a timed area bombardment. On first enable it plays a sound and grows an area mesh sized
 * from its radius plus the explosion prefab's radius. It then starts DropBombs after m_delay, or
 * at once if m_activateAtStart is set. Once active, Update spawns explosions at random points
 * around it, m_frequency times per second, for m_sustainmentTime seconds, and then destroys
 * itself.
 */
using UnityEngine;
using System.Collections;

public class Bomb : Entity {

	[HideInInspector] public bool m_activateAtStart = false;
	[HideInInspector] public float m_delay = 0.0f;
	[HideInInspector] public MeshRenderer m_areaMesh;
	[HideInInspector] public GameObject m_explosionPrefab;
	[HideInInspector] public AudioClip m_audioEffectClip;
	

	[HideInInspector] public int m_hostileLayerMask;
	[HideInInspector] public float m_radius = 5.0f;
	[HideInInspector] public float m_frequency = 10.0f;
	[HideInInspector] public float m_sustainmentTime = 2.0f;
	
	private bool m_activate = false;
	private float m_activateTime = 0.0f;
	private float m_lastFireTime = -1.0f;
	
	protected override void Awake() {
		base.Awake();
	}

	protected override void OnEnable() {
		if(false == m_instantiated) {
			m_activate = false;
			
			AudioSystem.Instance.PlayEffect(m_audioEffectClip);
			
			float radius = m_radius;
			if(null != m_explosionPrefab) {
				Explosive explosive = m_explosionPrefab.GetComponent<Explosive>();
				radius += explosive.m_radius;
			}
			
			m_areaMesh.gameObject.transform.localScale = Vector3.zero;

			Hashtable hash2 = new Hashtable();
			// For example, a bomb radius of 5 plus an explosion radius of 3 gives 8 × 2.91 = 23.28
			// on each axis.
			float size = radius * 2.91f;
			hash2.Add("x", size);
			hash2.Add("y", size);
			hash2.Add("z", size);
			hash2.Add("delay", 0.5f);
			hash2.Add("time", 0.5f);
			hash2.Add("easetype", "easeOutBack");
			iTween.ScaleTo(m_areaMesh.gameObject, hash2);
			
			if(0f < m_delay) {
				// A positive delay takes priority over m_activateAtStart. With no delay and the
				// flag off, DropBombs must be called from elsewhere.
				Invoke("DropBombs", m_delay);
			} else if(m_activateAtStart) DropBombs();
		}
		
		
		base.OnEnable();
	}
	
	private void Explosion() {
		Vector3 point = m_transform.position;
		Vector3 direction = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));
		direction.Normalize();
		// The offset ranges from -radius to +radius, so negative values put the point on the
		// opposite side of the random direction.
		point += direction * UnityEngine.Random.Range(-m_radius, m_radius);
		
		GameObject go = ObjectPoolManager.Spawn(m_explosionPrefab, point, Quaternion.identity);
		
		if(null != go) {
			Explosive explosive = go.GetComponent<Explosive>();
			if(null != explosive) {
				explosive.m_firer = null;
				// Each explosion hits for half the local player's maximum health and has no firer.
				explosive.m_power = LocalPlayer.Instance.MaxHealthPoint * 0.5f;
				explosive.m_targetLayerMask = m_hostileLayerMask;
			}
		}
	}

	protected override void Update() {
		base.Update();
		
		if(false == m_activate) return;
		
		float currentTime = Time.time;
		if(currentTime - m_activateTime <= m_sustainmentTime) {
			// The interval between explosions is 1 / m_frequency. A frequency of 10 over 2 seconds
			// gives about 20 explosions, one every 0.1 s.
			if(currentTime > (m_lastFireTime + 1f/m_frequency)) {
				Explosion();
				m_lastFireTime = currentTime;
			}
		} else {
			m_activate = false;
			ImmDestroy();
		}
	}
	
	public void DropBombs() {
		m_activate = true;
		// A last fire time of 0 lets the first Update after activation fire at once.
		m_lastFireTime = 0f;
		m_activateTime = Time.time;
	}
}
