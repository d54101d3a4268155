/*
 * Currency item data. The type is read from XML and defaults to _UNKNOWN. Using a COIN or BUCK
 * item credits m_count of that currency to the local player.
 */
using System;
using System.Xml;
using UnityEngine;

public class CashInfo : ItemInfo
{
	public enum Type
	{
		COIN,
		BUCK,
		BUCK_TO_COIN,
		COIN_TO_BUCK,
		_COUNT,
		_UNKNOWN
	};
	
	public Type	m_type;

	public override bool IsType(int type)
	{
		return (int)m_type == type;
	}

	/// <summary>
	/// Cash is not gear: it cannot be equipped, it is not unique, and it has no durability.
	/// </summary>
	public override bool IsEquipType() { return false; }
	
	public override bool IsUniqueType() { return false; }
	
	public override bool IsDurabilityType() { return false; }

	public override bool Load(XmlAttributeCollection attrCollection)
	{
		if(false == base.Load(attrCollection)) return false;

		// An empty or missing type attribute gives _UNKNOWN.
		string cashTypeString = (null != attrCollection["type"]) ? attrCollection["type"].Value : null;
		if(string.IsNullOrEmpty(cashTypeString))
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
	/// Case-insensitive name parse. A null or unrecognized name logs the exception and returns
	/// _UNKNOWN instead of throwing.
	/// </summary>
	public static Type Convert(string str)
	{
		Type res = Type._UNKNOWN;
		try {
			res = (Type)(int)Enum.Parse(typeof(CashInfo.Type), str, true);
		} catch (System.ArgumentException ex) {
			Debug.LogError(ex.ToString());
		}
		return res;
	}

	/// <summary>
	/// COIN and BUCK credit m_count to the local player. The conversion and unknown types change
	/// nothing, yet still return true.
	/// </summary>
	public override bool UseDelegate(Creature target)
	{
		switch(m_type)
		{
		case Type.COIN:
			LocalPlayerInfo.Instance.AddCoin(m_count);
			return true;
		case Type.BUCK:
			LocalPlayerInfo.Instance.AddBuck(m_count);
			return true;
		default:
			return true;
		}
	}
	
	/// <summary>
	/// Returns 0 for any target, whatever the cash type.
	/// </summary>
	public override int IsAvailableDelegate(Creature target)
	{
		return 0;
	}
};
