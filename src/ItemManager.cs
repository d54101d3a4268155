/*
 * Holds the game-wide tables of item definitions and item sets, built once from the bundled text
 * assets Data/item and Data/item_set on first access to Instance. Each ITEM element's group
 * attribute selects which ItemInfo subclass parses it, and successful results are keyed by their
 * id; SET elements go into SetInfo the same way. Other code reads the tables through GetItemInfo,
 * GetSetInfo and FindItemsOfType, and CreateItem wraps a definition in a new Item. The constructor
 * brings up ItemUpgradeInfoDict before any item data is read.
 */
using UnityEngine;

using System;
using System.Xml;
using System.Collections.Generic;


public class ItemManager
{
	private static string DATA_FILE_NAME = "item";
	private static string SET_DATA_FILE_NAME = "item_set";
	
	private static ItemManager s_instance     	= null; // singleton
	
	private Dictionary<string, ItemInfo> m_table = new Dictionary<string, ItemInfo>(); // item info table
	private Dictionary<string, SetInfo> m_setTable = new Dictionary<string, SetInfo>(); // item set info table
	
	public ItemManager()
	{
		ItemUpgradeInfoDict.Instantiate();
	}
	
	/// <summary>
	/// Reads Instance only to force the one-time load ahead of first real use.
	/// </summary>
	public static void Instantiate() { ItemManager temp = ItemManager.Instance; }
	
	//////////////////////////////////////////////////////////////////////////
	public static ItemManager Instance
	{
		get
		{
			// The instance is assigned before Load runs, so code reached during loading that reads
			// Instance gets this partly filled object instead of creating another.
			if (null == s_instance)
			{
				s_instance = new ItemManager(); // static variables are intialized at the constructor time.
				
	     		s_instance.Load();
			}
	
			return s_instance;
		}
	}
	
	//////////////////////////////////////////////////////////////////////////
	private	ItemInfo	LoadArmorItem(XmlAttributeCollection attrCollection)
	{
		// The Load helpers share one shape: construct the subclass, let it parse the attributes,
		// and return it, or null when parsing fails.
		ArmorInfo info = new ArmorInfo();
		if (true == info.Load(attrCollection))
		{
			return info;
		}
			
		info = null;
		
		return null;
	}
	private	ItemInfo	LoadWeaponItem(XmlAttributeCollection attrCollection)
	{
		WeaponInfo info = new WeaponInfo();
		if (true == info.Load(attrCollection))
		{
			return info;
		}
			
		info = null;

		return null;
	}
	private ItemInfo 	LoadAttachItem(XmlAttributeCollection attrCollection)
	{
		AttachInfo info = new AttachInfo();
		if (true == info.Load(attrCollection))
		{
			return info;
		}
			
		info = null;
			
		return null;
	}
	private ItemInfo 	LoadBulletsItem(XmlAttributeCollection attrCollection)
	{
		BulletsInfo info = new BulletsInfo();
		if (true == info.Load(attrCollection))
		{
			return info;
		}
		
		return null;
	}
	private ItemInfo 	LoadTacticsItem(XmlAttributeCollection attrCollection)
	{
		TacticsInfo info = new TacticsInfo();
		if (true == info.Load(attrCollection))
		{
			return info;
		}
		
		return null;
	}
	private ItemInfo 	LoadMineralItem(XmlAttributeCollection attrCollection)
	{
		MineralInfo info = new MineralInfo();
		if (true == info.Load(attrCollection))
		{
			return info;
		}
		
		return null;
	}
	private ItemInfo 	LoadCashItem(XmlAttributeCollection attrCollection)
	{
		CashInfo info = new CashInfo();
		if (true == info.Load(attrCollection))
		{
			return info;
		}
		
		return null;
	}
	
	private ItemInfo 	LoadPermanentItem(XmlAttributeCollection attrCollection)
	{
		PermanentInfo info = new PermanentInfo();
		if (true == info.Load(attrCollection))
		{
			return info;
		}
		
		return null;
	}
	
