/*
 * Trap is an enemy whose stats come from an AlienInfo record, like Alien. It also fills current
 * health to the new maximum, gives experience to its killer, and always dies with immediately set
 * to true.
 */
using UnityEngine;
using System;
using JsonFx.Json;

public class Trap : Enemy {
	[HideInInspector] public string m_refId = "UNKNOWN";

	private AlienInfo m_info = null;

	private Material m_defaultMaterial = null;
	private bool m_instanceInitialized = false;
	
	protected override void Awake() {
		base.Awake();
						
		if(null == m_renderer) 
			m_renderer = GetComponentInChildren<SkinnedMeshRenderer>();
		if(null != m_renderer) 
			m_defaultMaterial = m_renderer.material;
	}

	protected override void OnEnable() {
		if(m_instantiated == false) {
			if(null != m_renderer && null != m_defaultMaterial) 
				m_renderer.material = m_defaultMaterial;

			UpdateStats(true);
		}
		
		base.OnEnable();
	}
		
	public void SetAlienInfo(string refId) {
		m_refId = refId;
		UpdateStats(true);
	}

	protected override void ResetAttributes(bool initialize) {
		m_primaryAttributes.Reset();
		m_info = AlienInfoManager.Instance.GetAlienInfo(m_refId);
		if(null != m_info) {
			MaxHealthPoint = AlienInfoManager.Instance.CalculateHealth(m_info.m_hp);
			// Current health is set after the maximum is recalculated, so it starts full at the
			// new value.
			CurHealthPoint = MaxHealthPoint;
			m_primaryAttributes[Attr.Type.POW].Value = AlienInfoManager.Instance.CalculatePower(m_info.m_power);
		}

		base.ResetAttributes(initialize);
	}
	
	public override void OnDie(Creature killer, bool immediately) {
		// A null killer gets no experience, nor does a trap without alien info.
		if(null != killer && null != m_info)
			killer.AddExp(AlienInfoManager.Instance.CalculateExp(m_info.m_exp));
		
		// The caller's immediately flag is ignored and true is always passed.
		base.OnDie(killer, true);
	}
}
