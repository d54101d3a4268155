/*
 * NPCSoldier is an NPC with attack set to ten times the local player's level and maximum health
 * equal to the player's. Its OnDamage always returns false.
 */
using UnityEngine;

public class NPCSoldier : NPC {
	
	protected override void OnEnable() {
		
		if(false == m_instantiated) {
			m_attackPower = LocalPlayerInfo.Instance.Level * 10;
		}
		
		base.OnEnable();
	}

	protected override void ResetAttributes(bool initialize) {
		MaxHealthPoint = LocalPlayerInfo.Instance.MaxHealthPoint;
		
		base.ResetAttributes(initialize);
	}

	public override bool OnDamage(Creature assailant, int amount, Vector3 position, Vector3 fromDirection) {
		return false;
	}
}
