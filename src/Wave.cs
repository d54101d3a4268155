/*
 * Per-wave settings (id, player spawn point and alien limit), hidden from the Inspector.
 */
using UnityEngine;

public class Wave : MonoBehaviour
{
	[HideInInspector]
	public int m_id;
	
	[HideInInspector]
	public Transform m_playerSpawnPoint;
	
	[HideInInspector]
	public int m_maxAliens;
}
