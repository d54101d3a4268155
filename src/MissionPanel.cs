/*
 * Area-selection panel. On enable it creates the level and campaign dialogs off screen at x = 2000
 * and registers every child GUIAreaHelper by location id. One second later it selects a default
 * area. Selecting an area moves the crosshair to it, and selecting the current area again opens
 * its dialog; selections are ignored while the campaign or mission dialog is visible. OnActivate
 * may show ads and the recommend dialog, and OnDisable destroys every dialog the panel created and
 * clears the area table.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionPanel : Panel
{
	public		GameObject							m_areaInfoPrefab;
    public		GameObject							m_levelDialogPrefab;
    public		GameObject							m_campaignDialogPrefab;
	public		AudioClip							m_locationSelectSound;
	public		GameObject							m_kakaoTalkPrefab;
	public		GameObject							m_adSolutionPrefab;

	private		GameObject							m_levelDialog;
	private		GameObject							m_campaignDialog;
	private		CrossHair							m_crossHair;
	private		GUIAreaInfo							m_defLocation;
	private		GUIAreaInfo							m_curLocation;
	private		GameObject							m_kakaoTalkDialog;

    private     GameObject                          m_adSolutionDialog;

    private Dictionary<string, GUIAreaHelper> m_areaTable = new Dictionary<string, GUIAreaHelper>();

    /// <summary>
    /// Static, so it survives panel re-creation. Only the first OnActivate tries the featured ad,
    /// and the flag is cleared even when no ad is ready.
    /// </summary>
    private static bool s_isFirstInstance = true;

    void SetDefaultLocation()
    {
		// Picks the scene after the last recorded one. It falls back to that recorded scene when
		// there is no next scene or the player's level is below its requirement. With no record at
		// all, it starts from the first campaign scene.
		TorlatraLocalUser.Record todayRecord = Torlatra.Instance.User.GetLastAvailableRecord();
        SceneInfo lastSceneInfo = null;
		if (todayRecord != null)
		{
			lastSceneInfo = SceneInfoManager.Instance.GetNextSceneInfo(todayRecord.id);
            if (lastSceneInfo == null || LocalPlayerInfo.Instance.Level < lastSceneInfo.m_requireLevel)
                lastSceneInfo = SceneInfoManager.Instance.GetSceneInfo(todayRecord.id);
		}
		else
		{
			lastSceneInfo = SceneInfoManager.Instance.GetFirstSceneInfo(SceneInfo.Type.CAMPAIGN);
		}

		if (lastSceneInfo != null)
        {
            // A location missing from the table leaves m_defLocation as InitAreaList set it.
            if( m_areaTable.ContainsKey( lastSceneInfo.m_location ) )
    			m_defLocation = m_areaTable[lastSceneInfo.m_location].GUIAreaInfo;
		}

		if (null != m_defLocation)
		{
			// Goes through OnSelectedArea, so the selection sound plays and the crosshair moves,
			// unless the default is already the current location.
			m_defLocation.OnActivated();
			OnSelectedArea
                (m_defLocation);
		}
    }

    void InitAreaList()
    {
        GUIAreaInfo areaInfo;
        GUIAreaHelper[] areaHelpers = this.GetComponentsInChildren<GUIAreaHelper>();
        foreach (GUIAreaHelper ai in areaHelpers)
        {
            areaInfo = ai.InitArea(this, m_areaInfoPrefab);
            // Dictionary.Add throws on a duplicate location id; OnDisable clears the table so
            // re-enabling does not add the same keys twice.
            m_areaTable.Add(ai.m_locationId, ai);

            // The first helper returned by GetComponentsInChildren becomes the fallback default
            // when none is set yet.
            if (null == m_defLocation)
                m_defLocation = areaInfo;
        }
	}
	
	override protected void OnEnable()
	{
		base.OnEnable();
		m_levelDialog = (GameObject)GameObject.Instantiate(m_levelDialogPrefab);
		m_levelDialog.gameObject.name = m_levelDialogPrefab.name;
		m_levelDialog.gameObject.transform.position = new Vector3(2000.0f, 0.0f, m_levelDialog.gameObject.transform.position.z);
		m_campaignDialog = (GameObject)GameObject.Instantiate(m_campaignDialogPrefab);
		m_campaignDialog.gameObject.name = m_campaignDialogPrefab.name;
		m_campaignDialog.gameObject.transform.position = new Vector3(2000.0f, 0.0f, m_campaignDialog.gameObject.transform.position.z);
		m_crossHair	= this.GetComponentInChildren<CrossHair>();

		InitAreaList();

		// The default area is chosen one second later, after InitAreaList has filled m_areaTable.
		Invoke("SetDefaultLocation", 1.0f);
	}
	
	override protected void OnDisable()
	{
		base.OnDisable();

        DestroyAdvertiseSolutionDialog();

		if (null != m_kakaoTalkDialog)
		{
			GameObject.Destroy(m_kakaoTalkDialog);
			m_kakaoTalkDialog = null;
		}
		
		if (null != m_levelDialog)
		{
			GameObject.Destroy(m_levelDialog);
			m_levelDialog = null;
		}

		if (null != m_campaignDialog)
		{
			GameObject.Destroy(m_campaignDialog);
			m_campaignDialog = null;
		}

        m_areaTable.Clear();
    }

	public override void OnActivate()
	{
		base.OnActivate();

        if( s_isFirstInstance )
        {
            s_isFirstInstance = false;
            if ( AdvertiseManager.Instance.IsReady )
            {
                AdvertiseManager.Instance.ShowFeaturedAd();
            }
        }

        ShowAdvertiseSolutionDialog();

		// The recommend dialog is skipped when the plugin reports the RNTS version.
		if( MELDATOPluginManager.IsRNTSVersion() == false )
		{
			ShowKakaoTalkDialog();
		}
	}

	public override void OnInactivate()
	{
		base.OnInactivate();
	}
	
	public void OnSelectedArea(GUIAreaInfo areaInfo)
	{
		if (true == CampaignListDialog.IsVisibleDialog() ||
		    true == MissionDialog.IsVisibleDialog() )
		{
			return;
		}

		if( null != m_locationSelectSound )
		{
			AudioSystem.Instance.PlayEffect(m_locationSelectSound);	
		}
		
		ActivateLocation(areaInfo);
	}

	private void ActivateLocation(GUIAreaInfo guiAreaInfo)
	{
		// A second selection of the current area opens its dialog; any other area becomes current,
		// and the crosshair moves to its helper's local position.
		if ( (null != m_curLocation) && (m_curLocation == guiAreaInfo) )
		{
			m_curLocation.OpenDialog();
		}
		else
		{
			m_curLocation = guiAreaInfo;
			if (null != m_crossHair)
			{
				m_crossHair.MoveTo( m_curLocation.AreaHelper.transform.localPosition );
			}
		}
		 
	}
	
    void ShowKakaoTalkDialog()
    {
        // Needs the plugin's availability, the 24-hour window from KakaoTalkDialog.IsAvailable and
        // an assigned prefab.
        if( MELDATOPluginManager.IsAvailableKakao() && 
            KakaoTalkDialog.IsAvailable() &&
            null != m_kakaoTalkPrefab )
		{
			m_kakaoTalkDialog = GameObject.Instantiate(m_kakaoTalkPrefab) as GameObject;
        }
    }

    void ShowAdvertiseSolutionDialog()
    {
        if (null != m_adSolutionPrefab && AdvertiseManager.Instance.IsReady )
        {
            m_adSolutionDialog = GameObject.Instantiate(m_adSolutionPrefab) as GameObject;
        }
    }

    void DestroyAdvertiseSolutionDialog()
    {
        if (null != m_adSolutionDialog)
        {
            GameObject.Destroy(m_adSolutionDialog);
            m_adSolutionDialog = null;
        }
    }
}
