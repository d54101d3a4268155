/*
 * Builds a table of upgrade rules lazily, reading the Data/ITEM_UPGRADE_DICT text resource once,
 * the first time Instance is touched. Each UPGRADE element carries an id and a grade. Elements
 * that share an id merge into one UpgradeInfo, each filling the material slot for its grade and
 * raising the highest grade seen. A MaterialInfo holds the cost, probability and non-zero
 * attribute bonuses for one grade, and ApplyAttributes adds those bonuses onto a caller's
 * attribute list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public class ItemUpgradeInfoDict
{
    public class MaterialInfo
    {
        public int m_grade;
        public float m_increase;
        public float m_probability;
        public string m_mineral;
        public int m_mineralQuantity;
        public int m_coin;
        public int m_buck;
        public string m_targetItem;
        public List<Attr> m_attributes = new List<Attr>();

        public MaterialInfo(int grade)
        {
            m_grade = grade;
        }

        /// <summary>
        /// Each bonus is added into the first entry of the same type in the given list, or appended
        /// as a new Attr built from the bonus when no such entry exists. For example, a list
        /// holding type 0 at 10 with a bonus of type 0 at 2 ends with that entry at 12. The
        /// caller's list is changed in place.
        /// </summary>
        public void ApplyAttributes(List<Attr> attributes)
        {
            foreach (Attr reqAttr in m_attributes)
            {
                bool used = false;
                foreach (Attr resultAttr in attributes)
                {
                    if (reqAttr.m_type == resultAttr.m_type)
                    {
                        resultAttr.Value += reqAttr.Value;

                        used = true;
                        break;
                    }
                }

                if (false == used)
                {
                    attributes.Add(new Attr(reqAttr));
                }
            }
        }

        /// <summary>
        /// Follows the same rule as the item loader: empty text and zero values are skipped.
        /// </summary>
        public void LoadAttrValue(Attr.Type type, string strTemp)
        {
            if (string.IsNullOrEmpty(strTemp))
                return;

            float val = Convert.ToSingle(strTemp, System.Globalization.CultureInfo.InvariantCulture);
            if (val == 0f)
                return;

            m_attributes.Add(new Attr(type, val));
        }
    };

    public class UpgradeInfo
    {
        public int m_maxGrade;
        public string m_id = "UNKNOWN";
        /// <summary>
        /// Has one slot per grade from 1 to MAX_UPGRADE, stored at index grade minus one; slots for
        /// grades never loaded stay null.
        /// </summary>
        public MaterialInfo[] m_requiredMaterials = new MaterialInfo[ItemUpgradeInfoDict.MAX_UPGRADE];

        public UpgradeInfo()
        {
        }

        public void Load(XmlAttributeCollection attrCollection)
        {
            // The grade must be from 1 to MAX_UPGRADE: grade 0 gives index -1 and grade 6 gives
            // index 5, and both throw when stored below.
            int grade = Convert.ToInt32(attrCollection["grade"].Value);

            MaterialInfo materialData = new MaterialInfo(grade);

            for( int i = 0; i < 6; ++i )
            {
                Attr.Type type = (Attr.Type)i;
                string strType = type.ToString();

                if ( null != attrCollection.GetNamedItem( strType ) )
                {
                    materialData.LoadAttrValue( type, attrCollection[ strType ].Value );
                }
            }

            // probability, mineral and mineral_quantity are required and throw when missing;
            // target, coin and buck are optional and stay null or zero.
            materialData.m_probability = Convert.ToSingle(attrCollection["probability"].Value, System.Globalization.CultureInfo.InvariantCulture);
            if (null != attrCollection.GetNamedItem("target"))
            {
                materialData.m_targetItem = attrCollection["target"].Value;
            }
            
            materialData.m_mineral = attrCollection["mineral"].Value;
            materialData.m_mineralQuantity = Convert.ToInt32(attrCollection["mineral_quantity"].Value);

            if (null != attrCollection.GetNamedItem("coin"))
            {
                materialData.m_coin = Convert.ToInt32(attrCollection["coin"].Value);
            }
            if (null != attrCollection.GetNamedItem("buck"))
            {
                materialData.m_buck = Convert.ToInt32(attrCollection["buck"].Value);
            }
            
            // A second element with the same id and grade replaces the earlier slot.
            m_requiredMaterials[grade - 1] = materialData;

            if (grade > m_maxGrade)
            {
                m_maxGrade = grade;
            }
        }
        
        /// <summary>
        /// Returns null for any grade outside 1 to m_maxGrade. A grade inside that range can still
        /// return null when its element was never loaded; for example, loading grades 1 and 3
        /// leaves grade 2 null.
        /// </summary>
        public MaterialInfo GetMaterialInfo(int grade)
        {   
            if (0 >= grade || m_maxGrade < grade)
            {
                return null;
            }
                    
            return m_requiredMaterials[grade - 1];
        }
    };

    public const int MAX_UPGRADE = 5;

    private const string DATA_FILE_NAME = "ITEM_UPGRADE_DICT";
    
    // singleton
    private static ItemUpgradeInfoDict s_instance = null;

    private Dictionary<string, UpgradeInfo> m_table = new Dictionary<string, UpgradeInfo>();

    public ItemUpgradeInfoDict()
    {
    }

    /// <summary>
    /// Reading Instance forces the load, so calling this early moves the XML parsing to a chosen
    /// moment.
    /// </summary>
    public static void Instantiate()
    {
        ItemUpgradeInfoDict instance = Instance;
    }

    public static ItemUpgradeInfoDict Instance
    {
        get
        {
            if (null == s_instance)
            {
                s_instance = new ItemUpgradeInfoDict();
                s_instance.Load();
            }
            return s_instance;
        }
    }

    private void Load()
    {
        Debug.Log(@"----- LOAD ITEM UPGRADE DICT -----");

        // When the resource is missing, the table stays empty without a warning and every Find
        // returns null; malformed XML throws from LoadXml.
        TextAsset asset = Resources.Load("Data/" + DATA_FILE_NAME, typeof(TextAsset)) as TextAsset;
        if (null != asset)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(asset.ToString());
            XmlNodeList nodeList = doc.GetElementsByTagName("UPGRADE");
            foreach (XmlNode node in nodeList)
            {
                // Elements with the same id share one entry, so the grades for one id can be split
                // across several elements in any order.
                string id = node.Attributes["id"].Value;
                UpgradeInfo upgradeInfo = null;
                if (false == m_table.TryGetValue(id, out upgradeInfo))
                {
                    upgradeInfo = new UpgradeInfo();
                    m_table.Add(id, upgradeInfo);
                }
                upgradeInfo.Load(node.Attributes);
            }

            Debug.Log(@"----- LOADED ITEM UPGRADE DICT -----");
        }
    }

    /// <summary>
    /// A null id returns null before the lookup, which keeps TryGetValue from throwing on a null
    /// key.
    /// </summary>
    public UpgradeInfo Find(string id)
    {
        if (null == id)
        {
            return null;
        }
        
        UpgradeInfo info = null;
        m_table.TryGetValue(id, out info);
        return info;
    }
};
