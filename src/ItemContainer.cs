/*
 * Spawns a copy of the item prefab as a child of this pickup at start and spins it about the
 * vertical axis on every physics step; a SphereCollider is required on the same object.
 */
using UnityEngine;


[AddComponentMenu("[ElviRix]/Alien Shooter/Contents/Items/ItemContainer")]
[RequireComponent (typeof (SphereCollider))]
public class ItemContainer : MonoBehaviour
{
	public float m_angularSpeed = 10.0f;
	
	public GameObject m_itemPrefab;
	public float m_validTime;
	
	private Transform m_transform = null;
	
	private float m_lastCheckTime;
	
	private GameObject m_itemInstance = null;
	
	void		Start()
	{
		m_transform = transform;
		
		// create item instance
		m_itemInstance = Object.Instantiate(m_itemPrefab, m_transform.position, m_transform.rotation) as GameObject;
		if (null != m_itemInstance)
		{
			// Parenting makes the copy follow the container and be destroyed with it.
			m_itemInstance.transform.parent = m_transform;
		}
	}
	
	void		FixedUpdate()
	{
		if (0.1f < Time.time - m_lastCheckTime)
		{
			m_lastCheckTime = Time.time;
		}
		
		// process item
		if (null != m_itemInstance)
		{
			// Adds m_angularSpeed degrees per second around Y; in FixedUpdate Time.deltaTime is
			// the fixed step, so 10 at a 0.02 step turns 0.2 degrees per call.
			m_itemInstance.transform.rotation = Quaternion.Euler(m_itemInstance.transform.rotation.eulerAngles + new Vector3(0, m_angularSpeed * Time.deltaTime, 0));
		}
	}
}
