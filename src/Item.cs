/*
 * Represents one owned item: it pairs a shared ItemInfo definition, found by reference id through
 * ItemManager, with per-instance quantity, durability, upgrade grade and its own attribute list.
 * An Item is built either by the constructor, which copies the definition's attributes and maximum
 * durability, or empty and then filled by Load from a saved ITEM element. Save writes that same
 * element layout back, so Load and Save must change together. Upgrade bonuses are never stored in
 * the attribute list; GetModifiedAttributes applies them on demand from ItemUpgradeInfoDict for
 * the current grade.
 */
using System;
using System.Xml;
using UnityEngine;
using System.Collections.Generic;

public class Item
{
	public const int MAX_UPGRADE_PHASE = 5; 
	
	public ItemInfo m_info;
	public int m_upgrade;
	public int m_unlimited;				// unlimited use yes or no.
	public float m_upgradeNecessaryTime;// end time
	
	public List<MineralInfo> m_upgradeMineralList = null;
	
	// item configration
	private string m_id = string.Empty;
	private int m_quantity;			// item quantity
	private int m_durability;		// durability
	private List<Attr> m_attributes = new List<Attr>();
	
	// upgrading
	private bool m_upgrading;
	
	private DateTime m_upgradeTime;
	public string id
	{
		get { return m_id; }
	}
	public bool IsUpgrading
	{
		get { return m_upgrading; }
	}
	public DateTime UpgradeTime
	{
		get { return m_upgradeTime; }
	}
	public int Durability
	{
		get { return m_durability; }
	}
	public int Quantity
	{
		get { return m_quantity; }
	}
	public bool IsUpgradable
	{
		get
		{
			// True only when the definition names an upgrade table, that table exists, and the
			// current grade is below its maximum; with m_maxGrade 5, grade 4 gives true and grade
			// 5 gives false.
			if (false == string.IsNullOrEmpty(m_info.m_upgradeRefId))
			{
				ItemUpgradeInfoDict.UpgradeInfo info = ItemUpgradeInfoDict.Instance.Find(m_info.m_upgradeRefId);
				return ((null != info) && (m_upgrade < info.m_maxGrade));
			}
			
			return false;
		}
	}
	public Item() { }
	public Item(string itemId, int grade, int quantity, int unlimited, ItemInfo info)
	{
		Init(itemId, grade, quantity, unlimited, info);
	}
	protected virtual void Init(string itemId, int grade, int quantity, int unlimited, ItemInfo info)
	{
		m_id			= itemId;
		m_quantity		= quantity;
		m_info			= info;							// item information
		// Durability always starts at the definition's maximum here; only Load restores a lower
		// saved value.
		m_durability	= m_info.m_maxDurability;		// durability
		m_upgrade		= grade;	
		m_unlimited		= unlimited;
		
		// The definition's Attr objects are added by reference, so this list and info.m_attributes
		// hold the same entries.
		foreach (Attr attr in info.m_attributes)
		{
			m_attributes.Add(attr);
		}
	}
	public List<Attr> GetDefaultAttributes()
	{
		// Returns the item's own list, not a copy, so changes made by the caller alter the item.
		return m_attributes;
	}
	public List<Attr> GetModifiedAttributes()
	{
		List<Attr> list = new List<Attr>();
		
		// Each entry is rebuilt as a new Attr, so ApplyAttributes below works on the returned list
		// rather than on m_attributes.
		foreach (Attr attr in m_attributes)
		{
			list.Add(new Attr(attr));
		}
		
		// Grade 0 means no bonus; for grade 1 and up the material entry for exactly that grade
		// adds its attributes, and a missing table or entry returns the plain copy.
		if (0 < m_upgrade)
		{
			// additional attributes (super item)
			ItemUpgradeInfoDict.UpgradeInfo upgradeInfo = ItemUpgradeInfoDict.Instance.Find(m_info.m_upgradeRefId);
			if (null != upgradeInfo)
			{
				ItemUpgradeInfoDict.MaterialInfo materialInfo = upgradeInfo.GetMaterialInfo(m_upgrade);
				if (null != materialInfo)
				{
					materialInfo.ApplyAttributes(list);
				}
			}
			
		} // end of if (0 < m_upgrade)
		
		return list;
	}
	public void SetQuantity(int count)
	{
		m_quantity = count;
	}
	public void AddQuantity(int count)
	{
		m_quantity += count;
	}
	
