/*
 * Component that tags its object with an armor type and a Creature.Mount value.
 */
using UnityEngine;

public class MeshAttachHelper : MonoBehaviour
{
	public ArmorInfo.Type	m_armorType;
	public Creature.Mount	m_mount;
}
