/*
 * Level-select dialog for one area, reached through a static instance set in Awake and cleared in
 * OnDestroy, so Open does nothing and IsVisibleDialog returns false when none exists.
 * PrepareMissionList takes a default scene for the area, fills the title, description and required
 * level, and builds five wave pages from it. SetDefaultPage scrolls back to page 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionDialog : LevelSelectDialog
{
	public		GameObject							m_levelPagePrefab;
    public TextMeshController m_difficultLevelText;
    public TextMeshController m_requiredLevelText;

	private SceneInfo m_defSceneInfo;

	static private MissionDialog s_instance = null;

	public static void Open(AreaInfoDictionary.AreaInfo areaInfo, Vector3 point)
	{
		if( null != s_instance )
		{
			s_instance.Show( areaInfo, point );
		}
	}

	public static bool IsVisibleDialog()
	{
		if( null != s_instance)
			return s_instance.IsVisible;
		return false;
	}
	
	override protected void Awake()
	{
		base.Awake();

        s_instance = this;
    }
	
	override protected void OnDestroy()
	{
		s_instance = null;
		base.OnDestroy();
	}

	override protected void SetDefaultPage()
	{
		m_scrollList.ScrollPosition = 0.0f;
		m_scrollList.PositionItems();

		SetActivePage( 0 );
	}

	override protected void SetActivePage( int page )
	{
		base.SetActivePage( page );

        // m_curPage is zero-based, so page 0 shows difficulty 1.
        m_difficultLevelText.Text = TextManager.Instance.Get("DIFFICULT_LEVEL") + ": " + (m_curPage + 1).ToString();
        m_difficultLevelText.StartTyping();
    }

	public static int CompareWithSceneId(SceneInfo a, SceneInfo b)
	{
		// Orders scenes by the numeric value of their string ids, so "9" sorts before "10".
		return System.Convert.ToInt32( a.m_id ) - System.Convert.ToInt32( b.m_id );
	}

    override protected void PrepareMissionList()
    {
		m_scrollList.ClearList(true);
		
		List<SceneInfo> sceneInfoList = new List<SceneInfo>();
		// The loop stops at the first scene in the table whose location matches the area, so the
		// list holds at most one entry; the area needs at least one matching scene for the [0]
		// index below.
		foreach (KeyValuePair<string, SceneInfo> pair in SceneInfoManager.Instance.m_table)
		{
			if( pair.Value.m_location.Equals( m_areaInfo.m_id ) )
			{
				sceneInfoList.Add( pair.Value );
				break;
			}
		}
		sceneInfoList.Sort(CompareWithSceneId);
		
		m_defSceneInfo = sceneInfoList[0];

        m_titleText.Text = m_defSceneInfo.m_title;
        m_descText.Text = m_defSceneInfo.m_description;
        m_requiredLevelText.Text = TextManager.Instance.Get("REQUIRED_LEVEL") + ": " + m_defSceneInfo.m_requireLevel;
        // Red marks a required level above the player's level.
        if (LocalPlayerInfo.Instance.Level < m_defSceneInfo.m_requireLevel)
            m_requiredLevelText.SetColor(Color.red);
        else
            m_requiredLevelText.SetColor(Color.yellow);
        m_titleText.StartTyping();
        m_descText.StartTyping();

		if( null != m_levelPagePrefab )
		{
			// Five pages, each covering ten consecutive scene ids counted from the default scene
			// (see WaveListPageItem).
			for (int iLevel = 0; iLevel < 5; iLevel++)
			{
				IUIListObject item = m_scrollList.CreateItem(m_levelPagePrefab);
				WaveListPageItem listItemController = item.gameObject.GetComponent<WaveListPageItem>();

				if (null != listItemController)
				{
					listItemController.Initialize(this, m_defSceneInfo, iLevel);
				}
			}
		}
		
		base.PrepareMissionList();
	}
}
