/*
 * Drives the filter tabs above a goods list. Each tab handler switches its radio button on and
 * asks the GoodsListController found in the scene to rebuild the list for one item group. Awake
 * registers the component as a static instance and caches the child scroll list. Start looks up
 * the controller, so filter calls made before Start, or when no controller exists, only set the
 * button. OnSelect maps a group value to the matching tab handler.
 */
using UnityEngine;

public class GoodsMainFilterDialog : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before the dialog wakes and after
    /// it is destroyed.
    /// </summary>
    private static GoodsMainFilterDialog s_instance;
    public UIRadioBtn m_cashButton;
    public UIRadioBtn m_ownedButton;
    public UIRadioBtn m_weaponButton;
    public UIRadioBtn m_armorButton;
    public UIRadioBtn m_tacticsButton;
    public UIRadioBtn m_etcButton;

    public exSpriteBorder m_background;

    private UIScrollList m_scrollList;
    private GoodsListController m_goodsListController;

    public static GoodsMainFilterDialog Instance
    {
        get
        {
            return s_instance;
        }
    }

    void RecalculateScrollViewableArea()
    {
        // Viewport x = 1 is the right screen edge; doubling its world x gives the full width when
        // the camera is centred on world x zero.
        Vector3 rightTopCorner = UIManager.instance.uiCameras[0].camera.ViewportToWorldPoint(Vector3.right);
        float gameScreenTotalWidth = rightTopCorner.x * 2.0f;

        // The list gets 65% of the screen width, e.g. a 10-unit-wide screen gives 6.5 viewable
        // units.
        float viewableWidth = gameScreenTotalWidth * 0.65f;

        m_scrollList.viewableArea = new Vector2(viewableWidth, m_scrollList.viewableArea.y);
        // Moves the list left by half its viewable width, e.g. to x = -3.25 for 6.5 units, while
        // keeping y and z.
        m_scrollList.transform.localPosition = new Vector3(viewableWidth * -0.5f, m_scrollList.transform.localPosition.y, m_scrollList.transform.localPosition.z);

        // The background is 50 units wider than the list, e.g. 56.5 for a 6.5 width.
        m_background.width = m_scrollList.viewableArea.x + 50.0f;
    }


    void Awake()
    {
        s_instance = this;
        // Caches the first UIScrollList found on this object or its children.
        m_scrollList = GetComponentInChildren<UIScrollList>();
    }

    void OnDestroy()
    {
        s_instance = null;
    }

    // Use this for initialization
    void Start ()
    {
        m_goodsListController = FindObjectOfType(typeof(GoodsListController)) as GoodsListController;
    }

    public void OnSelectOwned()
    {
        // Forcing the button on keeps the tab highlighted when the handler is reached through
        // OnSelect rather than a click.
        if (m_ownedButton.Value == false)
            m_ownedButton.Value = true;

        if (null != m_goodsListController)
        {
            // The owned tab requests the UNKNOWN group.
            m_goodsListController.UpdateGoodsList(ItemInfo.Group.UNKNOWN);
        }
    }

    public void OnSelectWeapon()
    {
        if (m_weaponButton.Value == false)
            m_weaponButton.Value = true;

        if (null != m_goodsListController)
        {
            m_goodsListController.UpdateGoodsList(ItemInfo.Group.WEAPON);
        }
    }

    public void OnSelectArmor()
    {
        if (m_armorButton.Value == false)
            m_armorButton.Value = true;

        if (null != m_goodsListController)
        {
            m_goodsListController.UpdateGoodsList(ItemInfo.Group.ARMOR);
        }
    }

    public void OnSelectTactics()
    {
        if (m_tacticsButton.Value == false)
            m_tacticsButton.Value = true;

        if (null != m_goodsListController)
        {
            m_goodsListController.UpdateGoodsList(ItemInfo.Group.TACTICS);
        }
    }

    public void OnSelectCash()
    {
        if (m_cashButton.Value == false)
            m_cashButton.Value = true;

        if (null != m_goodsListController)
        {
            m_goodsListController.UpdateGoodsList(ItemInfo.Group.CASH);
        }
    }

    public void OnSelectEtc()
    {
        if (m_etcButton.Value == false)
            m_etcButton.Value = true;

        if (null != m_goodsListController)
        {
            // The etc tab requests the PERMANENT group.
            m_goodsListController.UpdateGoodsList(ItemInfo.Group.PERMANENT);
        }
    }
    public void OnSelect(ItemInfo.Group filter)
    {
        // A group without a case leaves both the tabs and the list unchanged.
        switch (filter)
        {
            case ItemInfo.Group.CASH:
                OnSelectCash();
                break;
            case ItemInfo.Group.UNKNOWN:
                OnSelectOwned();
                break;
            case ItemInfo.Group.WEAPON:
                OnSelectWeapon();
                break;
            case ItemInfo.Group.ARMOR:
                OnSelectArmor();
                break;
            case ItemInfo.Group.TACTICS:
                OnSelectTactics();
                break;
            case ItemInfo.Group.PERMANENT:
                OnSelectEtc();
                break;
        }
    }
}
