/*
 * Helper is a summoned friendly NPC. Activate drops it from a height of 5 to the ground while it
 * scales up from zero, plays a sound, adds it to the minimap, and plays an effect when the move
 * finishes. Its health and attack are per-level defaults from SetDefaultAttributes multiplied by
 * the level that SetLevel sets. With m_forever it takes no damage. On death it spawns an explosion
 * using its attack power, and any experience it earns is also given to the living local player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using System;

public class Helper : NPC {
	
	public AudioClip m_appearanceSndClip;
	public GameObject m_appearanceEffectPrefab;
	public GameObject m_explosionPrefab;
	public bool m_forever;

	private Vector3 m_startPosition = Vector3.zero;
	
	public virtual void Activate() {
		m_startPosition = m_transform.position;
		m_transform.position = new Vector3(m_startPosition.x, 5.0f, m_startPosition.z);
		m_transform.localScale = Vector3.zero;
		
		Hashtable hash = new Hashtable();
		hash.Add("y", 0.0f);
		hash.Add("time", 0.5f);
		hash.Add("easetype", "easeOutQuart");
		// iTween calls this method by name when the move ends, which is how the private method is
		// reached.
		hash.Add("oncomplete", "OnCompletedAppearance");
		iTween.MoveTo(gameObject, hash);
		
		Hashtable hash2 = new Hashtable();
		hash2.Add("x", 1.0f);
		hash2.Add("y", 1.0f);
		hash2.Add("z", 1.0f);
		hash2.Add("time", 0.5f);
		hash2.Add("easetype", "easeOutBack");
		iTween.ScaleTo(gameObject, hash2);

		PlaySound(m_appearanceSndClip);
		
		Minimap.Add(gameObject, Minimap.Category.FRIEND);
	}
	
	private void OnCompletedAppearance() {

		if(null != m_appearanceEffectPrefab) {
			ObjectPoolManager.PlayEffect(m_appearanceEffectPrefab, m_transform.position, m_transform.rotation);
		}
	}

	private int m_level = 0;
	private List<Attr> m_defAttributes = null;
	private float m_deltaHP = 0f;
	
	private float m_attackPoint = 0f;
	private float m_healthPoint = 0f;
	
	protected override void ResetAttributes(bool initialize) {
		if(null != m_defAttributes) {
			// For example, durability 100 and POW 10 at level 3 give 300 health and 30 attack.
			// Before SetDefaultAttributes is called, only the base reset runs.
			MaxHealthPoint = (int)(m_healthPoint * m_level);
			m_attackPower = m_attackPoint * m_level;
			// POW was kept out of this list, because attack is carried by m_attackPower instead.
			m_primaryAttributes.Reset(m_defAttributes);
		}
		
		base.ResetAttributes(initialize);
	}
	
	public override void ImmDestroy() {
		// Dropping the defaults makes a later ResetAttributes skip level scaling until
		// SetDefaultAttributes is called again.
		m_defAttributes = null;
		
		base.ImmDestroy();
	}

	public override bool OnDamage(Creature assailant, int amount, Vector3 position, Vector3 fromDirection) {
		if(true == m_forever) {
			// The base damage handling is skipped, so no health is lost.
			return true;
		}
		
		return base.OnDamage(assailant, amount, position, fromDirection);
	}

	public override void OnDie(Creature killer, bool immediately) {
		Minimap.Remove(gameObject);
		
		if(null != m_explosionPrefab) {
			GameObject explosion = ObjectPoolManager.Spawn(m_explosionPrefab, m_transform.position, m_transform.rotation);
			ImmediatelyExplosive explosive = explosion.GetComponent<ImmediatelyExplosive>();
			explosive.m_targetLayerMask = m_hostileLayerMask;
			explosive.m_power = GetAttackPower();
			explosive.m_radius = 2.0f;
		}
		
		base.OnDie(killer, immediately);
	}

	public override void AddExp(int expPoint) {
		base.AddExp(expPoint);
		
		if(null != LocalPlayer.Instance && true == LocalPlayer.Instance.IsLive()) {
			LocalPlayer.Instance.AddExp(expPoint);
		}
	}

	public void SetDefaultAttributes(int durability, List<Attr> attributes) {
		m_healthPoint = durability;
		m_defAttributes = new List<Attr>();
		foreach(Attr attr in attributes) {
			// POW becomes the per-level attack value. Every other attribute is copied into the
			// default list.
			if(Attr.Type.POW == attr.m_type) {
				m_attackPoint = attr.m_value;
			}
			else { 
				m_defAttributes.Add(new Attr(attr));
			}
		}
	}

	public void SetLevel(int level) {
		int oldLevel = m_level;
		m_level = level;
		// A full reinitialize happens only when the old level was 0 or below. So going from 0 to 1
		// passes true, and going from 1 to 2 passes false.
		UpdateStats(oldLevel <= 0);
	}
}
