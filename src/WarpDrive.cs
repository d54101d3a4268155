/*
 * A teleporter pad that sends a Player or NPC entering its trigger to the linked m_destination
 * pad. The source pad instantiates a warp-in effect and waits the time returned by the passenger's
 * OnStartWarp. The destination then records the passenger, shows its effect and moves the
 * passenger there. m_passenger blocks new warps until the passenger leaves the trigger, which also
 * stops the arrival pad from sending it straight back.
 */
using UnityEngine;
using System.Collections;

public class WarpDrive : Entity {
	public GameObject	m_warpInEffect;
	public GameObject	m_warpOutEffect;

	public WarpDrive	m_destination;
	// private
	private Creature 	m_passenger = null;
	
	// Event
	///////////////////////////////////////////////
    void OnTriggerEnter(Collider other) {
		if (null == m_destination || null != m_passenger) { return; }
		
		Creature creature = other.GetComponent<Creature>();
		if (null == creature) { return; }
		
		if (creature is Player || creature is NPC) {
			this.WarpIn(creature);
		}
	}
	void OnTriggerExit(Collider other) {
		Creature creature = other.GetComponent<Creature>();
		if (null == creature) { return; }

		// Only the tracked passenger clears the slot; other creatures that leave do nothing.
		if (m_passenger == creature) {
			m_passenger = null;
		}
	}
	
	private IEnumerator warpIn() {
		if (null != m_warpInEffect) {
			Instantiate (m_warpInEffect, this.m_transform.position, Quaternion.identity);
		}

		float warpTime = m_passenger.OnStartWarp ();
		yield return new WaitForSeconds(warpTime);

		this.m_destination.WarpOut(m_passenger);
	}
	
	// Public
	//////////////////////////////////////////////////
	public void WarpIn(Creature passenger) {
		this.m_passenger = passenger;
		StartCoroutine(this.warpIn());
	}
	
	public void WarpOut(Creature passenger) {
		this.m_passenger = passenger;

		if (null != m_warpOutEffect) {
			Instantiate (m_warpOutEffect, m_transform.position, Quaternion.identity);
		}

		this.m_passenger.WarpTo(m_transform);
		
		this.m_passenger.OnEndWarp();
	}

	// Test
	////////////////////////////////////////
	private void OnDrawGizmosSelected() {
		if(null == m_destination) { return; }
		
		// Editor helper that, when the pad is selected, draws both pad positions and a line
		// between them.
		Gizmos.color = new Color(1f, 0.5f, 1f);
		Gizmos.DrawSphere(this.transform.position, 0.1f);
		Gizmos.DrawSphere(m_destination.transform.position, 0.1f);
		Gizmos.DrawLine(this.transform.position, m_destination.transform.position);
	}
}
