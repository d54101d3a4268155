/*
 * One row in the tactics shop list. SetItem stores the goods and the selection callback, puts a
 * small icon under the slot, and refreshes the quantity. UpdateStatus shows the quantity only for
 * owned items that are not unique. Selecting the row passes the stored goods to the callback,
 * which TacticsItemDialog sets to ShowOrderDialog.
 */
using UnityEngine;

public class TacticsListItem : ClippedListItemContainer
{
  public Goods m_goods;
  public TextMeshController m_quantityText;
  public Transform m_slotTransform;
  private GameObject m_icon;
  private Transform m_transform;
  private GameObject m_itemIcon;
  private System.Action<Goods> m_selectedHandler;


  public void SetItem(Goods goods, System.Action<Goods> selectedHandler)
  {
    m_goods = goods;
    m_selectedHandler = selectedHandler;

    // A missing icon prefab is only logged, and the row is still shown without an icon.
    GameObject iconPrefab = m_goods.m_item.GetSmallIconPrefab();
    if (null != iconPrefab)
    {
      m_icon = Object.Instantiate(iconPrefab, Vector3.zero, Quaternion.identity) as GameObject;
      if (null != m_icon)
      {
        m_icon.transform.parent = m_slotTransform;
        m_icon.transform.localScale = Vector3.one;
        m_icon.transform.localPosition = Vector3.zero;
        m_icon.layer = m_slotTransform.gameObject.layer;
      }
    }
    else
    {
      Debug.Log("INVALID ICON PREFAB - " + goods.m_item.m_name);
    }

    UpdateStatus();

  }

  public override void Start()
  {
    base.Start();

    // Start refreshes again, and UpdateStatus returns early when SetItem has not yet supplied
    // goods.
    UpdateStatus();
  }

  public void UpdateStatus()
  {
    if (m_goods == null)
      return;

    Item item = LocalPlayerInfo.Instance.FindItemWithRefId(m_goods.m_item.m_id);

    if (item == null)
    {
      m_quantityText.gameObject.SetActive(false);
    }
    else
    {
      // Unique items hide their count, since only one can be owned.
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
    if (m_selectedHandler != null)
      m_selectedHandler(m_goods);
  }
}
