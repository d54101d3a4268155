/*
 * Lists active mission texts, each a spawned text object keyed by its text id. Static calls add
 * and remove items through the single live viewer. On every FixedUpdate, each item rebuilds its
 * line from the localized string and its current FsmInt values, so changed values show without
 * adding the item again. Items stack downward from m_basePosition; the frame shows when the first
 * item arrives and hides when the last one leaves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;

public class MissionViewer : InteractiveFrame
{
    public class MissionViewerItem
    {
        public TextMeshController m_textMesh = null;
        public string m_missionTextId = null;
        public FsmInt[] m_parameter = null;

        public void Update()
        {

            string output = string.Empty;

            string text = TextManager.Instance.Get(m_missionTextId);

            // Formats only when the text is non-empty, at least one parameter exists and the text
            // contains a '{'; otherwise the raw text is shown. For example, "Kill {0}/{1}" with
            // values 3 and 10 gives "Kill 3/10".
            if (string.IsNullOrEmpty(text) == true || this.m_parameter == null ||
                0 >= this.m_parameter.Length || 0 > text.IndexOf('{') == true)
                output = text;
            else
            {
                try
                {
                    object[] convertedParameter = new object[this.m_parameter.Length];

                    for (int count = 0; count < this.m_parameter.Length; ++count)
                        convertedParameter[count] = this.m_parameter[count].Value;

                    output = string.Format(text, convertedParameter);
                }
                catch (Exception exception)
                {
                    // On a format error the exception is logged and output stays empty, so the
                    // line is blank for that update.
                    Debug.LogError(exception.ToString());
                }
            }

            m_textMesh.Text = output;
        }
    }

    /// <summary>
    /// Vertical gap between stacked items, in world units.
    /// </summary>
    private const float     NOTI_HEIGHT             = 24.0f;

    private static MissionViewer s_instance   = null;

    public GameObject                 m_itemPrefab            = null;
    public Transform                  m_basePosition          = null;

    private Dictionary<string, MissionViewerItem>   m_itemTable = new Dictionary<string, MissionViewerItem>();

    /// <summary>
    /// Calls are dropped while no viewer exists.
    /// </summary>
    public static void Add(string textId, FsmInt[] parameter)
    {
        if(null == s_instance)
            return;

        s_instance.AddMission(textId, parameter);
    }

    public static void Add(string textId)
    {
        if (null == s_instance)
            return;

        s_instance.AddMission(textId, null);
    }

    public static void Remove(string textId)
    {
        if (null == s_instance)
            return;

        s_instance.RemoveMission(textId);
    }

    #region MonoBehaviour functions
    protected override void Awake()
    {
        base.Awake();
        s_instance              = this;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        s_instance        = null;

        base.OnDestroy();
    }

    void FixedUpdate()
    {
        foreach(KeyValuePair<string, MissionViewerItem> missionText in m_itemTable)
        {
            missionText.Value.Update();
        }
    }
    #endregion

    #region InteractiveFrame override
    /// <summary>
    /// The frame stays hidden while there are no items.
    /// </summary>
    public override void Show()
    {
        if(0 < m_itemTable.Count)
            base.Show();
    }

    protected override void OnCompletedShow()
    {
        base.OnCompletedShow();

        UpdateAlignment();
    }
    #endregion

    void UpdateAlignment()
    {
        if(0 < m_itemTable.Count)
        {
            // Starts at the base's world position and moves each following item 24 units lower,
            // tweening each over half a second, in the dictionary's enumeration order.
            Vector3 position    = this.m_basePosition.position;

            foreach(KeyValuePair<string, MissionViewerItem> missionText in m_itemTable)
            {
                iTween.MoveTo(missionText.Value.m_textMesh.gameObject, position, 0.5f);
                position.y -= NOTI_HEIGHT;
            }
        }
    }

    public void AddMission(string textId, FsmInt[] parameter)
    {
        GameObject itemObject       = (GameObject)GameObject.Instantiate(this.m_itemPrefab);
        if(null == itemObject)
            return ;

        MissionViewerItem item      = new MissionViewerItem();

        itemObject.transform.parent     = this.m_basePosition;
        itemObject.transform.localPosition  = Vector3.zero;
        item.m_textMesh                 = itemObject.GetComponent<TextMeshController>();
        item.m_missionTextId            = textId;
        item.m_parameter                = parameter;

        // Dictionary.Add throws if the same textId is added twice.
        this.m_itemTable.Add(textId, item);

        // A hidden frame is shown, and OnCompletedShow lays out its items; a frame that is already
        // visible realigns them now.
        if(false == IsVisible)
            this.Show();
        else
            UpdateAlignment();
    }

    public void RemoveMission(string textId)
    {
        // Unknown ids are ignored.
        if(false == m_itemTable.ContainsKey(textId))
            return ;

        MissionViewerItem item      = m_itemTable[textId];

        m_itemTable.Remove(textId);

        GameObject.Destroy(item.m_textMesh.gameObject);

        // Closes the gap left by the removed item; the frame then hides if no items remain.
        UpdateAlignment();

        if(true == IsVisible && 0 >= m_itemTable.Count)
            this.Hide();
    }
}
