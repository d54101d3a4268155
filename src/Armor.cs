/*
 * Marks an armor object with its body slot and whether it is skin or armor.
 */
using UnityEngine;

public class Armor : MonoBehaviour
{
	public enum Type
	{
		SKIN,
		ARMOR
	};

	public ArmorInfo.Type		m_classification;
	public Type					m_type;
}
