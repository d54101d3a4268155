/*
 * Attachment item data. Its only slot is HEAD, read from the "type" attribute. It reports itself
 * as equippable and unique, but it does not override IsUnequipType.
 */
using System;
using System.Xml;
using UnityEngine;

public class AttachInfo : ItemInfo
{
	public enum Type
	{
		HEAD,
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
		
		// The "type" attribute must exist and exactly match a Type name, or this line throws.
		m_type	= (Type)(int)Enum.Parse(typeof(Type), attrCollection["type"].Value);
		return true;
	}
	
	public override string GetSubTypeString()
	{
		return Enum.GetName(typeof(Type), m_type);
	}
	
	public override bool IsEquipType() { return true; }
	
	public override bool IsUniqueType() { return true; }
};
