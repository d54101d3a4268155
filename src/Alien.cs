/*
 * Alien is an enemy whose health and power come from an AlienInfo record looked up by m_refId,
 * re-read through UpdateStats(true) on first enable or after SetAlienInfo. On death it lowers a
 * shared count of managed aliens and logs an error if that count goes negative. Death also removes
 * its minimap marker, gives the local player experience, drops a random coin amount, and reports a
 * kill achievement keyed by the info's group.
 */
using UnityEngine;
using System;
using JsonFx.Json;

public class Alien : Enemy {
	static public int s_curActiveAliens = 0;

	protected static int s_maxActiveAliens = 0;
	static public int MaxActiveAliens {
		get { return Alien.s_maxActiveAliens; }
		set { Alien.s_maxActiveAliens = value; }
	}

	static public void ResetActiveAliensCount() {
		Alien.s_curActiveAliens = 0;
	}
		
	[HideInInspector] public string m_refId = "UNKNOWN";
	[HideInInspector] public bool m_managedType = true;

	private AlienInfo m_info = null;

	private Material m_defaultMaterial = null;
	private bool m_instanceInitialized = false;

	protected override void Awake() {
		base.Awake();
						
		// Without a renderer assigned, the first SkinnedMeshRenderer in the children is used. Its
		// starting material is cached so OnEnable can put it back.
		if(null == m_renderer) 
			m_renderer = GetComponentInChildren<SkinnedMeshRenderer>();
		if(null != m_renderer) 
			m_defaultMaterial = m_renderer.material;

		// The Decoy layer's index becomes a one-bit mask for the priority hostile layer.
		SetPriorityHostileLayer(1 << LayerMask.NameToLayer("Decoy"));
	}

	protected override void OnEnable() {
		if(m_instantiated == false) {
			// This runs only when m_instantiated is false. It restores the cached material before
			// stats are rebuilt.
			if(null != m_renderer && null != m_defaultMaterial) 
				m_renderer.material = m_defaultMaterial;

			UpdateStats(true);

			Minimap.Add(gameObject, Minimap.Category.ENEMY);
		}
		
		base.OnEnable();
	}
		
	public void SetAlienInfo(string refId) {
		m_refId = refId;
		UpdateStats(true);
	}

	protected override void ResetAttributes(bool initialize) {
		// Primary attributes are cleared first so nothing carries over from the previous record.
		// If m_refId matches no info, health and power keep whatever the base reset gives them.
		m_primaryAttributes.Reset();
		m_info = AlienInfoManager.Instance.GetAlienInfo(m_refId);
		if(null != m_info) {
			MaxHealthPoint = AlienInfoManager.Instance.CalculateHealth(m_info.m_hp);
			m_primaryAttributes[Attr.Type.POW].Value = AlienInfoManager.Instance.CalculatePower(m_info.m_power);
		}

		base.ResetAttributes(initialize);
	}

	public override void OnDie(Creature killer, bool immediately) {
		if(true == m_managedType) {
			--s_curActiveAliens;
			if(0 > Alien.s_curActiveAliens) {
				Debug.LogError("INVALID ALIENS COUNT - CURRENT ACTIVE ALIENS: " + Alien.s_curActiveAliens);
			}
		}
		
		Minimap.Remove(gameObject);

		// m_info is null when m_refId is unknown, so experience is only given when info exists.
		if(null != LocalPlayer.Instance && null != m_info && 0 < m_info.m_exp) {
			LocalPlayer.Instance.AddExp(AlienInfoManager.Instance.CalculateExp(m_info.m_exp));
		}
		
		if(0 < ItemDropManager.s_maxDropCoin && null != ItemDropManager.Instance) {	
			// The integer Random.Range excludes its upper bound, so the +1 makes the maximum
			// reachable. For example, a minimum of 2 and a maximum of 5 yields 2 to 5 coins.
			int dropCoin = UnityEngine.Random.Range(ItemDropManager.s_minDropCoin, ItemDropManager.s_maxDropCoin + 1);
			if(0 < dropCoin) {
				ItemDropManager.Instance.DropCoin(dropCoin, m_transform);
			}
		}

		// This produces a key such as "KILLING_" followed by the info's group name.
		if(null != m_info)
			AchievementManager.Instance.CheckWithAdd("KILLING_"+m_info.m_group, 1);
		
		base.OnDie(killer, immediately);
	}
}
