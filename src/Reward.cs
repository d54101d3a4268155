/*
 * Holds reward data read from XML element attributes, keyed by id. Load is called once per
 * element, and the manager reuses one object per id, so several elements can fill one reward.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Reward
{
    public enum Type
    {
        COIN = 0,
        BUCK,
    };

    public Reward(string id)
    {
        m_id = id;
    }
    public int m_coin;
    public int m_buck;
    public string m_id = "UNKNOWN";

    public void Load(System.Xml.XmlAttributeCollection attrCollection)
    {
        // An element lacking type or value leaves the object unchanged.
        if ((attrCollection.GetNamedItem("type") == null) ||
            (attrCollection.GetNamedItem("value") == null))
            return;

        // Enum.Parse is case-sensitive here and throws for a name other than COIN or BUCK; a later
        // element of the same type overwrites the earlier amount.
        Reward.Type eType = (Reward.Type)Enum.Parse(typeof(Reward.Type), attrCollection["type"].Value);

        if (eType == Type.COIN)
        {
            m_coin = Convert.ToInt32(attrCollection["value"].Value);
        }
        else if (eType == Type.BUCK)
        {
            m_buck = Convert.ToInt32(attrCollection["value"].Value);
        }
    }
}

[Serializable]
public class RewardItems
{
    public string m_id = "UNKNOWN";

    public List<string> m_items = new List<string>();

    public RewardItems(string id)
    {
        m_id = id;
    }

    public void Load(System.Xml.XmlAttributeCollection attrCollection)
    {
        if (attrCollection.GetNamedItem("value") == null)
            return;

        // Each call appends one value, so repeated elements accumulate in file order.
        m_items.Add(attrCollection["value"].Value);
    }
}
