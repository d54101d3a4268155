using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIAreaInfo : MonoBehaviour
{
	public Transform m_infoTransform = null;		// Reference of info transform
	public TextMeshController m_baseNameTextMesh = null;		// Text to display area name
	public TextMeshController m_nameTextMesh = null;		// Text to display area name
	public TextMeshController m_infoTextMesh = null;		// Text to display level info
	public TextMeshController m_dateTextMesh = null;		// Text to display date info
	
	private GUIAreaHelper m_areaHelper = null;		// Requester
	private AreaInfoDictionary.AreaInfo m_areaInfo = null;		// Area info
	private UIRadioBtn m_button = null;				// Reference of widget
	private MissionPanel m_missionPanel = null;
	
	public GUIAreaHelper AreaHelper { get { return m_areaHelper; } }

	private void Awake()
	{
		m_missionPanel = FindObjectOfType(typeof(MissionPanel)) as MissionPanel;

		// Widget
		m_button = GetComponentInChildren<UIRadioBtn>();
		m_button.AddValueChangedDelegate(OnButtonChanged);
	}
	
	private SceneInfo GetFirstSceneInfo(AreaInfoDictionary.AreaInfo areaInfo)
	{
		foreach(KeyValuePair<string, SceneInfo> pair in SceneInfoManager.Instance.m_table)
		{
			if(pair.Value.m_location.Equals(m_areaInfo.m_id))
			{
				return pair.Value;
			}
		}
		
		return null;
	}
	
	bool IsValidScene(AreaInfoDictionary.AreaInfo areaInfo)
	{
		SceneInfo sceneInfo = GetFirstSceneInfo(areaInfo);
		if(null == sceneInfo) return false;
		
		// Check level
		if(LocalPlayerInfo.Instance.Level < sceneInfo.m_requireLevel) return false;

		// Check cleared records
		TorlatraLocalUser.Record record = Torlatra.Instance.User.GetRecord(sceneInfo.m_id);
		if(null != record) return true;
		
		// Check requires scenes
		if(false == string.IsNullOrEmpty(sceneInfo.m_requireScene1)
			&& null == Torlatra.Instance.User.GetRecord(sceneInfo.m_requireScene1)) return false;
		if(false == string.IsNullOrEmpty(sceneInfo.m_requireScene2)
			&& null == Torlatra.Instance.User.GetRecord(sceneInfo.m_requireScene2)) return false;
		
		return true;
	}
	
	// Initialize method
	public void SetInfo(MissionPanel missionPanel, GUIAreaHelper area, AreaInfoDictionary.AreaInfo areaInfo)
	{
		m_missionPanel = missionPanel;
		// Store requester
		m_areaHelper = area;
		// Store area info to use
		m_areaInfo = areaInfo;
		// Set parent	
		transform.parent = area.transform;		// Set parent
		
		// Update area name
		m_baseNameTextMesh.Text = m_areaInfo.m_name;

		// Check available area
		if(IsValidScene(areaInfo))
		{
			m_baseNameTextMesh.SetColor(Color.green);
			m_infoTextMesh.SetColor(Color.green);
			m_infoTextMesh.Text = TextManager.Instance.Get("MISSION_POSSIBLE");
		}
		else
		{
			m_baseNameTextMesh.SetColor(Color.gray);
			m_infoTextMesh.SetColor(Color.red);
			m_infoTextMesh.Text = TextManager.Instance.Get("MISSION_IMPOSSIBLE");
		}
		
		// Update area name
		m_nameTextMesh.Text = m_areaInfo.m_name;
		m_dateTextMesh.Text = m_areaInfo.m_type.ToString();
		
		// Update information windows size to 0
		m_infoTransform.gameObject.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
	}
	
	// This method will be called when user click this widget
	public void OnActivated()
	{
		// Check widget value
		if(false == m_button.Value)
		{
			// Reverse value
			m_button.Value = true;
		}
		
		// Show info
		Hashtable args = new Hashtable();
		args.Add("x", 1.0f);
		args.Add("y", 1.0f);
		args.Add("time", 0.35f);
		args.Add("easetype", "easeOutBack");
		iTween.ScaleTo(m_infoTransform.gameObject, args);
	}
	
	// This method will be called when selection reseted
	public void OnInactivated()
	{
		// Stop showing info coroutine
		StopCoroutine("ShowInfo");
		
		Hashtable args = new Hashtable();
		args.Add("x", 0.0f);
		args.Add("y", 0.0f);
		args.Add("time", 0.35f);
		args.Add("easetype", "easeOutBack");
		iTween.ScaleTo(m_infoTransform.gameObject, args);
	}
	
	// Callback for value change
	private void OnButtonChanged(IUIObject obj)
	{
		UIRadioBtn button = obj as UIRadioBtn;
		if(true == button.Value)
		{
			OnActivated();
		}
		else
		{
			OnInactivated();
		}
	}
	
	private void OnSelected()
	{
		if(null != m_missionPanel)
		{
			m_missionPanel.OnSelectedArea(this);
		}
	}

	public void OpenDialog()
	{
		switch(m_areaInfo.m_type)
		{
		case SceneInfo.Type.CAMPAIGN:
			CampaignListDialog.Open(m_areaInfo, transform.position);
			break;
		case SceneInfo.Type.MISSION:
			{
				MissionDialog.Open(m_areaInfo, transform.position);
			}
			break;
		}
	}
}
