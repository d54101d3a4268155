/*
 * Makes a dying object drop loot. Execute asks each container prefab to drop at this object's
 * position, either at once or after m_dealy seconds.
 */
using UnityEngine;

public class DropDelegator : MonoBehaviour
{
	public GameObject[] m_dropContainerPrefabs;
	public float m_dealy;

	private Transform m_transform;

	void Awake()
	{
		// Cached so that the delayed _Execute reads the current position when it fires.
		m_transform = transform;
	}

	void _Execute()
	{
		foreach(GameObject dropContainerPrefab in m_dropContainerPrefabs)
		{
			// Drop is called on the prefab's own component, and no container is instantiated.
			// Prefabs without a DropContainer are skipped.
			DropContainer dropContainer = dropContainerPrefab.GetComponent<DropContainer>();
			if(null != dropContainer)
			{
				dropContainer.Drop(m_transform);
			}
		}
	}

	public void Execute()
	{
		if(0.0f < m_dealy)
		{
			Invoke("_Execute", m_dealy);
		}
		else
		{
			_Execute();
		}
	}
};
