/*
 * Bullet item data with a weapon ammo type. Bullets are neither equippable, unique nor durable.
 * The type is parsed from XML, and a missing value becomes _UNKNOWN.
 */
using System;
using System.Xml;
using UnityEngine;

public class BulletsInfo : ItemInfo
{
	public enum Type
	{
		PISTOL,
		RIFLE,
		SHOTGUN,
		SPREAD,
		ENERGY,
		GRENADE,
		ROCKET,
		_COUNT,
		_UNKNOWN
	};

	public Type	m_type;
	
	public override bool IsType(int type)
	{
		return (int)m_type == type;
	}

	/// <summary>
	/// These three false answers mark bullets as plain stackable consumables rather than gear.
	/// </summary>
	public override bool IsEquipType() { return false; }
	
	public override bool IsUniqueType() { return false; }
	
	public override bool IsDurabilityType() { return false; }

	public override bool Load(XmlAttributeCollection attrCollection)
	{
		if(false == base.Load(attrCollection)) return false;

		string bulletTypeString = (null != attrCollection["type"]) ? attrCollection["type"].Value : null;
		// An empty or missing type attribute gives _UNKNOWN.
		if(string.IsNullOrEmpty(bulletTypeString))
			m_type = Type._UNKNOWN;
		else
			m_type = (Type)(int)Enum.Parse(typeof(Type), attrCollection["type"].Value);

		return true;
	}
	
	public override string GetSubTypeString()
	{
		return Enum.GetName(typeof(Type), m_type);
	}
	
	/// <summary>
	/// Parses a type name ignoring case, so "rifle" gives RIFLE. A null or unknown name throws an
	/// ArgumentException subtype, which is logged, and _UNKNOWN is returned. A numeric string
	/// parses without error even when it is outside the listed values.
	/// </summary>
	public static Type Convert(string str)
	{
		Type res = Type._UNKNOWN;
		try {
			res = (Type)(int)Enum.Parse(typeof(BulletsInfo.Type), str, true);
		} catch (System.ArgumentException ex) {
			Debug.LogError(ex.ToString());
		}
		return res;
	}
};
