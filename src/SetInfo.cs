/*
 * Defines an item set read from XML: an id, up to five member item ids, non-zero attribute bonuses
 * and a display name. CheckCollection reports whether a given list of item ids includes every
 * member.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public class SetInfo
{
    public string m_id;
    public string m_name;
    public List<string> m_items = new List<string>();
    public List<Attr> m_attributes = new List<Attr>();
      
    public SetInfo()
    {
    }

    private void LoadAttrValue(Attr.Type type, string strTemp)
    {
        if (string.IsNullOrEmpty(strTemp))
            return;

        float val = Convert.ToSingle(strTemp, System.Globalization.CultureInfo.InvariantCulture);
        if (val == 0f)
            return;

        m_attributes.Add(new Attr(type, val));
    }

    public bool Load(XmlAttributeCollection attrCollection)
    {
        m_id = attrCollection["id"].Value;

        // Member columns are item_01 to item_05, from the "{0:00}" format. Empty values are
        // skipped, so m_items may hold anywhere from zero to five ids.
        for( int i = 1; i <= 5; ++i)
        {
            string strKey = string.Format("item_{0:00}", i);
            if ( null != attrCollection.GetNamedItem( strKey ) )
            {
                string strValue = attrCollection[ strKey ].Value;
                if ( false == string.IsNullOrEmpty( strValue ) )
                {
                    m_items.Add( strValue );
                }
            }
        }
        
        for( int i = 0; i < 6; ++i )
        {
            Attr.Type type = (Attr.Type)i;
            string strType = type.ToString();
            
            if ( null != attrCollection.GetNamedItem( strType ) )
            {
                LoadAttrValue( type, attrCollection[ strType ].Value );
            }
        }

        // When only one of the two names is given, it is used whatever the language. With both
        // present, the Korean name wins only on a Korean system, and with neither, m_name is
        // empty. Unlike item names, set names keep their case.
        string strKoreanName = string.Empty;
        string strEnglishName = string.Empty;

        if ( null != attrCollection.GetNamedItem( "name_kr" ) )
        {
            strKoreanName = attrCollection[ "name_kr"].Value;
        }
        if ( null != attrCollection.GetNamedItem( "name" ) )
        {
            strEnglishName = attrCollection[ "name"].Value;
        }

        if ( strKoreanName.Length == 0 )
        {
            m_name = strEnglishName;
        }
        else if ( strEnglishName.Length == 0 )
        {
            m_name = strKoreanName;
        }
        else if ( Application.systemLanguage == SystemLanguage.Korean )
        {
            m_name = strKoreanName;
        }
        else
        {
            m_name = strEnglishName;
        }
        
        return true;
    }

    /// <summary>
    /// Membership uses the ordinal, case-sensitive string.Equals. Duplicates in either list make no
    /// difference, and a set with no members returns true for any list, even an empty one.
    /// </summary>
    public bool CheckCollection(List<string> itemList)
    {
        foreach (string id in m_items)
        {
            bool existed = false;
            foreach (string itemId in itemList)
            {
                if (id.Equals(itemId))
                {
                    existed = true;
                    break;
                }
            }

            if (false == existed)
            {
                return false;
            }
        }

        return true;
    }
};
