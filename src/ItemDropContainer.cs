/*
 * Rolls one weighted choice among drop prefabs, with an extra weight for dropping nothing. It
 * spawns the chosen prefab near the body and gives coin drops a fixed value.
 */
using System;
using UnityEngine;

// 크리에이처가 사망했을 때 창출되는 아이템
public sealed class ItemDropContainer : DropContainer
{
	[Serializable]
	public class Element
	{
		public float		m_dropProbability;
		public GameObject	m_dropPrefab;
		[HideInInspector] public float	m_minPro;
		[HideInInspector] public float	m_maxPro;
	};

	public float			m_emptyProbability;
	public Element[]		m_elements;

	/// <summary>
	/// Weights become back-to-back ranges. Example: weights 2 and 3 with an empty weight of 5 give
	/// [0,2), [2,5) and a total of 10, so a roll of 6 drops nothing. A total of 0 always drops
	/// nothing.
	/// </summary>
	public override void Drop(Transform t)
	{
		// 합계...
		float maxProbality = 0f;
		foreach(Element elem in m_elements)
		{
			elem.m_minPro = maxProbality;
			maxProbality += elem.m_dropProbability;
			elem.m_maxPro = maxProbality;
		}
		maxProbality += m_emptyProbability;
		
		Element targetOne = null;

		// A roll equal to the total can occur, and it matches no element.
		float dieValue = UnityEngine.Random.Range(0f, maxProbality);
		foreach(Element elem in m_elements)
		{
			if(elem.m_minPro <= dieValue && dieValue < elem.m_maxPro)
			{
				targetOne = elem;
				break;
			}
		}
		
		// 드랍이 확정됐을 때 아이템 드랍
		if(targetOne != null)
		{
			int value = 0;

			// 코인 테스트...
			DropItem item = targetOne.m_dropPrefab.GetComponent<DropItem>();
			if(null != item && item.m_type == DropItem.Type.COIN)
			{
				// The value is set only for coin pickups, and is ten times the shared maximum.
				value = ItemDropManager.s_maxDropCoin * 10;
			}

			Vector3 pos = new Vector3(t.position.x, 0.0f, t.position.z);
			Vector3 dist = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 0.0f, UnityEngine.Random.Range(-0.5f, 0.5f));
			dist.Normalize();
			dist *= 0.2f;
			
			GameObject drop = ObjectPoolManager.Spawn(targetOne.m_dropPrefab, pos + dist, t.rotation);

			// The value is written to the spawned instance, not to the prefab.
			if(0 < value && null != drop)
			{
				DropItem pickup = drop.GetComponent<DropItem>();
				pickup.m_value = value;
			}
		}
	}
};
