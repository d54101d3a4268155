/*
 * Loads achievement definitions from an XML resource into a table keyed by id, and records player
 * progress against them. A caller passes a condition string with a point value. Check finds every
 * definition with that condition which the user has not completed, and either creates a progress
 * record or adds to or overwrites the existing one. Titles and descriptions are picked by system
 * language and stored in upper case. Icon prefabs are loaded from resources on demand and cached
 * in a static table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class AchievementInfo
{
	public string m_id = null;
	public string m_icon = null;
	public string m_condition = null;
	public string m_title = null;
	public string m_desc = null;
	public int m_point = 0;
	public int m_reward = 0;
	public string m_rewardType = null;
	public int m_rewardQuantity = 0;
};

public class AchievementManager : IEnumerable
{
	private const string ICON_PATH = "GUI/ICONS";
	private const string DATA_FILE_NAME = "achievements";
	
	private static Dictionary<string, GameObject> s_iconPrefabTable = new Dictionary<string, GameObject>();
	/// <summary>
	/// Only successful loads are cached, so an id with no prefab goes back to Resources.Load on
	/// every call. A null or empty id returns null at once.
	/// </summary>
	public static GameObject GetIconPrefab(string id)
	{
		if(string.IsNullOrEmpty(id)) return null;
		if(s_iconPrefabTable.ContainsKey(id)) return s_iconPrefabTable[id];
		GameObject prefab = Resources.Load(ICON_PATH + "/" + id, typeof(GameObject)) as GameObject;
		if(null != prefab) s_iconPrefabTable[id] = prefab;
		return prefab;
	}
	
	/// <summary>
	/// Reads Instance only so that the table loads now rather than on first use.
	/// </summary>
	public static void Instantiate()
	{
		AchievementManager aim = Instance;
	}
	
	private static AchievementManager s_instance;
	/// <summary>
	/// Created on first access and loaded exactly once, so later changes to the XML resource are
	/// not picked up.
	/// </summary>
	public static AchievementManager Instance
	{
		get 
		{
			if(s_instance == null)
			{
				s_instance = new AchievementManager();
				s_instance.Load();
			}
			return s_instance;
		}
	}
	
	private Dictionary<string, AchievementInfo> m_table = new Dictionary<string, AchievementInfo>();
	private Dictionary<string, AchievementInfo> m_updatedRecordList = new Dictionary<string,AchievementInfo>();
	
	public AchievementInfo Find(string achievementId)
	{
		if(!m_table.ContainsKey(achievementId)) return null;
		return m_table[achievementId];
	}
	
	// MARK: check
	private int Check(string condition, int point, bool additional)
	{
		// With no user there is nowhere to store progress, so nothing is recorded and 0 is
		// returned.
		if(Torlatra.Instance.User == null) return 0;
		
		int count = 0;
		foreach(KeyValuePair<string, AchievementInfo> item in m_table)
		{
			AchievementInfo info = item.Value;
			// Completed achievements are skipped, so progress never grows past completion through
			// this path.
			if(Torlatra.Instance.User.IsCompletedAchievement(info.m_id)) continue;
			if(!condition.Equals(info.m_condition)) continue;
			
			// The first matching event creates the record with the given point and the target
			// info.m_point. In that case add and set give the same result.
			if(Torlatra.Instance.User.GetAchivement(info.m_id) == null)
			{
				Torlatra.Instance.User.AddAchievement(info.m_id, point, info.m_point);
			}
			else
			{
				// Add versus set: if a record holds 3 and point is 2, CheckWithAdd leaves 5 and
				// CheckWithSet leaves 2.
				if(additional) Torlatra.Instance.User.AddAchievementPoint(info.m_id, point);
				else Torlatra.Instance.User.SetAchievementPoint(info.m_id, point);
			}
			// Counts each incomplete definition sharing the condition, so one event can advance
			// several achievements at once.
			++count;
		}

		return count;
	}
	
	public int CheckWithAdd(string condition, int point) { return Check(condition, point, true); }
	public int CheckWithSet(string condition, int point) { return Check(condition, point, false); }
	/// <summary>
	/// Yields KeyValuePair&lt;string, AchievementInfo&gt; entries through the non-generic
	/// interface, so callers must cast.
	/// </summary>
	public IEnumerator GetEnumerator() { return m_table.GetEnumerator(); }
	
	// MARK: Load
	private void Load()
	{
		TextAsset asset = Resources.Load("Data/" + DATA_FILE_NAME, typeof(TextAsset)) as TextAsset;
		// A missing resource leaves the table empty without any warning.
		if(null == asset) return;
		
		XmlDocument document = new XmlDocument();
		document.LoadXml(asset.ToString());
		XmlNodeList list = document.GetElementsByTagName("ACHIEVEMENT");
		foreach(XmlNode node in list)
		{
			AchievementInfo item = new AchievementInfo();
			item.m_id = node["ID"].InnerText;
			if(string.IsNullOrEmpty(item.m_id))
			{
				Debug.LogWarning("INVALID ACHIEVEMENT ID");
				continue;
			}
			
			// Entries without a CONDITION, or with an empty one, are skipped with a warning and
			// never reach the table.
			if(null == node.SelectSingleNode("CONDITION"))
			{
				Debug.LogWarning("INVALID ACHIEVEMENT CONDITION");
				continue;
			}
			item.m_condition = node["CONDITION"].InnerText;
			if(string.IsNullOrEmpty(item.m_condition))
			{
				Debug.LogWarning("INVALID ACHIEVEMENT CONDITION");
				continue;
			}
			
			if(null != node["ICON"]) item.m_icon = node["ICON"].InnerText;
			// POINT is read for every entry, and its text must convert to an integer.
			item.m_point = Convert.ToInt32(node["POINT"].InnerText);
			
			// The reward type and quantity are read only when REWARD is present and positive;
			// otherwise they keep null and 0.
			if(null != node["REWARD"] && !string.IsNullOrEmpty(node["REWARD"].InnerText))
			{
				item.m_reward = Convert.ToInt32(node["REWARD"].InnerText);
				if(0 < item.m_reward)
				{
					if(null != node["REWARD"].Attributes["type"]) item.m_rewardType = node["REWARD"].Attributes["type"].Value;
					if(null != node["REWARD"].Attributes["quantity"]) item.m_rewardQuantity = Convert.ToInt32(node["REWARD"].Attributes["quantity"].Value);
				}
			}
			
			string titleTag = null;
			string descTag = null;
			// Each listed language maps to its own TITLE_/DESC_ tags. Any other language uses the
			// English tags.
			switch(Application.systemLanguage)
			{
			case SystemLanguage.Korean:
				titleTag = "TITLE_KR";
				descTag = "DESC_KR";
				break;
			case SystemLanguage.French:
				titleTag = "TITLE_FR";
				descTag = "DESC_FR";
				break;
			case SystemLanguage.German:
				titleTag = "TITLE_DE";
				descTag = "DESC_DE";
				break;
			case SystemLanguage.Portuguese:
				titleTag = "TITLE_PT";
				descTag = "DESC_PT";
				break;
			case SystemLanguage.Spanish:
				titleTag = "TITLE_ES";
				descTag = "DESC_ES";
				break;
			case SystemLanguage.Russian:
				titleTag = "TITLE_RU";
				descTag = "DESC_RU";
				break;
			default:
				titleTag = "TITLE_EN";
				descTag = "DESC_EN";
				break;
			}
			
			string title = null;
			string desc = null;
			// A missing localized tag leaves the title or description null rather than falling
			// back to English.
			if(!string.IsNullOrEmpty(titleTag) && null != node[titleTag]) title = node[titleTag].InnerText;
			if(!string.IsNullOrEmpty(descTag) && null != node[descTag]) desc = node[descTag].InnerText;
			if(!string.IsNullOrEmpty(title)) item.m_title = title.ToUpper();
			if(!string.IsNullOrEmpty(desc)) item.m_desc = desc.ToUpper();

			// A repeated ID makes Dictionary.Add throw, which ends the load with the earlier
			// entries already in the table.
			m_table.Add(item.m_id, item);
		}
		
	}
};
