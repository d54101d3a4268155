/*
 * A scroll-list row that holds two goods slots, which the controller fills in order. Initialize
 * binds both slots to the controller and hides the second. Add places goods in the first free slot
 * and tells the caller whether to start a new row. ResetSlots empties the row so an in-place
 * refresh can reuse it.
 */
using UnityEngine;

public class GoodsGroup : ClippedListItemContainer
{
    public int m_index;
    public GoodsListItem m_slot1;
    public GoodsListItem m_slot2;
    
	GoodsListController m_controller;
    UIListItemContainer m_container;

    protected override void Awake()
    {
        base.Awake();
        m_container = GetComponent<UIListItemContainer>();
    }

    public void Initialize(int index, GoodsListController controller)
    {
        m_index = index;
        m_controller = controller;

        m_slot1.Initialize(m_controller);
        m_slot2.Initialize(m_controller);
        
		m_slot2.gameObject.SetActive(false);
    }

    public void ResetSlots()
    {
        m_slot1.ResetSlot();
        m_slot2.ResetSlot();
        m_slot2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns false only when the goods went into slot 2, which tells the caller the row is full
    /// and the next goods needs a new row. In every other case it returns true. ScanChildren runs
    /// after each add because slot 2 may just have been activated.
    /// </summary>
    public bool Add(Goods goods)
    {
        bool result = true;
        if (false == m_slot1.m_used)
        {
            m_slot1.Set(m_index, goods);   
        }
        else if (false == m_slot2.m_used)
        {
            // The slot 2 object is activated before Set, so its OnEnable runs while m_goods is
            // still null and returns early; Set then draws it.
            m_slot2.gameObject.SetActive(true);
            m_slot2.Set(m_index, goods);  
            result = false;
        }

        m_container.ScanChildren();

        return result;
    }

    public void UpdateInfo()
    {
        m_slot1.UpdateStatus();
        m_slot2.UpdateStatus();
    }

    public bool isContain(string goodsId)
    {
        if (m_slot1.IsSet(goodsId))
        {
            return true;
        }
        if (m_slot2.IsSet(goodsId))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when at least one slot holds goods; false only for a row with both slots empty.
    /// </summary>
    public bool IsAvailable()
    {
        if (!m_slot1.m_used && !m_slot2.m_used)
        {
            return false;
        }

        return true;
    }
}
