/*
 * Holds references to an item prefab, a scroll list and a cover sprite, and exposes s_instance
 * through the static Instance property.
 */
using UnityEngine;

public class TacticsItemListController : MonoBehaviour
{
  public GameObject m_itemPrefab;
  public UIScrollList m_scrollList;
  public exSprite m_cover;

  private static TacticsItemListController s_instance = null;
  public static TacticsItemListController Instance
  {
    get { return s_instance; }
  }

}
