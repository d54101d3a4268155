/*
 * Shows the end-of-mission reward, using the reward, grade and location reward-item list that
 * SetRewardInfo stores and Start reads. Start credits the scene's coins plus grade-adjusted bonus
 * coins, and fills the booty slots with identification tags and minerals. It also picks one random
 * reward item and sends every item to grant in a single request. The confirm button stays disabled
 * until that request succeeds or fails. OnOpened animates the rows and the grade badge in, and
 * closing broadcasts the exit-from-play-scene message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;

public class RewardDialog : SystemDialog
{
    public GameObject   m_identificationTagIconPrefab   = null;
    public GameObject   m_aliensInfoIconPrefab          = null;
    public TextMeshController m_acquiredCoinText;
    public TextMeshController m_bonusCoinText;
    public TextMeshController m_acquiredTotalText;

    public GameObject[] m_elements;
	public GameObject m_gradeGroup;
    public GameObject[] m_gradeList;
	public GameObject m_bootyEmpty;
	public GameObject[] m_bootyGroupSlot;
	public TextMeshController[] m_bootyQuantitySlot;

    public Transform m_iconTransform;
    public TextMeshController m_itemNameText;
    public UIButton m_confirmButton;
    
	private SceneInfo		m_sceneInfo = null;
    private Reward			m_reward = null;
    private RewardItems     m_rewardItems   = null;

    private int				m_bootyCount = 0;
    private int             m_grade = 0;

	public void SetRewardInfo(SceneInfo sceneInfo, Reward reward, int grade)
	{
		m_sceneInfo = sceneInfo;
		m_reward = reward;
		m_grade = grade;

        m_rewardItems       = RewardManager.Instance.GetRewardItemsInfo( sceneInfo.m_location );

        // Trial scenes count one grade higher (grade 2 becomes 3), which also raises the bonus
        // deduction in Start.
        if (m_sceneInfo != null && m_sceneInfo.m_type == SceneInfo.Type.TRIAL)
            m_grade++;
	}

    protected override void Awake()
    {
        base.Awake();

        // Rows start flattened on Y so OnOpened can grow them to full height; the grade group
        // starts at zero scale, with every badge hidden until OnOpened shows one.
        foreach (GameObject l in m_elements)
        {
            l.transform.localScale = new Vector3(1f, 0f, 1f);
        }

        m_gradeGroup.transform.localScale = Vector3.zero;
        for (int count = 0; count < m_gradeList.Length; ++count)
        {
            m_gradeList[count].SetActive(false);
        }
    }

    /// <summary>
    /// Fills the next free booty slot with a quantity label and an icon; the slot arrays need an
    /// entry for each item added.
    /// </summary>
    void AddItem( GameObject iconPrefab, string name, int quantity )
    {
        m_bootyGroupSlot[m_bootyCount].SetActive(true);
        m_bootyQuantitySlot[m_bootyCount].Text = string.Format("x {0:n0}", quantity);

        GameObject item = (GameObject)GameObject.Instantiate(iconPrefab, Vector3.zero, Quaternion.identity);
        if(null != item)
        {
            // The icon takes the dialog's layer and sits at -0.1 on Z inside its slot.
            item.layer      = gameObject.layer;
            item.transform.parent           = m_bootyGroupSlot[m_bootyCount].transform;
            item.transform.localScale       = Vector3.one;
            item.transform.localPosition    = new Vector3(0, 0, -0.1f);
        }

        m_bootyCount++;
    }

	// Use this for initialization
	protected override void Start()
    {
        base.Start();

        List<string>    itemList        = new List<string>();
        
        
        // Disabled until the item request returns.
        m_confirmButton.controlIsEnabled    = false;

        int acquiredBonusCoinCount  = 0;
        int acquiredTotalCoinCount  = 0;

        if (m_reward != null)
        	acquiredBonusCoinCount = m_reward.m_coin;

        // Each grade above 1 removes 10% of the bonus, truncated: 1000 coins at grade 3 becomes
        // 1000 - 200 = 800.
        if (m_grade > 1)
        {
            acquiredBonusCoinCount -= (int)(acquiredBonusCoinCount * ((m_grade - 1) * 0.1f));
        }

        PlayScene playScene         = Scene.CurInstance as PlayScene;
        m_acquiredCoinText.Text     = string.Format("{0:n0}", playScene.GetAcquiredCoins());
        m_bonusCoinText.Text        = string.Format("{0:n0}", acquiredBonusCoinCount);

        // The credited total is the adjusted bonus plus the coins collected in the scene.
        acquiredTotalCoinCount      = acquiredBonusCoinCount + playScene.GetAcquiredCoins();
        LocalPlayerInfo.Instance.AddCoin(acquiredTotalCoinCount);
        m_acquiredTotalText.Text    = string.Format("{0:n0}", acquiredTotalCoinCount);

        // All slots are hidden first, and AddItem re-enables one slot per reward.
        foreach(GameObject bootySlot in m_bootyGroupSlot)
        {
            bootySlot.SetActive(false);
        }

		if (null != Scene.CurInstance && Scene.CurInstance is PlayScene) {
            if(0 < playScene.GetIdentificationTagCount())
            {
                AddItem(m_identificationTagIconPrefab, TextManager.Instance.Get("IDENTIFICATION_TAG"), playScene.GetIdentificationTagCount());
            }

            if(0 < playScene.GetAcquiredMineralTable().Count)
            {
                foreach(KeyValuePair<string, int> mineral in playScene.GetAcquiredMineralTable())
                {
                    ItemInfo itemInfo       = ItemManager.Instance.GetItemInfo(mineral.Key);
                    if(null != itemInfo)
                    {
                        AddItem(itemInfo.GetSmallIconPrefab(), itemInfo.m_name, mineral.Value);

                        // Each unit becomes one id in the request, so 3 of a mineral adds its id 3
                        // times.
                        for (int count = 0; count < mineral.Value; ++count)
                            itemList.Add(mineral.Key);

                    }
                }
            }
		}

		// The empty marker shows only when no slot was filled.
		m_bootyEmpty.SetActive(0 == m_bootyCount);
        
        
        if (null != m_rewardItems && m_rewardItems.m_items.Count > 0 )
        {
            // Random.Range with int bounds excludes the upper bound, so any index in the list can
            // be picked.
            string refId = m_rewardItems.m_items[UnityEngine.Random.Range(0, m_rewardItems.m_items.Count)];
            ItemInfo itemInfo = ItemManager.Instance.GetItemInfo(refId);

            if (itemInfo != null)
            {
                itemList.Add(itemInfo.m_id);


                // 이름 개행처리
                string name = itemInfo.m_name;
                // Only the first line break is replaced by a space: "A\nB\nC" becomes "A B\nC".
                for (int i = 0; i < itemInfo.m_name.Length; i++)
                {
                    if (itemInfo.m_name[i] == '\n')
                    {
                        string newName = itemInfo.m_name.Remove(i, 1);
                        name = newName.Insert(i, " ");
                        break;
                    }
                }

                m_itemNameText.Text = name;
               

                GameObject item = (GameObject)GameObject.Instantiate(itemInfo.m_iconPrefab);
                item.transform.parent = m_iconTransform;
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                // The icon takes the layer of m_iconTransform's parent.
                item.layer = m_iconTransform.transform.parent.gameObject.gameObject.layer;
            }
        }

        // With nothing to grant, no request is sent and the success path runs directly, which
        // enables the confirm button.
        if (0 < itemList.Count)
        {
            Torlatra.Instance.RequestAddItemList(itemList, OnUpdateRewardSuccess, OnUpdateRewardFailed);
        }
        else
        {
            OnUpdateRewardSuccess();
        }


    }

    void OnUpdateRewardSuccess()
    {
        LocalPlayerInfo.Instance.UpdateInventory();
        m_confirmButton.controlIsEnabled    = true;
    }

    void OnUpdateRewardFailed(string error)
    {
        m_confirmButton.controlIsEnabled    = true;
        // The items shown were not added, so the server's error is shown.
        SystemConfirmDialog.ShowMessage(error);
    }

    protected override void OnOpened()
    {
        base.OnOpened();
        float _delay = 0.15f;
        // Row i starts growing after i times 0.15 s and takes 0.25 s, so four rows start at 0,
        // 0.15, 0.3 and 0.45 s.
        for (int i = 0; i < m_elements.Length; i++)
        {
            Hashtable p1 = new Hashtable();
            p1.Add("y", 1.0f);
            p1.Add("delay", i * _delay);
            p1.Add("time", 0.25f);
            p1.Add("easetype", "easeOutBack");
            iTween.ScaleTo(m_elements[i], p1);
        }

		// Badges are indexed from grade 1, so m_grade must lie between 1 and m_gradeList.Length.
		m_gradeList [m_grade - 1].SetActive (true);

        Hashtable p = new Hashtable();
        p.Add("x", 1.0f);
        p.Add("y", 1.0f);
        p.Add("z", 1.0f);
        // The grade group grows after 0.5 s plus one 0.15 s step per row: 0.5 + 4 × 0.15 = 1.1 s
        // for four rows.
        p.Add("delay", 0.5f + (m_elements.Length * _delay));
        p.Add("time", 0.25f);
        p.Add("easetype", "easeOutBack");
        iTween.ScaleTo(m_gradeGroup, p);
    }

    protected override void OnClosed()
    {
        Messenger.Broadcast(Message.MESSAGE_EXIT_FROM_PLAYSCENE, MessengerMode.DONT_REQUIRE_LISTENER);

        base.OnClosed();
    }

    void OnSelectedClose()
    {
        Close();
    }
}
