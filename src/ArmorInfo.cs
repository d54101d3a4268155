/*
 * Armor item data. It reads a body slot from the "type" attribute after the base item fields load,
 * and reports armor as equippable, unequippable and unique.
 */
using System;
using System.Xml;
using UnityEngine;

public class ArmorInfo : ItemInfo
{
	public enum Type
	{
		HEAD,
		UPPER,
		LOWER,
		FULL_ARMOR,
		_COUNT,
		_INVALID
	}
	
	public Type					m_type;
		
	public override bool IsType(int type)
	{
		return (int)m_type == type;
	}
	
	public override bool Load(XmlAttributeCollection attrCollection)
	{
		if(false == base.Load(attrCollection)) return false;
		
		// Enum.Parse is case-sensitive and throws on a name outside Type. A missing "type"
		// attribute fails before parsing.
		m_type	= (Type)(int)Enum.Parse(typeof(Type), attrCollection["type"].Value);
		return true;
	}
	
	/// <summary>
	/// Returns the slot name, for example "UPPER".
	/// </summary>
	public override string GetSubTypeString()
	{
		return Enum.GetName(typeof(Type), m_type);
	}
	
	public override bool IsUnequipType() { return true; }
	
	public override bool IsEquipType() { return true; }
	
	public override bool IsUniqueType() { return true; }
};
