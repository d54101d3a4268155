/*
 * Reads alien stat rows from the "ALIEN" elements of an XML resource into a singleton. Rows are
 * kept both by id and in file order. Each AlienInfo parses its own attributes and can write them
 * back in the same format. Editor setters flag a row as changed until it is saved. The manager
 * turns per-alien point values into power, health and experience, scaled by a shared level and
 * reference multipliers.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class AlienInfo
{
	// 유형(등급별 구분)
	public int				m_grade;						// 등급
	public string			m_group;						// 그룹

	public bool m_hasinfo;	// 정보가 추가되었는가.
	
	public string 		m_id;					// 아이디
	public int			m_power;				// 공격력
	public int			m_hp;					// 체력
	public int			m_exp;					// 경험치
	public int			m_organ;				// 오겐
	
	// 에디터 모드에서 사용되는 항목들
	[HideInInspector] public bool m_edit_expanded;	// 인스펙터 확장 여부
	[HideInInspector] public bool m_edit_modified;	// 수치 변경 여부
	
	/// <summary>
	/// Optional attributes get defaults: grade 99, group "UNKNOWN", and hasinfo false. A hasinfo
	/// value above 0 means true. The id and the four POINT attributes must be present and numeric.
	/// The method returns true for every row it finishes.
	/// </summary>
	public bool Load(XmlAttributeCollection attrCollection)
	{
		if(attrCollection.GetNamedItem("grade") != null)
		{	m_grade = Convert.ToInt32(attrCollection["grade"].Value);	}
		else
		{	m_grade	= 99;	}

		if (attrCollection.GetNamedItem("group") != null)
		{ m_group = attrCollection["group"].Value; }
		else
		{ m_group = "UNKNOWN"; }
		m_id	= attrCollection["id"].Value;
		m_power	= Convert.ToInt32(attrCollection["POW_POINT"].Value);
		m_hp	= Convert.ToInt32(attrCollection["HP_POINT"].Value);
		m_exp	= Convert.ToInt32(attrCollection["EXP_POINT"].Value);
		m_organ	= Convert.ToInt32(attrCollection["ORGAN_POINT"].Value);

		if(attrCollection.GetNamedItem("hasinfo") != null)
		{	m_hasinfo = 0 < Convert.ToInt32(attrCollection["hasinfo"].Value);	}
		else
		{	m_hasinfo	= false;	}

		return true;
	}
	
	/// <summary>
	/// Writes the same attribute names that Load reads, so a saved element loads back to the same
	/// values. Saving clears the modified flag.
	/// </summary>
	public XmlElement Save(XmlDocument document)
	{
		XmlElement element = document.CreateElement("ALIEN");
		element.SetAttribute("grade", m_grade.ToString());
		element.SetAttribute("group", m_group);
		element.SetAttribute("id", m_id);
		element.SetAttribute("POW_POINT", m_power.ToString());
		element.SetAttribute("HP_POINT", m_hp.ToString());
		element.SetAttribute("EXP_POINT", m_exp.ToString());
		element.SetAttribute("ORGAN_POINT", m_organ.ToString());
		element.SetAttribute("hasinfo", (m_hasinfo ? 1 : 0).ToString());

		m_edit_modified = false;
		return element;		
	}

	// 에디터 프로퍼티
	public int POWER { set { m_edit_modified = m_power != value || m_edit_modified; m_power = value; } }
	/// <summary>
	/// Like POWER, these write-only setters mark the row modified only when the value actually
	/// changes. The flag then stays set until Save.
	/// </summary>
	public int HP { set { m_edit_modified = m_hp != value || m_edit_modified; m_hp = value; } }
	public int EXP { set { m_edit_modified = m_exp != value || m_edit_modified; m_exp = value; } }
	public int ORGAN { set { m_edit_modified = m_organ != value || m_edit_modified; m_organ = value; } }
};



public sealed class AlienInfoManager
{
	public const int MAX_LEVEL = 30;
	
	private const string DATA_FILE_NAME = "aliens";

	private static AlienInfoManager s_instance;
	private Dictionary<string, AlienInfo> m_table = new Dictionary<string, AlienInfo>();
	private List<AlienInfo> m_list = new List<AlienInfo>();
	/// <summary>
	/// Shared level used to scale every Calculate call. SetLevel writes it without any range check.
	/// </summary>
	public int m_level = 1;
	
	/// <summary>
	/// Per-point multipliers for power, health and experience, applied after multiplying by the
	/// level.
	/// </summary>
	public float m_refPower  = 8.0f;
	public float m_refHealth = 13.0f;
	public float m_refExp    = 2.0f;

	/// <summary>
	/// Reads Instance only so that the XML loads now.
	/// </summary>
	public static void Instantiate()
	{
		AlienInfoManager aim = Instance;
	}

	/// <summary>
	/// Created and loaded on first access.
	/// </summary>
	public static AlienInfoManager Instance
	{
		get
		{
			if(s_instance == null)
			{
				s_instance = new AlienInfoManager();
				s_instance.Load();
			}
			return s_instance;
		}
	}
	public Dictionary<string, AlienInfo> Table
	{
		get { return m_table; }
	}
	public int Count
	{
		get { return m_table.Count; }
	}
	
	void Awake()
	{
		s_instance = this;
		Load();
	}

	AlienInfo LoadAlienInfoItem(XmlAttributeCollection attrCollection)
	{
		AlienInfo info = new AlienInfo();
		if(info.Load(attrCollection))
		{
			return info;
		}

		info = null;
		return null;
	}

	void Load()
	{
		Debug.LogWarning("----- LOAD ALIEN INFO MANAGER -----");
		
		TextAsset asset = Resources.Load("Data/" + DATA_FILE_NAME, typeof(TextAsset)) as TextAsset;
		if(asset != null)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(asset.ToString());
			XmlNodeList list = document.GetElementsByTagName("ALIEN");
			foreach(XmlNode node in list)
			{
				// Elements with no attributes are skipped. A repeated id makes Dictionary.Add
				// throw and ends the load.
				if(0 < node.Attributes.Count)
				{
					AlienInfo info = new AlienInfo();
					if(info.Load(node.Attributes))
					{
						m_table.Add(info.m_id, info);
						// The list keeps file order so that Get can look rows up by index.
						m_list.Add(info);
					}
				}
			}
		}
	}

	// 인덱스로 몬스터 정보 획득
	public AlienInfo Get(int index)
	{
		// An index at or past the end returns null.
		if(index < m_list.Count)
		{
			return m_list[index];
		}
		return null;
	}

	// MARK: Load
	public void Reload()
	{
		// Both collections are cleared first so that the reload does not meet its own ids as
		// duplicates.
		m_table.Clear();
		m_list.Clear();
		Load();
	}
	
	// MARK: Save
	public void Save()
	{}
	
	public AlienInfo GetAlienInfo(string id)
	{
		AlienInfo info = null;
		if(m_table.TryGetValue(id, out info))
		{
			return info;
		}
		return null;
	}

	/// <summary>
	/// Example: point 3 at level 2 gives 3 × (2 × 8) = 48 power. Health is 3 × 26 = 78 and
	/// experience is 3 × 4 = 12. The cast truncates any fraction.
	/// </summary>
	public int CalculatePower(int point)
	{
		return (int)(point * (m_level * m_refPower));
	}
	
	public int CalculateHealth(int point)
	{
		return (int)(point * (m_level * m_refHealth));
	}

	public int CalculateExp(int point)
	{
		return (int)(point * (m_level * m_refExp));
	}

	public void SetLevel(int level)
	{
		m_level = level;
	}
};
