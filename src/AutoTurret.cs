/*
 * AutoTurret is a summoned helper turret. It is kept in a static list that refuses new placements
 * within 8 units of any registered turret. Activate registers the turret, grows its range circle
 * after a short delay and adds it to the minimap. OnDie removes it from the list. Each LateUpdate
 * either sweeps the pivot left or right, re-rolling the direction every second, or eases it toward
 * the facing direction. Initialize clears the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AutoTurret : Helper {

	private static List<AutoTurret> s_turretList = new List<AutoTurret>();
	
	public static void Initialize() {
		s_turretList.Clear();
	}

	public static bool IsInstallable(Vector3 pos) {
		foreach(AutoTurret turret in s_turretList) {
			// The distance test is strict, so a spot exactly 8 units from a turret is accepted.
			if(Vector3.Distance(pos, turret.m_transform.position) < 8.0f) return false;
		}
		
		return true;
	}

	public Transform m_turretPivotTransform ;
	public GameObject m_rangeCircle ;

	private Vector3 m_defaultEulerAngle = Vector3.zero ;
	private Vector3 m_pivotEulerAngle = Vector3.zero;
	private Quaternion m_defRotation = Quaternion.identity;

	protected override void Awake() {
		base.Awake();
		m_defaultEulerAngle = m_turretPivotTransform.eulerAngles ;
		// Yaw is zeroed here so that all yaw comes from m_pivotEulerAngle in LateUpdate.
		m_defaultEulerAngle.y = 0.0f;
		if(null != m_rangeCircle) 
			m_rangeCircle.transform.localScale = Vector3.zero;
	}

	public override void Activate() {
		m_defRotation = m_transform.rotation;
		
		s_turretList.Add(this);
		
		if(null != m_rangeCircle) {
			m_rangeCircle.transform.localScale = Vector3.zero;
			
			Hashtable hash = new Hashtable();
			hash.Add("x", 1.0f);
			hash.Add("y", 1.0f);
			hash.Add("z", 1.0f);
			hash.Add("time", 0.5f);
			hash.Add("delay", 0.5f);
			hash.Add("easetype", "easeOutBack");
			iTween.ScaleTo(m_rangeCircle, hash);
		}
		
		Minimap.Add(gameObject, Minimap.Category.TURRET);
		
		base.Activate();
	}
	
	public override void OnDie(Creature killer, bool immediately) {
		s_turretList.Remove(this);

		base.OnDie(killer, immediately);
	}
	
	public override Vector3 GetForward() {
		return m_turretPivotTransform.up * -2f;
	}

	private bool m_enableAutoScan = false;
	private float m_latestScaneTime = 0f;
	private bool m_scanDiretion = false;
	
	protected void LateUpdate() {
		if(m_enableAutoScan) {
			m_latestScaneTime -= Time.deltaTime;
			
			if (0f >= m_latestScaneTime) {
				// A random value in [-1, 1] picks the sweep direction. The direction is re-rolled
				// once the one-second timer runs out.
				m_scanDiretion = 0f <= UnityEngine.Random.Range(-1f, 1f);
				m_latestScaneTime = 1f; 
			}

			if(m_scanDiretion) {
				// The pivot sweeps at 20 degrees per second.
				m_pivotEulerAngle.y += Time.deltaTime * 20.0f;
			} else {
				m_pivotEulerAngle.y -= Time.deltaTime * 20.0f;
			}
			
			m_turretPivotTransform.eulerAngles = m_defaultEulerAngle + m_pivotEulerAngle;
			
		} else {
			// This blends from the current yaw toward the facing direction's angle around the up
			// axis, with a factor of deltaTime × 10 per frame.
			m_pivotEulerAngle.y = Mathf.LerpAngle(m_turretPivotTransform.eulerAngles.y, AngleAroundAxis(Vector3.forward, m_facingDirection, Vector3.up), Time.deltaTime * 10.0f);
			
			m_turretPivotTransform.eulerAngles = m_defaultEulerAngle + m_pivotEulerAngle;
		}
	}

	public void EnableAutoScan(bool enable) {
		m_enableAutoScan = enable;
		// Zeroing the timer makes the next scan frame choose a fresh direction.
		m_latestScaneTime = 0f;
	}
}
