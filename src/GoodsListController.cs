/*
 * Builds and refreshes the shop's goods list. GetFilteredGoodsList picks entries from
 * GoodsManager's table by item group and sorts them, and rows of two are filled through
 * GoodsGroup.Add. A filter change scales the list out with iTween, then a delayed rebuild
 * recreates every row and scales the list back in. Inventory-update messages only redraw the slots
 * already shown, while UpdateStatus(true) reuses the existing rows and adds or removes rows to
 * match the new list. The static Instance points at the live controller between Awake and
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One shop entry: the item it sells, how it is paid for, its numeric price and display text, and a
/// pack count that defaults to 1.
/// </summary>
public class Goods
{
    public enum ModeOfPayment
    {
        COIN,
        BUCK,
        CASH,
        _COUNT,
        _UNKNOWN,
    };

    public string m_id;
    public ItemInfo m_item;
    public ModeOfPayment m_payment;
    public float m_price;
    public int m_count = 1;
    public string m_priceText = string.Empty;
    public int m_index;
    public string m_productId;
};

[AddComponentMenu("[ElviRix]/Alien Shooter/GUI/GoodsListController")]
public class GoodsListController : MonoBehaviour
{
    public GameObject m_dialogPrefab;
    public GameObject m_itemPrefab;
    public ClippedScrollList m_scrollList;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; a controller that wakes later replaces an earlier
    /// one.
    /// </summary>
    private static GoodsListController s_instance = null;
    public static GoodsListController Instance
    {
        get { return s_instance; }
    }

    private UnityEngine.Camera m_uiCamera;
    private ItemInfo.Group m_befFilter;
    /// <summary>
    /// The current filter. It starts as WEAPON and is read by the parameterless UpdateGoodsList and
    /// by UpdateStatus(true).
    /// </summary>
    private ItemInfo.Group m_filter = ItemInfo.Group.WEAPON;

    void Awake()
    {
        s_instance = this;

        // The camera must be fetched here, before RecalculateScrollViewableArea reads it.
        m_uiCamera = UIManager.instance.rayCamera;

        RecalculateScrollViewableArea();
    }

    void Start()
    {
        Initialize();

        // This subscription is removed in OnDestroy, so no callback reaches a destroyed
        // controller.
        Messenger.AddListener("MESSAGE_INVENTORY_UPDATED", OnInventoryUpdated);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("MESSAGE_INVENTORY_UPDATED", OnInventoryUpdated);

        s_instance = null;
    }

    void OnInventoryUpdated()
    {
        UpdateStatus();
    }

    /// <summary>
    /// Sizes the list to 65% of the visible width and centres it horizontally. Viewport (1,0,0)
    /// gives the world x of the right edge, and doubling it gives the full width when the camera is
    /// centred on x = 0. Example: a right edge at 4.0 gives a width of 8.0, a viewable width of 5.2
    /// and a local x of -2.6.
    /// </summary>
    void RecalculateScrollViewableArea()
    {
        Vector3 topOnScreen = m_uiCamera.ViewportToWorldPoint(Vector3.right);
        float scrollViewWidth = topOnScreen.x * 2.0f;

        float decidedViewWidth = scrollViewWidth * 0.65f;
        m_scrollList.viewableArea = new Vector2(decidedViewWidth, m_scrollList.viewableArea.y);

        m_scrollList.transform.localPosition = new Vector3
        (
            decidedViewWidth * -0.5f,
            m_scrollList.transform.localPosition.y,
            m_scrollList.transform.localPosition.z
        );
    }

    /// <summary>
    /// Collapses the list's y scale to 0 over 0.5 s; UpdateGoodsList scales it back to 1 once the
    /// rows are rebuilt.
    /// </summary>
    void HideCurrentGoods()
    {
        Hashtable h = new Hashtable();
        h.Add("y", 0.0f);
        h.Add("time", 0.5f);
        h.Add("easetype", "easeInBack");
        iTween.ScaleTo(gameObject, h);
    }

    /// <summary>
    /// UNKNOWN selects only goods whose item the local player owns. PERMANENT selects PERMANENT
    /// items and also MINERAL items. Any other filter needs an exact group match. The result is
    /// sorted with goodsComparerWithIndex.
    /// </summary>
    List<Goods> GetFilteredGoodsList(ItemInfo.Group filter)
    {
        List<Goods> filterdGoodsList = new List<Goods>();
        foreach (KeyValuePair<string, Goods> element in GoodsManager.Instance.m_table)
        {
            if (filter == ItemInfo.Group.UNKNOWN)
            {                
                if (null == LocalPlayerInfo.Instance.FindItemWithRefId(element.Value.m_item.m_id))
                {
                    continue;
                }
                else
                {
                    filterdGoodsList.Add(element.Value);
                }
            }
            else if ((filter == ItemInfo.Group.PERMANENT) && (element.Value.m_item.m_group == ItemInfo.Group.MINERAL))
            {
                filterdGoodsList.Add(element.Value);
            }
            else if (element.Value.m_item.m_group == filter)
            {
                filterdGoodsList.Add(element.Value);
            }
        }

        if (0 < filterdGoodsList.Count)
        {
            filterdGoodsList.Sort(new GoodsManager.goodsComparerWithIndex());
        }
        return filterdGoodsList;
    }

    /// <summary>
    /// Full rebuild: ClearList(true) removes every row, then new rows are created from the prefab.
    /// Example: 5 goods give rows 0, 1 and 2, and row 2 holds only one item with its second slot
    /// hidden.
    /// </summary>
    void UpdateGoodsList()
    {
        List<Goods> filteredGoodsList = GetFilteredGoodsList(m_filter);

        m_scrollList.ClearList(true);

        if (0 < filteredGoodsList.Count)
        {
            int index = 0;
            GoodsGroup goodsGroup = null;

            foreach (Goods item in filteredGoodsList)
            {
                // A row is created whenever there is no open row, and index numbers the rows from
                // 0.
                if (null == goodsGroup)
                {
                    GameObject obj = Instantiate(m_itemPrefab) as GameObject;
                    goodsGroup = obj.GetComponent<GoodsGroup>();
                    goodsGroup.Initialize(index, this);
                    m_scrollList.AddItem(obj);

                    ++index;
                }

                // False means slot 2 was just filled, so the next goods opens a new row.
                if (false == goodsGroup.Add(item))
                {
                    goodsGroup = null;
                }
            }
        }

        // Reverses the hide tween from HideCurrentGoods.
        Hashtable h = new Hashtable();
        h.Add("y", 1.0f);
        h.Add("time", 0.5f);
        h.Add("easetype", "easeOutBack");
        iTween.ScaleTo(gameObject, h);
    }

    /// <summary>
    /// Selecting the current filter again is ignored once the list holds rows. Otherwise the list
    /// scales out, and the 0.6 s delay lets the 0.5 s hide tween finish before rebuilding.
    /// </summary>
    public void UpdateGoodsList(ItemInfo.Group filter)
    {
        // Picking the current filter again while no rows exist still rebuilds, so the first
        // selection after start always fills the list.
        if (m_filter == filter && 0 < m_scrollList.Count)
        {
            return;
        }

        // Without a GoodsManager nothing changes, not even m_filter.
        if (null == GoodsManager.Instance)
        {
            return;
        }

        HideCurrentGoods();

        // Stored before the delayed call so that the rebuild reads the new filter.
        m_filter = filter;

        Invoke("UpdateGoodsList", 0.6f);
    }

    /// <summary>
    /// Applies the start filter through the filter dialog. UNKNOWN opens the owned view. Any other
    /// default is used once and then reset to UNKNOWN, so the next opening shows owned goods.
    /// GoodsMainFilterDialog.Instance must already exist when Start runs.
    /// </summary>
    public void Initialize()
    {
        if (StorePanel.DefaultFilter == ItemInfo.Group.UNKNOWN)
        {
            GoodsMainFilterDialog.Instance.OnSelectOwned();
        }
        else
        {
            GoodsMainFilterDialog.Instance.OnSelect(StorePanel.DefaultFilter);
            StorePanel.DefaultFilter = ItemInfo.Group.UNKNOWN;
        }
    }

    public void ScrollTo(int index)
    {
    }

    /// <summary>
    /// With reset, existing rows are refilled in order, missing rows are created and extra rows are
    /// removed. Example: 4 rows and 5 filtered goods reuse rows 0 to 2 and remove row 3. Without
    /// reset, each row only redraws its slots.
    /// </summary>
    public void UpdateStatus(bool reset)
    {
        if (reset)
        {
            List<Goods> filteredGoodsList = GetFilteredGoodsList(m_filter);

            int index = 0;
            GoodsGroup goodsGroup = null;

            foreach(Goods item in filteredGoodsList)
            {
                if (null == goodsGroup)
                {
                    if (index < m_scrollList.Count)
                    {
                        IUIListObject obj = m_scrollList.GetItem(index);
                        goodsGroup = obj.gameObject.GetComponent<GoodsGroup>();
                        // ResetSlots destroys the old icons and hides slot 2 before the row is
                        // refilled.
                        goodsGroup.ResetSlots();
                    }
                    else
                    {
                        GameObject obj = Instantiate(m_itemPrefab) as GameObject;
                        goodsGroup = obj.GetComponent<GoodsGroup>();
                        goodsGroup.Initialize(index, this);
                        m_scrollList.AddItem(obj);
                    }

                    ++index;
                }

                if (false == goodsGroup.Add(item))
                {
                    // A row is re-clipped as soon as it fills. A half-filled last row relies on
                    // the list-wide UpdateClipping below.
                    goodsGroup.UpdateClipping();
                    goodsGroup = null;
                }
            }

            // At this point index is the number of rows in use. Rows are removed from the end
            // until the count matches, and an empty filtered list removes them all.
            while (index < m_scrollList.Count)
            {
                m_scrollList.RemoveItem(m_scrollList.Count-1, true);
            }

            m_scrollList.UpdateClipping();
        }
        else
        {
            for(int i=0; i<m_scrollList.Count; ++i)
            {
                IUIListObject obj = m_scrollList.GetItem(i);
                GoodsGroup goodsGroup = obj.gameObject.GetComponent<GoodsGroup>();
                goodsGroup.UpdateInfo();
            }
        }
    }

    /// <summary>
    /// Redraws only, without rebuilding rows; this is the path used for inventory-update messages.
    /// </summary>
    public void UpdateStatus()
    {
        UpdateStatus(false);
    }

    /// <summary>
    /// Spawns an order dialog for the chosen goods. If the prefab or its GoodsOrderDialog is
    /// missing, nothing is shown.
    /// </summary>
    public void ShowOrderDialog(GameObject baseObject, Goods goods, Rect rect)
    {
        GameObject obj = Instantiate(m_dialogPrefab) as GameObject;
        if (null != obj)
        {
            GoodsOrderDialog dialog = obj.GetComponent<GoodsOrderDialog>();
            if (null != dialog)
            {
                dialog.Initialize(baseObject, goods, rect);
            }
        }
    }

    private class goodsComparer : IComparer<Goods>
    {
        public int Compare(Goods g1, Goods g2)
        {
            return g1.m_id.CompareTo(g2.m_id);
        }
    }
}
