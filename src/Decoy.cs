/*
 * Once Activated, the decoy scales in, stays invincible and chaseable for m_lifeTime seconds, then
 * self-destructs into a pooled explosion using the power and layer mask passed to Activate. Update
 * drives that countdown; without Activate the waiting time stays zero and it never starts.
 */
using UnityEngine;
using System.Collections;

public class Decoy : Creature {

	public float m_lifeTime = 10.0f;
	public AudioClip m_appearanceSndClip = null;
	public GameObject m_explosionPrefab = null;

	// protected
	private float m_power = 0.0f;
	private int m_targetLayerMask = 0;

	// private
	private float m_waitingTime = 0.0f;
	/// <summary>
	/// Set when the countdown ends; from then on the decoy is no longer chaseable and the next
	/// Update destroys it.
	/// </summary>
	private bool m_isOperating = false;

	// Public
	/////////////////////////////////////////////////////
	public void Activate(float power, int targetLayerMask) {
		/* public void Activate(about fade-in) */
		m_power = power;
		m_targetLayerMask = targetLayerMask;
		m_transform.localScale = Vector3.zero;
		Hashtable va = new Hashtable();
		va.Add("x", 1.0f);
		va.Add("y", 1.0f);
		va.Add("z", 1.0f);
		va.Add("time", 0.5f);
		va.Add("easetype", "easeOutBack");
		iTween.ScaleTo(this.gameObject, va);
		this.PlaySound(m_appearanceSndClip);
		m_waitingTime = m_lifeTime;
		m_isOperating = false;
		m_invincible = true;

		// Calls ResetTarget on each Creature that FindObjectsOfType returns, this decoy included.
		Creature[] allObjects = GameObject.FindObjectsOfType(typeof(Creature)) as Creature[];
		foreach (Creature obj in allObjects) {
			obj.ResetTarget();
		}
	}
	
	public override bool IsChaseable() {
		return (!this.m_isOperating);
	}
	
	// Override
	/////////////////////////////////////////////////////
	public override void ImmDestroy() {
		if (null != m_explosionPrefab) {
			GameObject explosionEffect = ObjectPoolManager.Spawn(
				m_explosionPrefab, m_transform.position, m_transform.rotation
			);
			// ImmediatelyExplosive
			ImmediatelyExplosive explosive = explosionEffect.GetComponent<ImmediatelyExplosive>();
			explosive.m_targetLayerMask = this.m_targetLayerMask;
			explosive.m_power = this.m_power;
			// The explosion radius is fixed here and is not taken from Activate.
			explosive.m_radius = 2.0f;
		}
		base.ImmDestroy();
	}

	// event
	/////////////////////////////////////////////////////
	protected override void Update() {
		
		base.Update();
		
		if (!this.m_isOperating) {
			if (0.0f < this.m_waitingTime) {
				this.m_waitingTime -= Time.deltaTime;
				if (0.0f >= this.m_waitingTime) {
					this.m_waitingTime = 0.0f;
					this.m_isOperating = true;
				}
			}
		}
		else {
			// Runs on the frame after the countdown reaches zero, e.g. with m_lifeTime 10 about
			// ten seconds after Activate.
			ImmDestroy();
		}
	}
}
