/*
 * Provides a single shared settings object, created on first use, that looks up a campaign's saved
 * progress by id in player preferences. Instance builds and initializes it; Instantiate only
 * returns it. Load and Save return fixed results without touching storage.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

//****************************************
// Preference
//****************************************

public sealed class Preference
{
//	========================================
//	Class&Structure
//	----------------------------------------

#region ==== Class : Mission ====
	public class Mission
	{
	}
#endregion
#region ==== Class : Campaign ====
	[Serializable] public class Campaign
	{
		public Campaign(string id)
		{
			m_id = id;
		}

		public string m_id;
		public DateTime m_latestTime;
		public int m_grade;
		public int m_maxScore;
	}
#endregion

//	----------------------------------------
#region ==== Instantiate ====

	/// <summary>
	/// インスタンス作成
	/// </summary>
	public static Preference Instantiate()
	{
		return Instance;
    }

	/// <summary>
	/// シングルトンインスタンス
	/// </summary>
	private static Preference s_instance = null;

	/// <summary>
	/// シングルトンインスタンスを返す
	/// </summary>
	public static Preference Instance
	{
		get
		{
			if (s_instance == null)
	        {
				s_instance = new Preference();
				// Sets the initialized flag only on this first access.
				s_instance.Initialize();
		     }

			return s_instance;
	  }
	}
#endregion

//	----------------------------------------
#region ==== Initialize/Release ====

	/// <summary>
	/// 初期化済みかどうか
	/// </summary>
	private bool m_initialized;

	/// <summary>
	/// 初期化
	/// </summary>
	public bool Initialize()
	{
		if (!m_initialized)
		{
			m_initialized = true;
		}

		// Returns true every time, whether or not the object was already initialized.
		return true;
	}
#endregion

//	----------------------------------------
#region ==== Load/Save ====

	public bool Load()
	{
		return true;
	}
	
	public bool Save()
	{
		return false;
	}
#endregion

//	----------------------------------------
#region ==== Campaign ====
	public Campaign GetCampaignInfo(string id)
	{
		// For id "A1" the key becomes CAMPAIGN_INFO_A1.
		string key = string.Format("CAMPAIGN_INFO_" + id);

		// A missing key and a stored 0 both mean the campaign has no saved progress, so callers
		// must handle null.
		if (PlayerPrefs.GetInt(key, 0) == 0)
		{
			return null;
		}
		else
		{
			// Preferences only decide whether a campaign exists; grade is always 1, max score 0,
			// and m_latestTime keeps its default.
			Campaign campaign = new Campaign(id);
			campaign.m_grade = 1;
			campaign.m_maxScore = 0;
			return campaign;
		}
	}
#endregion

//	========================================
}
