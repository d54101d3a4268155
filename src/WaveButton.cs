/*
 * One wave button. Initialize stores its page and scene, enables the button only for valid scenes,
 * and shows grade images from the player's record. A press calls SelectWave a quarter second
 * later, which passes the scene to the page.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class WaveButton : MonoBehaviour 
{
    public TextMeshController m_waveText;
    public GameObject[] m_gradeImages;
    private SceneInfo m_sceneInfo;
	private bool m_isValid;
	private int m_mapIndex;
	private UIButton m_button;
	private WaveListPageItem m_pageController;
	
	void Awake()
	{
		m_button = GetComponent<UIButton>();
		m_button.SetValueChangedDelegate(OnSelected);
	}

	public void Initialize(WaveListPageItem page, SceneInfo sceneInfo, UIScrollList listController, bool isValid)
	{
		m_pageController = page;
		m_sceneInfo = sceneInfo;
		m_isValid = isValid;
		
		m_button.controlIsEnabled = m_isValid;
        foreach (GameObject obj in m_gradeImages)
            obj.SetActive(false);

        TorlatraLocalUser.Record record = Torlatra.Instance.User.GetRecord(sceneInfo.m_id);
        if (record != null && record.grade > 0)
        {
            // Grades 1 and 2 light (4 minus grade) images: grade 1 shows images 0 to 2, grade 2
            // shows images 0 and 1, and grade 3 or higher shows none. m_gradeImages needs at least
            // three entries.
            for (int i = 0; record.grade <= 2 && i <= 3 - record.grade; i++)
            {
                m_gradeImages[i].SetActive(true);
            }
        }
    }

    void Start() 
	{
    }

	void SelectWave()
	{
		if (null != m_pageController)
		{
			m_pageController.OnSelectedScene( m_sceneInfo );
		}
	}
	
	public void OnSelected(IUIObject obj)
	{
		Invoke("SelectWave", 0.25f);
    }
}
