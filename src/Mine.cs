/*
 * When something on a hostile layer enters the trigger, the mine grows its visible mesh, plays a
 * sound and explodes m_delayTime seconds later. The explosion is a pooled prefab sized to m_radius
 * that hits the hostile layers for half the local player's maximum health, after which the mine
 * destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Mine : Entity {
	// Ins
	public MeshRenderer m_defaultMesh		= null;
	public MeshRenderer m_areaMesh			= null;
	public GameObject m_explosionPrefab		= null;

	// public
	public float m_radius	= 5.0f;
	public float m_delayTime = 2.0f;

	// protected
	[HideInInspector]
	public int m_hostileLayerMask;

	// private
	private float m_lastFireTime	= -1.0f;

	private bool m_activate = false;
	private float m_bombingStart = 0.0f;

	// Event
	/////////////////////////////////////////
	protected override void OnEnable () {
		if (this.m_instantiated) { return; }
		
		base.OnEnable ();
		
		this.m_activate = false;
		// The area mesh is scaled by radius times 2.91, e.g. radius 5 gives about 14.55; the
		// visible mesh starts at zero and grows only when triggered.
		this.m_areaMesh.transform.localScale = Vector3.one * (m_radius * 2.91f);
		this.m_defaultMesh.transform.localScale = Vector3.zero;
	}

	void OnTriggerEnter(Collider other) {
		if (this.m_activate) { return; }
		// Bit test of the entering object's layer against the mask, e.g. layer 8 checks bit 256.
		if (0 == (this.m_hostileLayerMask & (1 << other.gameObject.layer))) { return; }

		// delay bombing
		if (null != m_defaultMesh) {
			Hashtable va = new Hashtable();
			va.Add("x", 1.0f);
			va.Add("y", 1.0f);
			va.Add("z", 1.0f);
			va.Add("time", 0.5f);
			va.Add("easetype", "easeOutBack");
			iTween.ScaleTo(this.m_defaultMesh.gameObject, va);
		}

		if (null != m_audioEffect) {
			this.m_audioEffect.Play();
		}
		this.Invoke("Explosion", this.m_delayTime);
		this.m_activate = true;
	}

	// private
	////////////////////////////////////////////////////////
	private void Explosion() {
		GameObject explosionEffect = ObjectPoolManager.Spawn(this.m_explosionPrefab, m_transform.position, Quaternion.identity);
		if (null != explosionEffect) {
			Explosive explosive = explosionEffect.GetComponent<Explosive>();
			if (null != explosive) {
				explosive.m_firer = null;
				explosive.m_radius = m_radius;
				explosive.m_power = LocalPlayer.Instance.MaxHealthPoint * 0.5f;
				explosive.m_targetLayerMask = this.m_hostileLayerMask;
			}
		}

		ImmDestroy();
	}
}
