/*
 * Fills one mission row: code, record text, grade markers, required level, an optional preview
 * model and the start button state. SetCampaign chooses text and colors from the user's records
 * and the player level. The start button calls back into the owning dialog with the stored scene.
 */
using UnityEngine;

public class CampaignListItem : ClippedListItemContainer
{
	public int				m_index;
	public UIButton			m_startButton;
	public TextMeshController	m_titleText;
	public TextMeshController	m_requiredLevelText;
    public TextMeshController	m_latestDateTimeText;
	public TextMeshController	m_snText;
    public exSprite			m_iconLock;
    public exSprite			m_iconUnlock;
	public Transform		m_previewTransform;

	public GameObject[]		m_grade = new GameObject[3];
	
	// locks
	[HideInInspector]
	public bool				m_lock			= false;

	// campaign items
	[HideInInspector]
	public SceneInfo		m_sceneInfo;

	// owner
	private CampaignListDialog	m_dialog;
	
	/*
	 * Set campaign information
	 */
	public void SetCampaign( CampaignListDialog dialog, int index, SceneInfo sceneInfo, GameObject previewPrefab )
	{
		m_dialog = dialog;
		
		m_index = index;
		
		m_sceneInfo = sceneInfo;
	
		m_snText.Text = TextManager.Instance.Get("MISSION_CODE") + " - " + m_sceneInfo.m_id;
	
		m_titleText.Text = string.Empty;
		
		m_lock = false;
		// Overwritten further down by the dialog's IsValidScene result.
		m_startButton.controlIsEnabled = !m_lock;

		if ( null != previewPrefab )
		{
			GameObject preview = Instantiate( previewPrefab ) as GameObject;
			
			preview.transform.parent		= m_previewTransform;
			preview.transform.localScale	= Vector3.one;
			preview.transform.localPosition = Vector3.zero;

			AddClippingTarget( preview );
		}

		foreach ( var grade in m_grade ) {
			// All markers start hidden; only a stored grade reveals some of them below.
			grade.SetActive(false);
		}

		bool validScene = dialog.IsValidScene(sceneInfo);

		// A prerequisite counts as missing only when its id is set and the user has no record for
		// it. Either missing prerequisite turns the text red.
		if (!string.IsNullOrEmpty(sceneInfo.m_requireScene1) && Torlatra.Instance.User.GetRecord(sceneInfo.m_requireScene1) == null ||
			!string.IsNullOrEmpty(sceneInfo.m_requireScene2) && Torlatra.Instance.User.GetRecord(sceneInfo.m_requireScene2) == null) {
			m_latestDateTimeText.Text = TextManager.Instance.Get("MISSION_REQUIRED_PREV_MISSION");
			m_latestDateTimeText.SetColor(Color.red);
		}
		else
		{
			TorlatraLocalUser.Record record = Torlatra.Instance.User.GetRecord(sceneInfo.m_id);
			
			if (record != null) {
				m_latestDateTimeText.Text = TextManager.Instance.Get( "MISSION_RECORD" ) + ": " + record.date.ToString("yyyy/MM/dd HH:mm");
				if (0 < record.grade) {
					// Lower grade values light more markers: grade 1 shows indices 0 to 2, and
					// grade 3 shows only index 0.
					for (int i = 0; i <= 3 - record.grade; i++) {
						m_grade[i].SetActive(true);
					}
				}
			} else {
				m_latestDateTimeText.Text = TextManager.Instance.Get( "MISSION_RECORD" ) + ": " + TextManager.Instance.Get("NONE");
			}
			m_latestDateTimeText.SetColor(Color.yellow);
		}

		if ( 0 < sceneInfo.m_requireLevel )
		{
			m_requiredLevelText.Text = TextManager.Instance.Get("REQUIRED_LEVEL") + ": " + sceneInfo.m_requireLevel;
		}
		else
		{
			m_requiredLevelText.Text = TextManager.Instance.Get("REQUIRED_LEVEL") + ": " + TextManager.Instance.Get("NONE");
		}

		// The button's final enabled state comes from the dialog's IsValidScene and replaces the
		// earlier m_lock value.
		m_startButton.controlIsEnabled = validScene;

		if ( LocalPlayerInfo.Instance.Level < sceneInfo.m_requireLevel )
		{
			m_requiredLevelText.SetColor( Color.red );
		}
		else
		{
			m_requiredLevelText.SetColor( Color.yellow );
		}
	}

	/*
	 * Start button event
	 */
	private void OnStartCampaign()
	{
		if ( null != m_dialog && null != m_sceneInfo )
		{
			// The scene is forwarded only when a SituationRoom exists in the scene.
			SituationRoom situationRoom = (SituationRoom)FindObjectOfType( typeof(SituationRoom) );
						
			if ( null != situationRoom )
			{
				m_dialog.OnSelectedScene( m_sceneInfo );
			}
		}
	}
}
