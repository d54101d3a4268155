/*
 * Full-screen shop dialog that lists tactics goods and shows the coin and buck balances. Awake
 * records the single open instance, lays out the list and balance texts to the screen width, and
 * subscribes to the tactics update message. Start fills the list only when the session is valid.
 * Selecting a row calls ShowOrderDialog, which opens a SimpleItemInfoDialog. Purchases there
 * broadcast the tactics update, and UpdateInfo then refreshes the balances and each row.
 */
using System.Collections.Generic;
using UnityEngine;

public class TacticsItemDialog : SystemDialog 
{
  public TextMeshController m_coinText;
  public TextMeshController m_buckText;
  public GameObject m_listItemPrefab;
  public UIScrollList m_scrollList;
  public GameObject m_itemInfoDialogPrefab;

  private static TacticsItemDialog s_instance = null;
  public  static bool IsOpened
  {
    // s_instance is set in Awake and cleared in OnClosed, so this reports whether a dialog has
    // been opened and not yet closed.
    get { return null != s_instance; }
  }

  protected override void Awake()
  {
    base.Awake();
    s_instance = this;

    Vector2 screenSize = UIGenerator.Instance.GetScreenSize(gameObject.layer);
    m_scrollList.viewableArea.x = screenSize.x;
    // Puts the coin text 50 units in from the left edge and the buck text 50 units in from the
    // right.
    m_coinText.transform.localPosition = new Vector3(screenSize.x * -0.5f + 50.0f, m_coinText.transform.localPosition.y, m_coinText.transform.localPosition.z);
    m_buckText.transform.localPosition = new Vector3(screenSize.x * 0.5f - 50.0f, m_buckText.transform.localPosition.y, m_buckText.transform.localPosition.z);

    Messenger.AddListener(Message.MESSAGE_LOCALPLAYER_UPDATE_TACTICS, UpdateInfo);
  }

  protected override void OnDestroy()
  {
    // The unsubscribe pairs with the AddListener in Awake, so a destroyed dialog is no longer
    // called back.
    Messenger.RemoveListener(Message.MESSAGE_LOCALPLAYER_UPDATE_TACTICS, UpdateInfo);

    base.OnDestroy();
  }

  protected override void Start()
  {
    base.Start();

    // The "n0" format adds group separators and no decimals, so 12345 becomes "12,345" under an
    // English culture.
    m_coinText.Text = string.Format("{0:n0}", LocalPlayerInfo.Instance.Coin);
    m_buckText.Text = string.Format("{0:n0}", LocalPlayerInfo.Instance.Buck);

    if (Torlatra.Instance.IsValidSession == true)
    {
      UpdateItemList();
    }
    else
    {
      UIGenerator.Instance.ShowNotification(TextManager.Instance.Get("SYSTEM_INVALID_SESSION"));
    }
  }

  protected override void OnClosed()
  {
    base.OnClosed();

    s_instance = null;
  }

  void UpdateItemList()
  {
    // Clears old rows first, so calling this again rebuilds the list instead of adding duplicate
    // rows.
    m_scrollList.ClearList(true);

    List<Goods> list = GoodsManager.Instance.FindGoodsOfType(ItemInfo.Group.TACTICS);

    // Sorts with GoodsManager's comparer before the rows are created, so row order follows that
    // comparer.
    list.Sort(new GoodsManager.goodsComparerWithIndex());

    foreach (Goods item in list)
    {
      IUIListObject wrapper = m_scrollList.CreateItem(m_listItemPrefab);

      if (wrapper != null)
      {
        TacticsListItem newItem = wrapper.gameObject.GetComponent<TacticsListItem>();

        if (null != newItem)
        {
          newItem.SetItem(item, ShowOrderDialog);
        }
      }
    }
  }

  void UpdateInfo()
  {
    m_coinText.Text = string.Format("{0:n0}", LocalPlayerInfo.Instance.Coin);
    m_buckText.Text = string.Format("{0:n0}", LocalPlayerInfo.Instance.Buck);

    // Updates the existing rows in place instead of rebuilding the list.
    for (int i = 0; i < m_scrollList.Count; i++)
    {
      IUIListObject wrapper = m_scrollList.GetItem(i);

      if (wrapper != null)
      {
        TacticsListItem item = wrapper.gameObject.GetComponent<TacticsListItem>();

        if (null != item)
        {
          item.UpdateStatus();
        }
      }
    }
  }

  public void ShowOrderDialog(Goods goods)
  {
    GameObject dialogInstance = Object.Instantiate(m_itemInfoDialogPrefab) as GameObject;
    if (null != dialogInstance)
    {
      SimpleItemInfoDialog dialog = dialogInstance.GetComponent<SimpleItemInfoDialog>();
      if (null != dialog )
        dialog.Initialize(goods);
    }
  }
  void OnSelectedClose()
  {
    Close();
  }
}