	/// <summary>
	/// Subtracts with no lower bound and returns what remains, which goes negative when count
	/// exceeds m_quantity.
	/// </summary>
	public int Consume(int count)
	{
		m_quantity -= count;
		return m_quantity;
	}
	public int Use(Creature target)
	{
		// One unit is spent only when the definition's use delegate reports success; at zero or
		// less the delegate is not called.
		if (0 < m_quantity)
		{
			if (true == m_info.UseDelegate(target))
			{
				m_quantity --;
			}
		}
		
		return m_quantity;
	}
	public bool Activate(Creature target)
	{
		// Runs the use delegate without changing quantity.
		return m_info.UseDelegate(target);
	}
	public int IsAvailable(Creature target)
	{
		if (0 < m_quantity)
		{
			return m_info.IsAvailableDelegate(target);
		}
		
		// Returned without asking the definition when nothing is left.
		return -98;
	}
	public bool Upgrade(ItemUpgradeInfoDict.MaterialInfo materialInfo)
	{
		// Only the grade changes; the material's attributes are applied later by
		// GetModifiedAttributes.
		m_upgrade = materialInfo.m_grade;
		
		return true;
	}
	
	public bool Load(XmlElement element)
	{
		// The reference id must resolve first; if it does not, the method returns false before any
		// other field is set.
		m_info = ItemManager.Instance.GetItemInfo(element.GetAttribute("ref")); // get item info
		if (null == m_info)
		{
			return false;
		}
		
		m_id 			= element.GetAttribute("id"); 		// id
		m_quantity 		= System.Convert.ToInt32(element.GetAttribute("quantity")); // quantity
		
		// A missing upgrade attribute means grade 0.
		if (false == element.HasAttribute("upgrade"))
		{
			m_upgrade = 0;
		}
		else
		{
			m_upgrade = System.Convert.ToInt32(element.GetAttribute("upgrade"));
		}
		
		m_durability	= System.Convert.ToInt32(element.GetAttribute("durability"));
		
		// attributes
		XmlElement attrListElement = element.SelectSingleNode("ATTR_LIST") as XmlElement;
		if (null != attrListElement)
		{
			XmlNodeList list = attrListElement.SelectNodes("ATTR");
			// Loaded attributes are appended to whatever the list already holds, and entries whose
			// Attr.Load fails are dropped.
			foreach (XmlNode node in list)
			{
				Attr attr = new Attr();
				
				if (true == attr.Load((XmlElement)node))
				{
					m_attributes.Add(attr);
				}
			}
		}
		
		// upgrade
		XmlElement upgradeElement = element.SelectSingleNode("UPGRADE") as XmlElement;
		// The presence of an UPGRADE element alone marks the item as upgrading.
		if (null != upgradeElement)
		{
			m_upgrading = true;
			
			// Parsed with the current culture, matching the DateTime.ToString used in Save.
			m_upgradeTime = System.DateTime.Parse(upgradeElement.Attributes["time"].Value);
			
			XmlNodeList materialNodeList = upgradeElement.SelectNodes("MINERAL");
			if (0 < materialNodeList.Count)
			{
				m_upgradeMineralList = new List<MineralInfo>();
				
				foreach (XmlNode node in materialNodeList)
				{
					MineralInfo mineralInfo = ItemManager.Instance.GetItemInfo(node.Attributes["id"].Value) as MineralInfo;
					
					m_upgradeMineralList.Add(mineralInfo);
				}
			}
		}
		
		return true;
	}
	
	public void Save(XmlDocument document, XmlNode parent)
	{
		// item
		XmlElement itemElement = document.CreateElement("ITEM");
		itemElement.SetAttribute("id", m_id);
		itemElement.SetAttribute("ref", m_info.m_id);
		itemElement.SetAttribute("quantity", m_quantity.ToString());
		itemElement.SetAttribute("upgrade", m_upgrade.ToString());
		itemElement.SetAttribute("durability", m_durability.ToString());
		
		// attributes
		XmlElement attrListElement = document.CreateElement("ATTR_LIST");
		foreach (Attr attr in m_attributes)
		{
			// Attributes whose value is 0 are not written, so they are absent after the next Load.
			if (0 != attr.Value)
			{
				attr.Save(document, attrListElement);
			}
		}
		
		itemElement.AppendChild(attrListElement);
		
		// UPGRADE is written only while upgrading, which is what Load uses to restore m_upgrading.
		if (m_upgrading)
		{
			// upgrade
			XmlElement upgradeElement = document.CreateElement("UPGRADE");
			
			upgradeElement.SetAttribute("time", m_upgradeTime.ToString());
			
			if (null != m_upgradeMineralList)
			{
				foreach (MineralInfo info in m_upgradeMineralList)
				{
					XmlElement mineralElement = document.CreateElement("MINERAL");
					mineralElement.SetAttribute("id", info.m_id);
					
					upgradeElement.AppendChild(mineralElement);
				}
			}
			
			itemElement.AppendChild(upgradeElement);
		}
		
		parent.AppendChild(itemElement);
	}
}
