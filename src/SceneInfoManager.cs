/*
 * Loads every SCENE element from the bundled Data/scene asset into a table sorted by id on first
 * access to Instance, then answers questions about it. GetFirstSceneInfo and GetNextSceneInfo walk
 * the unlock chain formed by req_scene1. IsValidScene checks a scene against the local player's
 * level and the records in the user's data, and IsValidSceneWithArea applies that check for an
 * area id.
 */
using UnityEngine;

using System;
using System.Xml;
using System.Collections.Generic;

public class SceneInfoManager
{
	private static string DATA_FILE_NAME = "scene";
	
	private static SceneInfoManager s_instance = null; // singleton
	/// <summary>
	/// Sorted with the default string comparer, so every foreach below visits scenes in ascending
	/// id order.
	/// </summary>
	public SortedDictionary<string, SceneInfo> m_table = new SortedDictionary<string, SceneInfo>();   // table
	
	public static void Instantiate() { SceneInfoManager temp = SceneInfoManager.Instance; }
	
	//////////////////////////////////////////////////////////////////////////
	public static SceneInfoManager Instance
	{
		get
		{
			if (null == s_instance)
			{
				s_instance = new SceneInfoManager(); // static variables are intialized at the constructor time.
				
	     		s_instance.Load();
			}

			return s_instance;
		}
	}
	
	//////////////////////////////////////////////////////////////////////////
	private SceneInfo	LoadSceneInfo(XmlAttributeCollection attrCollection)
	{
		SceneInfo info = new SceneInfo();
		if (true == info.Load(attrCollection))
		{
			return info;
		}
			
		info = null;
			
		return null;
	}
	
	//////////////////////////////////////////////////////////////////////////
	private	void		Load()
	{
		Debug.Log("----- LOAD SCENE INFO TABLE -----");

		TextAsset text = (TextAsset)Resources.Load("Data/" + DATA_FILE_NAME, typeof(TextAsset));
		if (null != text)
		{
			// load xml files.
			XmlDocument document = new XmlDocument();
			document.LoadXml(text.ToString());
			
			// get node list.
			XmlNodeList list = document.GetElementsByTagName("SCENE");
			
			// process each item
			foreach (XmlNode node in list)
			{
				// each node is item.
				XmlAttributeCollection attrCollection = node.Attributes;
				
				SceneInfo info = LoadSceneInfo(attrCollection);
				if (null != info)
				{
					// A repeated id overwrites, so the last SCENE element wins.
					m_table[info.m_id] = info;
				}
			} // end of foreach (XmlNode node in list)
		}
	}
	
	//////////////////////////////////////////////////////////////////////////
	public int		Count
	{
		get { return m_table.Count; }
	}
	
	//////////////////////////////////////////////////////////////////////////
	public SceneInfo GetSceneInfo(string id)
	{
		SceneInfo info = null;
			
		// Unknown ids return null.
		if (true == m_table.TryGetValue(id, out info))
		{
			return info;
		}
		
		return null;
	}

	//////////////////////////////////////////////////////////////////////////
	public SceneInfo GetFirstSceneInfo(SceneInfo.Type type)
	{
		string firstSceneId = null;
		SceneInfo firstSceneInfo = null;
		foreach (KeyValuePair<string, SceneInfo> pair in m_table)
		{
			SceneInfo info = pair.Value;
			
			if (info.m_type != type)
				continue;
			
			// Keeps the matching scene with the smallest id, so among MISSION scenes M03, M01 and
			// M02 it returns M01; with no scene of that type the result is null.
			if (string.IsNullOrEmpty(firstSceneId) || 0 < string.Compare(firstSceneId, info.m_id))
			{
				firstSceneId = info.m_id;
				firstSceneInfo = info;
			}
		}
		
		return firstSceneInfo;
	}
	
	//////////////////////////////////////////////////////////////////////////
	public SceneInfo GetNextSceneInfo(string id)
	{
		SceneInfo info = null;
		
		foreach (KeyValuePair<string, SceneInfo> pair in m_table)
		{
			// Returns the first scene in id order whose req_scene1 equals id; req_scene2 is not
			// considered, and null means no scene follows.
			if ((false == string.IsNullOrEmpty(pair.Value.m_requireScene1)) && (true == pair.Value.m_requireScene1.Equals(id)))
			{
				return pair.Value;
			}
		}

		return null;
	}
	
	//////////////////////////////////////////////////////////////////////////
	public bool IsValidScene(SceneInfo sceneInfo)
	{
		// The player's level must be at least m_requireLevel (level 4 against a requirement of 5
		// fails), and each named prerequisite scene must have a record; empty prerequisites are
		// skipped.
		if (LocalPlayerInfo.Instance.Level < sceneInfo.m_requireLevel)
		{
			//	userlevel ok
			return false;			
		}
		
		if (false == string.IsNullOrEmpty(sceneInfo.m_requireScene1))
		{
			//	scene clear ok1
			if (null == Torlatra.Instance.User.GetRecord(sceneInfo.m_requireScene1))
			{
				return false;
			}
		}
		
		if (false == string.IsNullOrEmpty(sceneInfo.m_requireScene2))
		{
			//	scene clear ok2
			if (null == Torlatra.Instance.User.GetRecord(sceneInfo.m_requireScene2))
			{
				return false;
			}		
		}
		
		return true;
	}
	
	public bool IsValidSceneWithArea(string areaId)
	{
		foreach (KeyValuePair<string, SceneInfo> pair in SceneInfoManager.Instance.m_table)
		{
			// Only the first scene in id order located in the area decides the result; later
			// scenes in that area are not checked, and an area with no scenes gives false.
			if (pair.Value.m_location.Equals(areaId))
				return IsValidScene(pair.Value);
		}
			
		return false;
	}
}
