/*
 * When a creature dies, this picks one of the player's equipped weapons at random and spawns the
 * bullet pickup prefab for that weapon's bullet type near the body.
 */
using UnityEngine;
using System;

// 크리에이처가 사망했을 때 창출되는 아이템
public sealed class BulletsDropContainer : DropContainer
{
	/// <summary>
	/// Indexed by BulletsInfo.Type value, so each slot must hold the prefab for that bullet type.
	/// </summary>
	public GameObject[] m_itemPrefabs = new GameObject[(int)BulletsInfo.Type._COUNT];

	public override void Drop(Transform t)
	{
		// Integer Random.Range excludes its upper bound, so this asks only for slot 1 or 2.
		WeaponInfo wi = LocalPlayerInfo.Instance.GetEquippedWeaponInfo(UnityEngine.Random.Range(1, 3));
		if(wi != null && wi.m_bulletType != BulletsInfo.Type._UNKNOWN)
		{
			Vector3 pos = new Vector3(t.position.x, 0.0f, t.position.z);
			// The random offset is normalized and scaled to 0.2, so the item lands 0.2 units from
			// the body on the ground plane. If both components come out zero, it lands exactly at
			// the body.
			Vector3 dist = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 0.0f, UnityEngine.Random.Range(-0.5f, 0.5f));
			dist.Normalize();
			dist *= 0.2f;
			ObjectPoolManager.Spawn(m_itemPrefabs[(int)wi.m_bulletType], pos + dist, t.rotation);
		}
	}
};
