using UnityEngine;

// 크리에이처가 사망했을 때 창출되는 아이템
public abstract class DropContainer : MonoBehaviour
{
	/// <summary>
	/// Spawns items at t; called on the prefab's component, not on an instance.
	/// </summary>
	public abstract void Drop(Transform t);
};
