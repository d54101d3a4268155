/*
 * Represents a mineral: an item that adds a mineral type, read after the base fields, and is never
 * equipped, unique or subject to durability. IsType compares the type's integer value, and Convert
 * turns text into a type without throwing.
 */
using UnityEngine;
using System;
using System.Xml;

public class MineralInfo : ItemInfo
{
    public enum Type
    {
        TANZANITE = 0,
        MALACHITE,
        HEMATITE,
        ONYX,
        _COUNT,
        _UNKNOWN,
    };

    // info
    public Type m_type;

    public MineralInfo()
    {
    }

    public override bool IsType(int type)
    {
        return (int)m_type == type;
    }

    public override bool IsEquipType() { return false; }
    public override bool IsUniqueType() { return false; }
    public override bool IsDurabilityType() { return false; }

    /// <summary>
    /// Empty or missing "type" maps to _UNKNOWN; unknown text throws.
    /// </summary>
    public override bool Load(XmlAttributeCollection attrCollection)
    {
        if (false == base.Load(attrCollection))
        {
            return false;
        }

        // The indexer returns null for a missing attribute, so a missing or an empty type both
        // become _UNKNOWN. Text that matches no member, such as the wrong case, still throws from
        // Enum.Parse.
        string term = (null != attrCollection["type"]) ? attrCollection["type"].Value : null;
        if (string.IsNullOrEmpty(term))
        {
            m_type = Type._UNKNOWN;
        }
        else
        {
            m_type = (Type)Enum.Parse(typeof(Type), attrCollection["type"].Value);
        }

        return true;
    }
    
    public override string GetSubTypeString()
    {
        return Enum.GetName(typeof(Type), m_type);
    }

    /// <summary>
    /// Matching ignores case. Null or unmatched text is logged as an error and gives _UNKNOWN,
    /// since ArgumentNullException is also an ArgumentException. Numeric text such as "1" parses to
    /// that value.
    /// </summary>
    public static Type Convert(string str)
    {
        Type type = Type._UNKNOWN;

        try
        {
            type = (Type)Enum.Parse(typeof(Type), str, true);
        }
        catch (ArgumentException ex)
        {
            Debug.LogError(ex.ToString());
        }
        
        return type;
    }
};
