/*
 * Holds one catalog item, filled from the attributes of one XML element and then used to find
 * Unity resources and to answer type questions. Load reads the required group, id, prefab, count,
 * level and durability attributes. It also reads the optional set, subprefab, upgrade and three
 * extra float values, up to six numbered attribute values, and a name and description chosen by
 * the system language. It returns false only when no prefab is given; a missing required attribute
 * or bad number text throws instead. The group name and main prefab name then form each resource
 * path, with icons under the icon root and models under the substance root. Subclasses override
 * Load, calling this one first, and supply the type, equip and use behaviour; use results are
 * reported as the integer codes declared here, which GetErrorMessage maps to text keys.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

[System.Serializable]
public abstract class ItemInfo
{
    /// <summary>
    /// Group values are parsed from the "group" attribute by member name, and that name also forms
    /// a folder in each resource path. Renaming a member therefore changes both which data parses
    /// and which folders are searched.
    /// </summary>
    public enum Group
    {
        UNKNOWN     = 0,
        ARMOR       = 1,
        WEAPON      = 2,
        ATTACH      = 3,
        BULLETS     = 4,
        TACTICS     = 5,
        MINERAL     = 6,
        CASH        = 7,
        PERMANENT   = 8,
        MAX         = 9,
    };

    private const string ICON_PATH = "CONTENTS/ITEMS/ICON";
    private const string SUBSTANCE_PATH = "CONTENTS/ITEMS/SUBSTANCE";
    
    // error
    public const int ERROR_NONE = 0;
    public const int ERROR_ALREADY_APPLIED = -1;
    public const int ERROR_OVERRAPPED_RANGE = -2;
    public const int ERROR_NOT_CONDITION = -3;
    public const int ERROR_ALREADY_USED = -4;

    public const int ERROR_EMPTY = -98;
    public const int ERROR_INVALID_TYPE = -99;
    
    // kind
    public Group m_group;
    
    // basic info
    public string m_id = "UNKNOWN";
    public string m_setId = string.Empty;
    public string m_mainPrefab = string.Empty;
    public string m_subPrefab = string.Empty;
    public string m_name = "NONAMED";
    public string m_desc = string.Empty;
    
    // upgrage info
    public string m_upgradeRefId;
    
    // durability
    public int m_count = 1;
    public int m_level = 1;
    public int m_curDurability;
    public int m_maxDurability;
    
    // attribute
    public List<Attr> m_attributes = new List<Attr>();

    // etc attribute
    public float m_extAttr01;
    public float m_extAttr02;
    public float m_extAttr03;

    public bool m_skinnedMesh;
    public GameObject m_iconPrefab;

    protected ItemInfo()
    {
    }
    
    public virtual string GetSubTypeString()
    {
        return string.Empty;
    }
    
    public virtual bool IsType(int type)
    {
        return false;
    }

    /// <summary>
    /// Empty text and values that parse to exactly zero add nothing, so m_attributes holds only
    /// non-zero entries; for example "0.0" is dropped while "1.5" adds one Attr.
    /// </summary>
    private void LoadAttrValue(Attr.Type type, string strTemp)
    {
        if (string.IsNullOrEmpty( strTemp ))
            return;

        // Convert.ToSingle uses the invariant culture, so a decimal point in the data parses
        // the same on every locale; malformed text throws.
        float val = Convert.ToSingle(strTemp, CultureInfo.InvariantCulture);
        if (val == 0f)
            return;

        m_attributes.Add(new Attr(type, val));
    }

    public virtual bool Load(XmlAttributeCollection attrCollection)
    {
        // Enum.Parse is case-sensitive here, so "WEAPON" parses but "weapon" throws. A missing
        // group, id, count, level or durability attribute also throws, because the indexer yields
        // null and .Value is read on it.
        m_group = (Group)Enum.Parse(typeof(Group), attrCollection["group"].Value);
        m_id = attrCollection["id"].Value;

        if (null != attrCollection.GetNamedItem("set"))
        {
            m_setId = attrCollection["set"].Value;
        }

        // Returning false here leaves m_group, m_id and m_setId already set, and every later field
        // at its default.
        if (null == attrCollection.GetNamedItem("prefab"))
        {
            Debug.LogWarning("PREFAB DID NOT SPECIFY.");
            return false;
        }

        m_mainPrefab = attrCollection["prefab"].Value;
        

        if (null != attrCollection.GetNamedItem("subprefab"))
        {
            m_subPrefab = attrCollection["subprefab"].Value;
        }

        m_count = Convert.ToInt32(attrCollection["count"].Value);
        m_level = Convert.ToInt32(attrCollection["level"].Value);

        if (null != attrCollection.GetNamedItem("upgrade"))
        {
            m_upgradeRefId = attrCollection["upgrade"].Value;
        }
        
        // Only the maximum durability is read; Load does not set m_curDurability.
        m_maxDurability = Convert.ToInt32(attrCollection["durability"].Value);

        // ext value
        if (null != attrCollection.GetNamedItem("EX_ATTR_01"))
        {
            m_extAttr01 = Convert.ToSingle(attrCollection["EX_ATTR_01"].Value, CultureInfo.InvariantCulture);
        }

        if (null != attrCollection.GetNamedItem("EX_ATTR_02"))
        {
            m_extAttr02 = Convert.ToSingle(attrCollection["EX_ATTR_02"].Value, CultureInfo.InvariantCulture);
        }

        if (null != attrCollection.GetNamedItem("EX_ATTR_03"))
        {
            m_extAttr03 = Convert.ToSingle(attrCollection["EX_ATTR_03"].Value, CultureInfo.InvariantCulture);
        }

        // base value
        for (int i = 0; i < 6; i++)
        {
            Attr.Type type = (Attr.Type)i;
            string strType = type.ToString();
            
            if (null != attrCollection.GetNamedItem(strType))
            {
                LoadAttrValue(type, attrCollection[strType].Value);
            }
        }


        string strNameAttrName = null;
        string strDescAttrName = null;


        // The localized column names are picked from the system language; any language not listed
        // here uses the plain "name" and "desc" columns.
        switch ( Application.systemLanguage )
        {
        case SystemLanguage.Korean:
            {
                strNameAttrName = @"name_kr";
                strDescAttrName = @"desc_kr";
            }
            break;
        case SystemLanguage.French:
            {
                strNameAttrName = @"name_fr";
                strDescAttrName = @"desc_fr";
            }
            break;
        case SystemLanguage.German:
            {
                strNameAttrName = @"name_de";
                strDescAttrName = @"desc_de";
            }
            break;
        case SystemLanguage.Portuguese:
            {
                strNameAttrName = @"name_pt";
                strDescAttrName = @"desc_pt";
            }
            break;
        case SystemLanguage.Spanish:
            {
                strNameAttrName = @"name_es";
                strDescAttrName = @"desc_es";
            }
            break;
        case SystemLanguage.Russian:
            {
                strNameAttrName = @"name_ru";
                strDescAttrName = @"desc_ru";
            }
            break;
        default:
            {
                strNameAttrName = @"name";
                strDescAttrName = @"desc";
            }
            break;
        }


        string strNameRevison = null;
        string strDescRevison = null;

        if ( false == string.IsNullOrEmpty( strNameAttrName ) )
        {
            if ( null != attrCollection.GetNamedItem( strNameAttrName ) )
            {
                strNameRevison = attrCollection[ strNameAttrName ].Value;
            }
        }
        
        if ( false == string.IsNullOrEmpty( strDescAttrName ) )
        {
            if ( null != attrCollection.GetNamedItem( strDescAttrName ) )
            {
                strDescRevison = attrCollection[ strDescAttrName ].Value;
            }
        }
        
        
        // If the localized value is absent or empty, the plain "name" column is read instead, so
        // in the default case the same column is read twice. With no name column m_name keeps
        // "NONAMED", but an empty plain column sets it to an empty string. Names and descriptions
        // are stored upper-cased.
        if ( false == string.IsNullOrEmpty( strNameRevison ) )
        {
            m_name = strNameRevison.ToUpper();
        }
        else
        {
            if ( null != attrCollection.GetNamedItem( "name" ) )
            {
                strNameRevison = attrCollection[ "name" ].Value;
                m_name = strNameRevison.ToUpper();
            }
        }
        
        if ( false == string.IsNullOrEmpty( strDescRevison ) )
        {
            m_desc = strDescRevison.ToUpper();
        }
        else
        {
            if ( null != attrCollection.GetNamedItem( "desc" ) )
            {
                strDescRevison = attrCollection[ "desc" ].Value;
                m_desc = strDescRevison.ToUpper();
            }
        }
        
        
        // Path example: group WEAPON and prefab "P01" give "CONTENTS/ITEMS/ICON/WEAPON/P01". A
        // missing asset leaves m_iconPrefab null without a warning.
        m_iconPrefab = Resources.Load(ICON_PATH + "/" + m_group.ToString() + "/" + m_mainPrefab, typeof(GameObject)) as GameObject;
        
        return true;
    }

    /// <summary>
    /// The subType argument adds one folder level under the group, as in
    /// SUBSTANCE/WEAPON/RIFLE/&lt;prefab&gt;. This loader alone logs a warning when nothing is
    /// found, and it still returns null.
    /// </summary>
    public GameObject GetPrefab(string subType)
    {
        string prefabPath = SUBSTANCE_PATH + "/" + m_group.ToString() + "/" + subType + "/" + m_mainPrefab;
        GameObject prefab = Resources.Load(prefabPath, typeof(GameObject)) as GameObject;
        if (null == prefab)
        {
            Debug.LogWarning("FAILED TO LOAD PREFAB - ID: " + m_id + ", PREFAB: " + prefabPath);
        }
        
        return prefab;
    }
    
    public GameObject GetPrefab()
    {
        return Resources.Load(SUBSTANCE_PATH + "/" + m_group.ToString() + "/" + m_mainPrefab, typeof(GameObject)) as GameObject;
    }

    /// <summary>
    /// Builds the same path that the parameterless GetPrefab loads.
    /// </summary>
    public string GetPrefabPath()
    {
        return SUBSTANCE_PATH + "/" + m_group.ToString() + "/" + m_mainPrefab;
    }

    /// <summary>
    /// With no subprefab configured this returns null without touching Resources.
    /// </summary>
    public GameObject GetSubPrefab(string subType)
    {
        if (0 < m_subPrefab.Length)
        {
            return Resources.Load(SUBSTANCE_PATH + "/" + m_group.ToString() + "/" + subType + "/" + m_subPrefab, typeof(GameObject)) as GameObject;
        }
        
        return null;
    }

    public bool IsSkinnedMesh { get { return m_skinnedMesh; } }

    /// <summary>
    /// Small icons live in a SMALL folder, with SMALL_ prefixed to the main prefab name.
    /// </summary>
    public GameObject GetSmallIconPrefab()
    {
        return Resources.Load(ICON_PATH+ "/" + m_group.ToString() + "/SMALL/SMALL_" + m_mainPrefab, typeof(GameObject)) as GameObject;
    }

    /// <summary>
    /// Subclasses must answer these two. By default, the three virtual checks below treat an item
    /// as not unequippable, as upgradeable when an upgrade id was loaded, and as having durability
    /// when the loaded maximum is above zero.
    /// </summary>
    public abstract bool IsEquipType();
    public abstract bool IsUniqueType();

    public virtual bool IsUnequipType() { return false; }
    public virtual bool IsUpgradeType() { return !string.IsNullOrEmpty(m_upgradeRefId); }
    public virtual bool IsDurabilityType() { return 0 < m_maxDurability; }

    /// <summary>
    /// The base class refuses use: UseDelegate returns false and the availability check reports
    /// ERROR_INVALID_TYPE. A subclass must override both to make an item usable.
    /// </summary>
    public virtual bool UseDelegate(Creature target) { return false; }
    public virtual int IsAvailableDelegate(Creature target) { return ERROR_INVALID_TYPE; }

    /// <summary>
    /// Each known code maps to a SYSTEM_ERROR_ITEM_ key. Success and any unlisted code both give an
    /// empty string, so the two cannot be told apart by the text alone.
    /// </summary>
    public static string GetErrorMessage(int errorCode)
    {
        if (ERROR_NONE == errorCode)
        {
            return string.Empty;
        }

        if (ERROR_ALREADY_APPLIED == errorCode)
        {
            return "SYSTEM_ERROR_ITEM_ALREADY_APPLIED";
        }
        if (ERROR_OVERRAPPED_RANGE == errorCode)
        {
            return "SYSTEM_ERROR_ITEM_OVERRAPPED_RANGE";
        }
        if (ERROR_NOT_CONDITION == errorCode)
        {
            return "SYSTEM_ERROR_ITEM_NOT_CONDITION";
        }
        if (ERROR_ALREADY_USED == errorCode)
        {
            return "SYSTEM_ERROR_ITEM_ALREADY_USED";
        }
        if (ERROR_EMPTY == errorCode)
        {
            return "SYSTEM_ERROR_ITEM_EMPTY";
        }
        if (ERROR_INVALID_TYPE == errorCode)
        {
            return "SYSTEM_ERROR_ITEM_INVALID_TYPE";
        }

        return string.Empty;
    }
};
