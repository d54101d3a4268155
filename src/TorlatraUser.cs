/*
 * Holds a player's archive, owned items and equipped slots as public arrays plus id- and
 * slot-keyed dictionaries. Initialzie copies the arrays into the dictionaries, and from then on
 * every inventory and equipment method works on the dictionaries only; the arrays are not
 * refreshed. Most edits end with a call to SaveToLocal, which is virtual and empty here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TorlatraUser : Torlatra.Result {

	public class Archive {
		public string gender;
		public int seq;
		public int level;
		public int exp;
		public int coin;
		public string option_01;
		public string option_02;
		public string option_03;
		public string option_04;
		public string option_05;
		public int buck;
		public DateTime payday;
	}

	public class Equipment {
		public int slot;
		public string itemid;
		public string itemref;
	}

	public class OwnedItem {
		public string id;
		public string reference;
		public int quantity;
		public int grade;
		public int unlimited;
	}

	public string pid;
	public string name;
	public Archive archive;
	public Equipment[] equipments;
	public OwnedItem[] inventory;
	/// <summary>
	/// Keyed by OwnedItem.id; this is the only store the inventory methods change.
	/// </summary>
	public Dictionary<string, OwnedItem> m_inventoryTable = new Dictionary<string, OwnedItem>();

	/// <summary>
	/// Keyed by slot number, so a slot holds at most one item; EquipItem replaces a slot's entry.
	/// </summary>
	public Dictionary<int, Equipment> m_equipmentsTable = new Dictionary<int, Equipment>();

	/// <summary>
	/// Writes a default item at the same index of both arrays and skips an array whose length the
	/// index reaches. Both arrays must already be allocated, as SetDefaultInfo does first.
	/// </summary>
	public void AddDefaultItem(int index, int slot, string itemId, string itemRefId) {

		if (index < inventory.Length) {
			OwnedItem item = new OwnedItem();
			item.id = itemId;
			item.reference = itemRefId;
			item.quantity = 1;
			item.grade = 1;

			inventory[index] = item;
		}

		if (index < equipments.Length) {
			Equipment equip = new Equipment();
			equip.slot = slot;
			equip.itemid = itemId;
			equip.itemref = itemRefId;

			equipments[index] = equip;			
		}
	}

	public virtual void SetDefaultInfo() {
		// Four entries for the four calls below, which put item ids "1" to "4" in slots 2, 3, 7
		// and 8. Initialzie must run afterwards to load them into the tables.
		equipments = new Equipment[4];
		inventory = new OwnedItem[4];

		AddDefaultItem(0, 2, "1", "AUP10001");
		AddDefaultItem(1, 3, "2", "ALO10001");
		AddDefaultItem(2, 7, "3", "WP000001");
		AddDefaultItem(3, 8, "4", "WP000005");
	}

	public virtual void Initialzie() {
		// INITIALZIE INVENTORY
		m_inventoryTable.Clear();
		if (inventory != null) {
			foreach (OwnedItem item in inventory) {
				// A repeated id, or a repeated slot below, keeps the last entry.
				m_inventoryTable[item.id] = item;
			}
		}

		// INITIALIZE EQUIPMENTS
		m_equipmentsTable.Clear();
		if (equipments != null) {
			foreach (Equipment equipment in equipments) {
				m_equipmentsTable[equipment.slot] = equipment;
			}
		}
        SaveToLocal();
	}

	//////////////////////////////////////////////////////
	// INVENTORY

	private OwnedItem FindItem(string itemId) {
		if (m_inventoryTable.ContainsKey(itemId)) {
			return m_inventoryTable[itemId];
		}

		return null;
	}

	/// <summary>
	/// Linear scan that returns null when nothing matches. If several items share a reference,
	/// which id comes back depends on dictionary enumeration order.
	/// </summary>
	public string GetItemIdWithRefId(string itemRefId) {
		foreach (KeyValuePair<string, OwnedItem> pair in m_inventoryTable) {
			if (pair.Value.reference.Equals(itemRefId)) {
				return pair.Value.id;
			}
		}
		return null;
	}

	/// <summary>
	/// Leaves an existing item unchanged, even if the quantity or grade differs; UpdateItem and
	/// AddItem change existing items.
	/// </summary>
	public void AddNewItem(string itemId, string itemRef, int quantity, int grade) {
		if (!m_inventoryTable.ContainsKey(itemId)) {

			OwnedItem item = new OwnedItem();
			item.id = itemId;
			item.reference = itemRef;
			item.quantity = quantity;
			item.grade = grade;
			item.unlimited = 0;

			m_inventoryTable[itemId] = item;
		}

		SaveToLocal();
	}

	/// <summary>
	/// Returns itemId whether or not the item was new.
	/// </summary>
	public string AddNewItem(string itemId, string itemRef) {
		if (!m_inventoryTable.ContainsKey(itemId)) {

			OwnedItem item = new OwnedItem();
			item.id = itemId;
			item.reference = itemRef;
			item.quantity = 1;
			item.grade = 1;
			item.unlimited = 0;

			m_inventoryTable[itemId] = item;
		}

		SaveToLocal();
		return itemId;
	}

	/// <summary>
	/// Sets quantity to the given value; with 3 owned, passing 2 leaves 2. Grade is overwritten,
	/// and itemRef is used only when the item is new.
	/// </summary>
	public void UpdateItem(string itemId, string itemRef, int quantity, int grade) {
		if (m_inventoryTable.ContainsKey(itemId)) {
			m_inventoryTable[itemId].quantity = quantity;
			m_inventoryTable[itemId].grade = grade;
		} else {
			AddNewItem(itemId, itemRef, quantity, grade);
		}

		SaveToLocal();
	}

	public void AddItem(string itemId, string itemRef, int quantity, int grade) {
		if (m_inventoryTable.ContainsKey(itemId)) {
			// Adds to quantity instead; with 3 owned, adding 2 leaves 5.
			m_inventoryTable[itemId].quantity += quantity;
			m_inventoryTable[itemId].grade = grade;
		} else {
			AddNewItem(itemId, itemRef, quantity, grade);
		}

		SaveToLocal();
	}

	public void UpdateItemUnlimited(string itemId, int unlimited) {
		if (m_inventoryTable.ContainsKey(itemId)) {
			m_inventoryTable[itemId].unlimited = unlimited;
		}
	}

	public void UpdateItemQuantity(string itemId, int quantity) {
		if (m_inventoryTable.ContainsKey(itemId)) {
			// Zero removes the entry from the inventory table, and equipped slots that name it are
			// left as they are. Negative values are stored as given.
			if (quantity == 0) {
				m_inventoryTable.Remove(itemId);
			} else {
				m_inventoryTable[itemId].quantity = quantity;
			}

			SaveToLocal();
		}
	}

	public void UpdateItemGrade(string itemId, int grade) {
		if (m_inventoryTable.ContainsKey(itemId)) {
			m_inventoryTable[itemId].grade = grade;

			SaveToLocal();
		}
	}

	//////////////////////////////////////////////////////
	// EQUIPMENTS
	public bool EquipItem(int slot, string itemId) {

		// An unknown item id leaves the slot untouched. The method returns true on every path.
		OwnedItem item = FindItem(itemId);
		if(item != null) {
			// Clears the slot, then stores a new Equipment whose reference comes from the owned
			// item, not from the caller.
			UnequipItem(slot);

			Equipment equipment = new Equipment();	
			equipment.slot = slot;
			equipment.itemid = itemId;
			equipment.itemref = item.reference;
			
			m_equipmentsTable[slot] = equipment;

			Debug.Log ("EQUIP ITEM - SLOT: " + slot + ", ID: " + itemId);
		}

		SaveToLocal();
		return true;
	}

	public void UnequipItem(int slot) {
		if (m_equipmentsTable.ContainsKey(slot)) {
			m_equipmentsTable.Remove(slot);
		}
	}

	/// <summary>
	/// Matches the item id in any slot.
	/// </summary>
	public bool IsEquippedItem(string itemId) {
		foreach (KeyValuePair<int, Equipment> pair in m_equipmentsTable) {
			if (pair.Value.itemid.Equals(itemId)) {
				return true;
			}
		}
		return false;
	}

	public string GetEquipItemId(int slot) {
		if (m_equipmentsTable.ContainsKey(slot)) {
			return m_equipmentsTable[slot].itemid;
		}

		return null;
	}

	public string GetEquipItemRefId(int slot) {
		if (m_equipmentsTable.ContainsKey(slot)) {
			return m_equipmentsTable[slot].itemref;
		}
		
		return null;
	}

	//////////////////////////////////////////////////////
	// SAVE AND LOAD FROM LOCAL FILE
	public virtual void SaveToLocal() {
	}

	public virtual bool LoadFromLocal() {
		return true;
	}
}
