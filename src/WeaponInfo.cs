/*
 * Represents a weapon: an equipped, unique item with a weapon type and a bullet type taken from
 * its subprefab name. The first two extra attributes are read as firing frequency and reload time.
 * Each Load raises the static maxima across all weapons loaded so far.
 */
using UnityEngine;
using System;
using System.Xml;

public class WeaponInfo : ItemInfo
{
    public enum Type
    {
        PISTOL = 0,
        DUAL_PISTOL,
        RIFLE,
        SHOTGUN,
        SPREAD,
        HEAVY,
        LASER,
        SPECIAL,
        LAUNCHER,
        KNIFE,
        EXHEAVY,
        _COUNT,
        _UNKNOWN,
    }
    
    // info
    public Type m_type;
    
    // bullet
    public BulletsInfo.Type m_bulletType;


	/// <summary>
	/// Both maxima start at -1, meaning nothing loaded yet. They only ever rise and are never
	/// reset, so loading the data again keeps the earlier maxima. For example, frequencies 0.2,
	/// then 0.5, then 0.3 leave 0.5.
	/// </summary>
	public static float MAX_FREQUENCY = -1f;
	public static float MAX_RELOADTIME = -1f;
    
    public override string GetSubTypeString()
    {
        return Enum.GetName(typeof(Type), m_type);
    }

    // ext_attribute
    public float Frequency { get { return this.m_extAttr01; } }
    public float ReloadTime { get { return this.m_extAttr02; } }

    public override bool IsType(int type)
    {
        return (int)m_type == type;
    }

    public override bool Load(XmlAttributeCollection attrCollection)
    {
        if (!base.Load(attrCollection))
        {
            return false;
        }

        m_type = (Type)Enum.Parse(typeof(Type), attrCollection["type"].Value);
        // The subprefab name must be a BulletsInfo.Type member name, or Enum.Parse throws; with no
        // subprefab the bullet type is _UNKNOWN.
        if ( string.IsNullOrEmpty(m_subPrefab) == false )
        {
            m_bulletType = (BulletsInfo.Type)Enum.Parse(typeof(BulletsInfo.Type), m_subPrefab);
        }
        else
        {
            m_bulletType = BulletsInfo.Type._UNKNOWN;
        }
        
		if (MAX_FREQUENCY < 0f || MAX_FREQUENCY < this.Frequency)
		{
			MAX_FREQUENCY = this.Frequency;
		}

		if (MAX_RELOADTIME < 0f || MAX_RELOADTIME < this.ReloadTime)
		{
			MAX_RELOADTIME = this.ReloadTime;
		}

        return true;
    }

    public override bool IsEquipType() { return true; }
    public override bool IsUniqueType() { return true; }


    /// <summary>
    /// Case is ignored. Unmatched or null text returns _UNKNOWN without logging, unlike the mineral
    /// and permanent versions.
    /// </summary>
    public static Type Convert(string str)
    {
        Type type = Type._UNKNOWN;

        try
        {
            type = (Type)Enum.Parse(typeof(Type), str, true);

        }
        catch (ArgumentException)
        {
            return Type._UNKNOWN;
        }

        return type;
    }
};
