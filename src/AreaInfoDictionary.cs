/*
 * Builds a table of area definitions from the bundled Data/areainfo asset on first access to
 * Instance, one AreaInfo per AREA element keyed by its id. Each AreaInfo reads its id and scene
 * type and takes a display name from the attribute matching the device language. A later entry
 * with the same id replaces an earlier one. Callers look areas up by id or read Count.
 */
using UnityEngine;

using System.Xml;
using System.Collections.Generic;

public class AreaInfoDictionary
{
	///////////////////////////////////////////////////////////////////////////////////////////////
	public class AreaInfo
	{
		public SceneInfo.Type	m_type = SceneInfo.Type._UNKNOWN;
		public string		m_id = "0";
		public string		m_name = "UNKNOWN";
		
		///////////////////////////////////////////////////////////////////////////////////////////////
		public virtual bool Load(XmlAttributeCollection attrCollection)
		{
			// id and type are required; the type text must match a SceneInfo.Type name exactly, or
			// Enum.Parse throws and nothing here catches it.
			m_id = attrCollection["id"].Value;
		
			// Type
			m_type = (SceneInfo.Type)System.Enum.Parse(typeof(SceneInfo.Type), attrCollection["type"].Value, false);

			// Only the six listed languages get their own attribute; every other language, English
			// included, reads the plain name attribute.
			string titleTag = null;
			string title = null;
			
			// 언어시스템 변경
			switch (Application.systemLanguage)
			{
				// 한글
			case SystemLanguage.Korean: titleTag = "name_kr"; break;
				// 프랑스어
			case SystemLanguage.French: titleTag = "name_fr"; break;
				// 독일어
			case SystemLanguage.German: titleTag = "name_de"; break;
				// 포르투칼어
			case SystemLanguage.Portuguese: titleTag = "name_pt"; break;
				// 스페인어
			case SystemLanguage.Spanish: titleTag = "name_es"; break;
				// 러시아
			case SystemLanguage.Russian: titleTag = "name_ru"; break;	
				// 디폴트는 영어
			default: titleTag = "name"; break;
			}
			
			// title
			if (false == string.IsNullOrEmpty(titleTag))
			{
				// GetNamedItem guards the lookup, so an absent attribute leaves title null instead
				// of throwing.
				if (null != attrCollection.GetNamedItem(titleTag))
				{
					title = attrCollection[titleTag].Value;
				}
			}
			
			// 값 있을 시 세팅
			if (false == string.IsNullOrEmpty(title))
			{
				m_name = title.ToUpper();
			}
			else
			{
				// A missing or empty localised name is not backed by the plain name; it becomes a
				// placeholder, so id 3 gives "3 INVALID AREA NAME".
				m_name = m_id + " INVALID AREA NAME"; 
			}

			// Always returns true, so LoadAreaInfo below always yields an entry.
			return true;
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	private static string DATA_FILE_NAME = "areainfo";
	private static AreaInfoDictionary s_instance   = null;	// singleton
	
	public Dictionary<string, AreaInfo> m_table = new	Dictionary<string, AreaInfo>();	// table
	
	public static void Instantiate() { AreaInfoDictionary temp = AreaInfoDictionary.Instance; }
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	public static AreaInfoDictionary Instance
	{
		get
		{
			if (null == s_instance)
			{
				// Assigned before Load, so reads of Instance made during loading see this object.
				s_instance = new AreaInfoDictionary(); // static variables are intialized at the constructor time.
				
	     		s_instance.Load();
			}

			return s_instance;
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	private AreaInfo LoadAreaInfo(XmlAttributeCollection attrCollection)
	{
		AreaInfo info = new AreaInfo();
		if (true == info.Load(attrCollection))
		{
			return info;
		}
			
		info = null;
			
		return null;
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	private	void		Load()
	{
		Debug.Log("----- LOAD AREA INFO TABLE -----");
		
		TextAsset text = (TextAsset)Resources.Load("Data/" + DATA_FILE_NAME, typeof(TextAsset));
		if (null != text)
		{
			// load xml files.
			XmlDocument document = new XmlDocument();
			document.LoadXml(text.ToString());
			
			// get node list.
			XmlNodeList list = document.GetElementsByTagName("AREA");
			
			// process each item
			foreach (XmlNode node in list)
			{
				// each node is item.
				XmlAttributeCollection attrCollection = node.Attributes;
				
				AreaInfo info = LoadAreaInfo(attrCollection);
				if (null != info)
				{
					// The indexer overwrites, so for a repeated id the last AREA element wins,
					// unlike the Add used by ItemManager.
					m_table[info.m_id] = info;
				}
			} // end of foreach (XmlNode node in list)
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	public int		Count
	{
		get { return m_table.Count; }
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	public AreaInfo GetAreaInfo(string id)
	{
		AreaInfo info = null;
			
		// Unknown ids return null.
		if (true == m_table.TryGetValue(id, out info))
		{
			return info;
		}
		
		return null;
	}
}
