/*
 * Extends the base profile with achievements and stage records, and turns pending changes into
 * form fields for the server. Initialzie copies the public arrays (achievements and records, plus
 * the base inventory and equipments) into id-keyed tables, and after that all reads and edits use
 * the tables. Each edit also puts the entry into an "updated" table. The SetDataFieldsWith*
 * methods write those entries as parallel array fields and then empty the table, so each change
 * goes out once. The XML helpers write and read the ARCHIVE, EQUIPMENTS and INVENTORY elements of
 * a local document.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System;

public class TorlatraLocalUser : TorlatraUser {
	protected const string XML_ROOT = "TORLATRA_LOCALINFO";
	/// <summary>
	/// File name that ExistsLocalFile joins to Application.persistentDataPath.
	/// </summary>
	protected const string FILE_PATH = "TORLATRA_LOCALINFO.DAT";

	/// <summary>
	/// Progress toward a goal. Every setter keeps cur_point at or below max_point, and reward stays
	/// 0 until SetAchievementReward sets it to 1.
	/// </summary>
	public class Achievement {
		public string id;
		public int cur_point;
		public int max_point;
		public int reward;
	}

	/// <summary>
	/// Lookup by id, built by InitAchievements from the achievements array. Entries added later
	/// live only here, while edits to existing entries also show in the array, since both hold the
	/// same objects.
	/// </summary>
	protected Dictionary<string, Achievement> m_achievementsTable = new Dictionary<string, Achievement>();
	public Achievement[] achievements;
	/// <summary>
	/// Entries changed since the last form was built. Because it is keyed by id, several edits to
	/// one achievement send it once, with its latest values.
	/// </summary>
	protected Dictionary<string, Achievement> m_achievementsUpdated = new Dictionary<string, Achievement>();

	public class Record {
		public string id;
		public DateTime date;
		public int grade;
	}
	/// <summary>
	/// Same pattern as the achievement tables: InitRecords builds m_recordTable from records, and
	/// m_recordUpdated holds records changed since the last SetDataFieldsWithRecords.
	/// </summary>
	protected Dictionary<string, Record> m_recordTable = new Dictionary<string, Record>();
	public Record[] records;
	protected Dictionary<string, Record> m_recordUpdated = new Dictionary<string, Record>();

	//=============================================================

	public static new bool ExistsLocalFile() {
		// File.Exists already returns false for a missing file, so the catch only matters if that
		// exception is thrown anyway.
		try {
			return File.Exists(Application.persistentDataPath + "/" + FILE_PATH);
		} catch (FileNotFoundException e) {
			Debug.Log(e);
		}
		return false;
	}

	/// <summary>
	/// The base tables are built first, then achievements and records. Call it after the public
	/// arrays are filled, since every lookup reads the tables.
	/// </summary>
	public override void Initialzie() {
		base.Initialzie();

		InitAchievements();
		InitRecords();
	}

	public void SetDataFieldsWithEquipments(ref WWWForm form) {
		// Always sends exactly MAX_EQUIPMENT_SLOTS values for slots 1 to 12 in order, so position
		// n in equipments[] is slot n, and an empty slot sends an empty string. E.g. if only slot
		// 2 holds item "1", the fields are "", "1", then ten "". Slots outside 1 to 12 are never
		// sent.
		for (int i = 1; i <= TorlatraConfig.MAX_EQUIPMENT_SLOTS; ++i) {
			string itemId = string.Empty;
			if (m_equipmentsTable.ContainsKey(i)) {
				itemId = m_equipmentsTable[i].itemid;
			}

			form.AddField ("equipments[]", itemId);
		}
	}

	public void SetDataFieldsWithOptions(ref WWWForm form) {
		// Always five options[] fields, in the order option_01 to option_05, with null sent as an
		// empty string, so each position matches its option number.
		form.AddField("options[]", archive.option_01 != null ? archive.option_01 : string.Empty);
		form.AddField("options[]", archive.option_02 != null ? archive.option_02 : string.Empty);
		form.AddField("options[]", archive.option_03 != null ? archive.option_03 : string.Empty);
		form.AddField("options[]", archive.option_04 != null ? archive.option_04 : string.Empty);
		form.AddField("options[]", archive.option_05 != null ? archive.option_05 : string.Empty);
	}

	//=======================================================
	// ACHIEVEMENTS

	private void InitAchievements() {
		m_achievementsTable.Clear();
		if (achievements != null) {
			foreach (Achievement achievement in achievements) {
				// Clamps incoming data: cur 12 with max 10 becomes 10. A repeated id overwrites
				// the earlier entry.
				achievement.cur_point = Mathf.Min(achievement.cur_point, achievement.max_point);
				m_achievementsTable[achievement.id] = achievement;
			}
		}
	}

	/// <summary>
	/// Returns null for an unknown id. All the point and reward setters call it and return false in
	/// that case.
	/// </summary>
	public Achievement GetAchivement(string id) {
		if (m_achievementsTable.ContainsKey(id)) {
			return m_achievementsTable[id];
		}

		return null;
	}

	/// <summary>
	/// Creates the achievement with reward 0 and marks it updated. If the id already exists, it
	/// logs an error, returns null and leaves the existing entry untouched. E.g. curPoint 7 with
	/// maxPoint 5 stores 5.
	/// </summary>
	public Achievement AddAchievement(string id, int curPoint, int maxPoint) {
		if (m_achievementsTable.ContainsKey(id)) {
			Debug.LogError ("ALREADY EXIST ACHIEVEMENT ID - ID: " + id);
			return null;
		}

		Achievement achievement = new Achievement();

		achievement.id = id;
		achievement.cur_point = Mathf.Min(curPoint, maxPoint);
		achievement.max_point = maxPoint;
		achievement.reward = 0;

		m_achievementsTable[id] = achievement;
		if(!m_achievementsUpdated.ContainsKey(id)) {
			m_achievementsUpdated.Add (id, achievement);
		}

		return achievement;
	}

	public bool SetAchievementReward(string id) {
		Achievement achievement = GetAchivement(id);
		if (achievement == null) {
			return false;
		}

		achievement.reward = 1;

		return true;
	}

	public bool SetAchievementPoint(string id, int point) {
		Achievement achievement = GetAchivement(id);
		if (achievement == null) {
			return false;
		}
		achievement.cur_point = Mathf.Min(point, achievement.max_point);
		// Points are set, not added, and the entry is queued for the next form even if the value
		// didn't change.
		if(!m_achievementsUpdated.ContainsKey(id)) {
			m_achievementsUpdated.Add (id, achievement);
		}
		return true;
	}

	public bool AddAchievementPoint(string id, int point) {
		Achievement achievement = GetAchivement(id);
		if (achievement == null) {
			return false;
		}
        // Adds, then clamps: cur 8, max 10, +5 gives 10. A negative point lowers the value with no
        // floor.
        achievement.cur_point = Mathf.Min(achievement.cur_point + point, achievement.max_point);
		if(!m_achievementsUpdated.ContainsKey(id)) {
			m_achievementsUpdated.Add (id, achievement);
		}
        return true;
	}

	public bool IsCompletedAchievement(string id) {
		Achievement achievement = GetAchivement(id);
		if (achievement == null) {
			return false;
		}

		return (achievement.cur_point >= achievement.max_point);
	}

	public bool HasAvailableAchievementReward() {
		foreach (KeyValuePair<string, Achievement> pair in m_achievementsTable) {
			Achievement achievement = pair.Value;
			// A reward is available when the goal is reached but reward is still 0.
			if (achievement.reward == 0 && achievement.cur_point >= achievement.max_point) {
				return true;
			}
		}
		return false;
	}

	public bool IsAchievementsUpdated() {
		return (0 < m_achievementsUpdated.Count);
	}

	/// <summary>
	/// Adds four parallel fields per updated achievement, so the nth achievement_id[] pairs with
	/// the nth value of each other array. It adds nothing when no achievement changed.
	/// </summary>
	public void SetDataFieldsWithAchievements(ref WWWForm form) {
		if (m_achievementsUpdated.Count == 0) {
			return;
		}

		foreach (KeyValuePair<string, Achievement> pair in m_achievementsUpdated) {
			Achievement achievement = pair.Value;
			form.AddField("achievement_id[]", achievement.id);
			form.AddField("achievement_max_point[]", achievement.max_point);
			form.AddField("achievement_cur_point[]", achievement.cur_point);
			form.AddField("achievement_reward[]", achievement.reward);
		}

		// Because the set is emptied here, a second call before any new edit adds no fields, so
		// build the form once per send.
		m_achievementsUpdated.Clear();
	}

	//=======================================================
	// RECORDS

	private void InitRecords() {
		m_recordTable.Clear();
		if (records != null) {
			foreach (Record record in records) {
				// A later record with the same id replaces an earlier one.
				m_recordTable[record.id] = record;
			}	
		}
	}

	public Record GetRecord(string id) {
		// Null or empty ids return null before the dictionary lookup, which throws on a null key.
		// GetLastAvailableRecord relies on this when no campaign record exists.
		if (string.IsNullOrEmpty(id)) {
			return null;
		}

		if (m_recordTable.ContainsKey(id)) {
			return m_recordTable[id];
		}

		return null;
	}

	/// <summary>
	/// Returns the record whose id sorts last under string.Compare, among ids that SceneInfoManager
	/// marks as CAMPAIGN. Ids with no scene info are skipped.
	/// </summary>
	public Record GetLastAvailableRecord() {
		string lastId = null;
		foreach (KeyValuePair<string, Record> pair in m_recordTable) {
			SceneInfo info = SceneInfoManager.Instance.GetSceneInfo(pair.Value.id);
			if (info == null || info.m_type != SceneInfo.Type.CAMPAIGN) {
				continue;
			}

			// This is text order, not numeric: campaign ids "S02", "S10" and "S03" give "S10", but
			// "S9" would beat "S10".
			if (string.IsNullOrEmpty(lastId) || 0 < string.Compare(pair.Value.id, lastId)) {
				lastId = pair.Value.id;
			}
		}

		return GetRecord(lastId);
	}

	/// <summary>
	/// Creates the record on first use and otherwise overwrites its date and grade in place. Either
	/// way it is queued for the next SetDataFieldsWithRecords.
	/// </summary>
	public void SetRecord(string id, DateTime dateTime, int grade) {
		Record record = null;
		if (m_recordTable.ContainsKey(id)) {
			record = m_recordTable[id];
		} else {
			record = new Record();
			record.id = id;
			m_recordTable.Add(id, record);
		}

		record.date = dateTime;
		record.grade = grade;
		if(!m_recordUpdated.ContainsKey(id)) {
			m_recordUpdated.Add(id, record);
		}
	}

	public bool IsRecordUpdated() {
		return (0 < m_recordUpdated.Count);
	}

	public void SetDataFieldsWithRecords(ref WWWForm form) {
		if (m_recordUpdated.Count == 0) {
			return;
		}

		foreach (KeyValuePair<string, Record> pair in m_recordUpdated) {
			Record record = pair.Value;
			form.AddField("record_id[]", record.id);
			// The date goes out as text in a fixed year/month/day hour:minute:second pattern on a
			// 24-hour clock.
			form.AddField("record_date[]", record.date.ToString("yyyy/MM/dd HH:mm:ss"));
			form.AddField("record_grade[]", record.grade);
		}

		m_recordUpdated.Clear();
	}

	//=======================================================
	// LOCAL FILE

	private void SaveArchive(XmlDocument document, XmlElement rootElement) {
		// Writes the archive as attributes of one ARCHIVE element. seq and payday are not written.
		XmlElement archiveElement = document.CreateElement("ARCHIVE");
		archiveElement.SetAttribute("gender", archive.gender);
		archiveElement.SetAttribute("level", archive.level.ToString());
		archiveElement.SetAttribute("exp", archive.exp.ToString());
		archiveElement.SetAttribute("coin", archive.coin.ToString());
		archiveElement.SetAttribute("buck", archive.buck.ToString());
		archiveElement.SetAttribute("option_01", archive.option_01);
		archiveElement.SetAttribute("option_02", archive.option_02);
		archiveElement.SetAttribute("option_03", archive.option_03);
		archiveElement.SetAttribute("option_04", archive.option_04);
		archiveElement.SetAttribute("option_05", archive.option_05);
		rootElement.AppendChild(archiveElement);
	}

	/// <summary>
	/// Replaces archive with a new object built from the ARCHIVE attributes and returns true.
	/// Without an ARCHIVE element, it returns false and keeps the old archive. seq and payday stay
	/// at their defaults, and a missing option attribute reads as an empty string.
	/// </summary>
	private bool LoadArchive(XmlElement rootElement) {
		try {
			XmlElement archiveElement = rootElement.SelectSingleNode("ARCHIVE") as XmlElement;
			if (archiveElement != null) {
				archive = new Archive();
				archive.gender = archiveElement.GetAttribute("gender");
				archive.level = Convert.ToInt32(archiveElement.GetAttribute("level"));
				archive.exp = Convert.ToInt32(archiveElement.GetAttribute("exp"));
				archive.coin = Convert.ToInt32(archiveElement.GetAttribute("coin"));
				archive.buck = Convert.ToInt32(archiveElement.GetAttribute("buck"));
				archive.option_01 = archiveElement.GetAttribute("option_01");
				archive.option_02 = archiveElement.GetAttribute("option_02");
				archive.option_03 = archiveElement.GetAttribute("option_03");
				archive.option_04 = archiveElement.GetAttribute("option_04");
				archive.option_05 = archiveElement.GetAttribute("option_05");
				return true;
			}
		} catch (FileNotFoundException e) {
			Debug.Log(e);
		}
		return false;
	}

	/// <summary>
	/// Writes one SLOT element per table entry. The slot number is kept as an attribute, so loading
	/// doesn't depend on element order.
	/// </summary>
	private void SaveEquipments(XmlDocument document, XmlElement rootElement) {
		XmlElement equipmentsElement = document.CreateElement("EQUIPMENTS");
		foreach (KeyValuePair<int, Equipment> pair in m_equipmentsTable) {
			XmlElement equipmentElement = document.CreateElement("SLOT");
			equipmentElement.SetAttribute("slot", pair.Key.ToString());
			equipmentElement.SetAttribute("item_id", pair.Value.itemid);
			equipmentElement.SetAttribute("item_ref", pair.Value.itemref);
			equipmentsElement.AppendChild(equipmentElement);
		}
		rootElement.AppendChild(equipmentsElement);
	}

	/// <summary>
	/// Rebuilds the equipments array, not the slot table, so Initialzie must run afterwards before
	/// the loaded slots are used. It returns false only when there is no EQUIPMENTS element; an
	/// empty one gives an empty array and true.
	/// </summary>
	private bool LoadEquipments(XmlElement rootElement) {
		try {
			XmlElement equipmentsElement = rootElement.SelectSingleNode("EQUIPMENTS") as XmlElement;
			if (equipmentsElement != null) {
				XmlNodeList nodeList = equipmentsElement.SelectNodes("SLOT");
				if (nodeList != null) {

					List<Equipment> list = new List<Equipment>();
					foreach (XmlNode node in nodeList) {
						Equipment equipment = new Equipment();
						equipment.slot = Convert.ToInt32(node.Attributes["slot"].Value);
						equipment.itemid = node.Attributes["item_id"].Value;
						equipment.itemref = node.Attributes["item_ref"].Value;
						list.Add(equipment);
					}
					equipments = list.ToArray();
					return true;
				}
			}
		} catch (FileNotFoundException e) {
			Debug.Log(e);
		}
		return false;
	}

	/// <summary>
	/// Writes only items that are currently equipped, found through each slot's item id. An item
	/// equipped in two slots is written twice, owned items that aren't equipped are left out, and
	/// unlimited is not saved.
	/// </summary>
	protected virtual void SaveInventory(XmlDocument document, XmlElement rootElement) {
		XmlElement inventoryElement = document.CreateElement("INVENTORY");
		foreach (KeyValuePair<int, Equipment> pair in m_equipmentsTable) {
			if (m_inventoryTable.ContainsKey(pair.Value.itemid)) {
				OwnedItem ownedItem = m_inventoryTable[pair.Value.itemid];
				XmlElement itemElement = document.CreateElement("ITEM");
				itemElement.SetAttribute("id", ownedItem.id);
				itemElement.SetAttribute("reference", ownedItem.reference);
				itemElement.SetAttribute("quantity", ownedItem.quantity.ToString());
				itemElement.SetAttribute("grade", ownedItem.grade.ToString());
				inventoryElement.AppendChild(itemElement);
			}
		}
		rootElement.AppendChild(inventoryElement);
	}

	/// <summary>
	/// Like LoadEquipments, this fills only the inventory array; Initialzie builds the lookup table
	/// from it.
	/// </summary>
	private bool LoadInventory(XmlElement rootElement) {
		try {
			XmlElement inventoryElement = rootElement.SelectSingleNode("INVENTORY") as XmlElement;
			if (inventoryElement != null) {
				XmlNodeList nodeList = inventoryElement.SelectNodes("ITEM");
				if (nodeList != null) {

					List<OwnedItem> list = new List<OwnedItem>();
					foreach (XmlNode node in nodeList) {
						OwnedItem item = new OwnedItem();
						item.id = node.Attributes["id"].Value;
						item.reference = node.Attributes["reference"].Value;
						item.quantity = Convert.ToInt32(node.Attributes["quantity"].Value);
                        // Entries without a grade attribute load with grade 1, the same default
                        // AddNewItem uses.
                        if (node.Attributes.GetNamedItem("grade") == null) {
                            item.grade = 1;
                        }
                        else {
                            item.grade = Convert.ToInt32(node.Attributes["grade"].Value);
                        }
						list.Add(item);
					}
					inventory = list.ToArray();
					return true;
				}
			}
		} catch (FileNotFoundException e) {
			Debug.Log(e);
		}
		return false;
	}

	public override void SaveToLocal() {
	}
}
