/*
 * Represents a permanent item: unique, never equipped and without durability, with a type read
 * after the base fields. Load and Convert follow the same rules as the mineral item. Using an item
 * of type COLLECTOR spawns the main prefab through the object pool at the target's position and
 * rotation. It then sets up the spawned object's Helper component with the item's durability, its
 * attributes and the local player's level.
 */
using UnityEngine;
using System;
using System.Xml;

public class PermanentInfo : ItemInfo
{
    public enum Type
    {
        COLLECTOR = 0,
        _COUNT,
        _UNKNOWN,
    };

    // info
    public Type m_type;
    
    public PermanentInfo()
    {
    }

    public override bool IsType(int type)
    {
        return (int)m_type == type;
    }

    public override bool IsEquipType() { return false; }
    public override bool IsUniqueType() { return true; }
    public override bool IsDurabilityType() { return false; }
    
    public override bool Load(XmlAttributeCollection attrCollection)
    {
        if (false == base.Load(attrCollection))
        {
            return false;
        }

        string strAttr = (null != attrCollection["type"]) ? attrCollection["type"].Value : null;
        if (string.IsNullOrEmpty(strAttr))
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

    /// <summary>
    /// The helper receives its defaults first, then the player's level, and only then is activated.
    /// Returns false only when the pool spawns nothing.
    /// </summary>
    private bool UseCollector(Creature target)
    {
        Transform trHuman = target.m_transform;
        GameObject go = ObjectPoolManager.Spawn(GetPrefab(), trHuman.position, trHuman.rotation);
        if (null != go)
        {
            Helper helper = go.GetComponent<Helper>();
            helper.SetDefaultAttributes(m_maxDurability, m_attributes);
            helper.SetLevel(LocalPlayerInfo.Instance.Level);
            helper.Activate();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Always returns true, even for a type other than COLLECTOR or when the spawn fails, because
    /// UseCollector's result is not used.
    /// </summary>
    public override bool UseDelegate(Creature target)
    {
        Type type = m_type;
        switch (type)
        {
        case Type.COLLECTOR:
            UseCollector(target);
            break;
        }

        return true;
    }

    /// <summary>
    /// Returns 0, which equals ERROR_NONE, so a permanent item always passes the availability
    /// check.
    /// </summary>
    public override int IsAvailableDelegate(Creature target)
    {
        return 0;
    }
};
