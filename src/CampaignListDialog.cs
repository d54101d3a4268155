/*
 * Lists the missions of the selected area in a scroll list and updates the title and description
 * when the active page changes. A static instance, set in Awake and cleared in OnDestroy, lets
 * other code open the dialog or check its visibility without holding a reference.
 * PrepareMissionList builds one CampaignListItem for each mission whose location matches the area,
 * and records which item to scroll to first.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampaignListDialog : LevelSelectDialog
{
	public GameObject m_itemPrefab;
	public AudioClip m_selectedSoundClip;
	public GameObject[] m_previews;

	private static CampaignListDialog s_instance = null;

	public static void Open( AreaInfoDictionary.AreaInfo areaInfo, Vector3 point )
	{
		// Does nothing when no instance exists.
		if ( null != s_instance )
		{
			s_instance.Show( areaInfo, point );
		}
	}

	public static bool IsVisibleDialog()
	{
		if ( null != s_instance )
		{
			return s_instance.IsVisible;
		}

		return false;
	}

	// scene info
	private SceneInfo		m_sceneInfo;
	private int				m_selectedIndex		= -1;

	protected override void Awake()
	{
		base.Awake();

		s_instance = this;
	}

	protected override void OnDestroy()
	{
		s_instance = null;
		
		base.OnDestroy();
	}

	protected override void SetDefaultPage()
	{
		m_scrollList.ScrollToItem( m_selectedIndex, 0f );
    }

	protected override void SetActivePage( int page )
	{
		base.SetActivePage( page );
		
		IUIListObject obj = m_scrollList.GetItem( page );
		
		CampaignListItem item = obj.gameObject.GetComponent<CampaignListItem>();
		
		if ( null != item )
		{
			SceneInfo	 sceneInfo = item.m_sceneInfo;
			
			// Selecting the same scene again is ignored, so text typing and the sound restart only
			// on a real change.
			if ( m_sceneInfo != sceneInfo )
			{
				// select name
				m_selectedIndex = page;
				
				// select scene info
				m_sceneInfo = sceneInfo;
				
				// change current map
				m_titleText.Text = m_sceneInfo.m_title;
				m_descText.Text	 = m_sceneInfo.m_description;
				
				m_titleText.StartTyping();
				m_descText.StartTyping();
				
				// play sound effect
				if ( null != m_selectedSoundClip )
				{
					AudioSystem.Instance.PlayEffect( m_selectedSoundClip );
				}
			}
		}
	}
	
	protected override void PrepareMissionList()
	{
		int	index = 0;
		
		m_scrollList.ClearList(true);
		m_selectedIndex = 0;
		
		if ( null != m_itemPrefab )
		{
			foreach ( KeyValuePair<string, SceneInfo> pair in SceneInfoManager.Instance.m_table )
			{
				if (pair.Value.m_location.Equals(m_areaInfo.m_id))
				{
					// Each valid scene overwrites the index, so the last valid scene in table
					// order becomes the default page. If no scene is valid, the index stays 0.
					if ( IsValidScene(pair.Value) ) m_selectedIndex = index;

					IUIListObject obj = m_scrollList.CreateItem(m_itemPrefab);
					
					CampaignListItem item = obj.gameObject.GetComponent<CampaignListItem>();
					
					item.SetCampaign( this, index++, pair.Value,
						( pair.Value.m_icon < m_previews.Length ) ? m_previews[pair.Value.m_icon] : null );
				}
			}
		}

		base.PrepareMissionList();
	}
}
