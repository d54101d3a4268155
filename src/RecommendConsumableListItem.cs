/*
 * A clipped list cell for one recommended goods entry. SetItem stores the goods and a selection
 * callback and spawns the item icon under the slot. UpdateStatus shows the owned quantity for
 * non-unique items. Selecting the cell passes its goods to the callback.
 */
using UnityEngine;

public class RecommendConsumableListItem : ClippedListItemContainer
{
    public Goods m_goods;
    public TextMeshController m_quantityText;
    public Transform m_slotTransform;

    private GameObject m_icon;

    private Transform m_transform;

    private GameObject m_itemIcon;

    /// <summary>
    /// May be null, in which case selection does nothing.
    /// </summary>
    private System.Action<Goods> m_selectedHandler;

    public void SetItem(Goods goods, System.Action<Goods> selectedHandler)
    {
        m_goods = goods;
        m_selectedHandler = selectedHandler;

        if (null != m_goods.m_item.m_iconPrefab)
        {
            m_icon = Instantiate(m_goods.m_item.m_iconPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            if (null != m_icon)
            {
                m_icon.transform.parent = m_slotTransform;
                m_icon.transform.localScale = Vector3.one;
                m_icon.transform.localPosition = Vector3.zero;
                m_icon.layer = m_slotTransform.gameObject.layer;
            }
        }

        UpdateStatus();
    }

    public override void Start()
    {
        base.Start();

        // Refreshes again on Start; if SetItem has not run yet, UpdateStatus returns at once.
        UpdateStatus();
    }

    /// <summary>
    /// The quantity is hidden when the item is not owned or is unique; otherwise it shows the owned
    /// quantity.
    /// </summary>
    public void UpdateStatus()
    {
        if (m_goods == null) return;

        Item item = LocalPlayerInfo.Instance.FindItemWithRefId(m_goods.m_item.m_id);
        if (item == null)
        {
            m_quantityText.gameObject.SetActive(false);
        }
        else
        {
            if (item.m_info.IsUniqueType())
            {
                m_quantityText.gameObject.SetActive(false);
            }
            else
            {
                m_quantityText.gameObject.SetActive(true);
                m_quantityText.Text = item.Quantity.ToString();
            }
        }
    }

    void OnSelected()
    {
        if (null != m_selectedHandler)
        {
            m_selectedHandler(m_goods);
        }
    }

};