	//////////////////////////////////////////////////////////////////////////
	private	void		Load()
	{
		Debug.Log("----- LOAD ITEM DICT -----");
		
		// load xml files.
		TextAsset text = (TextAsset)Resources.Load("Data/" + DATA_FILE_NAME, typeof(TextAsset));
		// A missing asset leaves the table empty rather than failing.
		if (null != text)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(text.ToString());
			
			// get node list.
			XmlNodeList list = document.GetElementsByTagName("ITEM");
			
			// process each item
			foreach (XmlNode node in list)
			{
				// each node is item.
				XmlAttributeCollection attrCollection = node.Attributes;
				
				string groupString = attrCollection["group"].Value;
				
				ItemInfo.Group group = ItemInfo.Group.UNKNOWN;
				
				try
				{
					// Parsing is case-sensitive; a group name matching no enum value throws
					// ArgumentException and that ITEM is skipped.
					group = (ItemInfo.Group)Enum.Parse(typeof(ItemInfo.Group), groupString, false);
				}
				catch (ArgumentException)
				{
					// invalid enum attribute value.
					continue;
				}
				
				ItemInfo itemInfo = null;
				
				// Groups without a case here, such as UNKNOWN, leave itemInfo null and the entry
				// is ignored.
				switch (group)
				{
				case ItemInfo.Group.ARMOR: itemInfo = LoadArmorItem(attrCollection); break;
				case ItemInfo.Group.WEAPON: itemInfo = LoadWeaponItem(attrCollection); break;
				case ItemInfo.Group.ATTACH: itemInfo = LoadAttachItem(attrCollection); break;
				case ItemInfo.Group.BULLETS: itemInfo = LoadBulletsItem(attrCollection); break;
				case ItemInfo.Group.TACTICS: itemInfo = LoadTacticsItem(attrCollection); break;
				case ItemInfo.Group.MINERAL: itemInfo = LoadMineralItem(attrCollection); break;
				case ItemInfo.Group.CASH: itemInfo = LoadCashItem(attrCollection); break;
				case ItemInfo.Group.PERMANENT: itemInfo = LoadPermanentItem(attrCollection); break;						
				}
				
				if (null != itemInfo)
				{
					// A repeated id is logged, and the later entry is skipped so the first one
					// stays in the table.
					if (true == m_table.ContainsKey(itemInfo.m_id))
					{
						Debug.LogError("ALREADY EXIST IN TABLE - ID: " + itemInfo.m_id);
						continue;
					}
					
					 m_table.Add(itemInfo.m_id, itemInfo);
				}
										
			} // end of foreach (XmlNode node in list)
		}
		
		Debug.Log("----- LOAD SET DICT -----");
		
		// load xml files.
		TextAsset text1 = (TextAsset)Resources.Load("Data/" + SET_DATA_FILE_NAME, typeof(TextAsset));
		if (null != text1)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(text1.ToString());
			
			// get node list.
			XmlNodeList list = document.GetElementsByTagName("SET");
			
			// process each item
			foreach (XmlNode node in list)
			{
				SetInfo setInfo = new SetInfo();
				// Sets follow the same rule: only those whose Load succeeds are stored, and a
				// repeated id is logged and the later entry is skipped.
				if (true == setInfo.Load(node.Attributes))
				{
					if (true == m_setTable.ContainsKey(setInfo.m_id))
					{
						Debug.LogError("ALREADY EXIST IN TABLE - ID: " + setInfo.m_id);
						continue;
					}
					
					 m_setTable.Add(setInfo.m_id, setInfo);
				}
			}
		}
	}
	
	//////////////////////////////////////////////////////////////////////////
	public ItemInfo GetItemInfo(string itemId)
	{
		// Null or empty ids return null before reaching the table.
		if (string.IsNullOrEmpty(itemId))
		{
			return null;
		}
		
		ItemInfo info = null;
			
		if (true == m_table.TryGetValue(itemId, out info))
		{
			return info;
		}
		
		return null;
	}
	
	//////////////////////////////////////////////////////////////////////////
	public Item CreateItem(string itemId, int grade, int quantity, int unlimited, string itemRefId)
	{		
		// itemId becomes the new instance's own id while itemRefId selects the shared definition;
		// an unknown reference returns null and no Item is built.
		ItemInfo info = GetItemInfo(itemRefId); // get item information
		if (null == info)
		{
			return null;
		}
		
		return new Item(itemId, grade, quantity, unlimited, info); // return item
	}
	
	/// <summary>
	/// Scans every definition; result order follows dictionary enumeration and is not sorted.
	/// </summary>
	public List<ItemInfo> FindItemsOfType(ItemInfo.Group itemGroup)
	{
		List<ItemInfo> result = new List<ItemInfo>();
		
		foreach (KeyValuePair<string, ItemInfo> pair in m_table)
		{
			ItemInfo info = pair.Value;
			
			if (info.m_group == itemGroup)
			{
				result.Add(info);
			}
		}
		
		return result;
	}
	
	public SetInfo GetSetInfo(string setId)
	{
		// Same null and empty handling as GetItemInfo.
		if (string.IsNullOrEmpty(setId))
		{
			return null;
		}
		
		SetInfo info = null;
		
		if (true == m_setTable.TryGetValue(setId, out info))
		{
			return info;
		}
		
		return null;
	}
}
