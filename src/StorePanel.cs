/*
 * The store screen panel. On enable it regenerates the hero mannequin preview and, when the
 * network is reachable, creates the goods filter and goods list from prefabs. Without network it
 * shows an error whose confirm returns to the previous panel. DefaultFilter is a static value that
 * GoodsListController.Initialize reads once and resets. Inactivation destroys the created objects
 * and resets the preview.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class StorePanel : Panel
{
    public GameObject m_goodsListFilterPrefab;
    public GameObject m_goodsListPrefab;

    /// <summary>
    /// UNKNOWN stands for the owned-goods view.
    /// </summary>
    static ItemInfo.Group s_defaultFilter = ItemInfo.Group.UNKNOWN;
    public static ItemInfo.Group DefaultFilter
    {
        get { return s_defaultFilter; }
        set { s_defaultFilter = value; }
    }

    HeroPreviewStage m_heroPreview;

    GameObject m_goodsListFilter;
    GameObject m_goodsList;
    GoodsMainFilterDialog m_goodsFilterDialog;

    protected override void OnEnable()
    {
        base.OnEnable();

        // Removed again in OnDisable.
        Messenger.AddListener(Message.SET_PLAYER_GENDER, OnUpdatePlayerCharacter);

        m_heroPreview = (HeroPreviewStage)FindObjectOfType(typeof(HeroPreviewStage));

        OnUpdatePlayerCharacter();

        if (!Torlatra.IsNetworkReachable())
        {
            SystemConfirmDialog.ShowMessage("NETWORK_ERROR_01", new System.Action(OnReturnToPreviousPanel));
        }
        else
        {
            m_goodsListFilter = InstantiatePrefab(m_goodsListFilterPrefab);
            m_goodsFilterDialog = m_goodsListFilter.GetComponent<GoodsMainFilterDialog>();
            m_goodsList = InstantiatePrefab(m_goodsListPrefab);
        }
    }

    protected override void OnDisable()
    {
        if (null != LocalMannequin.Instance)
        {
            Destroy(LocalMannequin.Instance.gameObject);
            LocalMannequin.Instance = null;
        }

        Messenger.RemoveListener(Message.SET_PLAYER_GENDER, OnUpdatePlayerCharacter);

        base.OnDisable();
    }


    public override void OnActivate()
    {
        base.OnActivate();
    }


    public override void OnInactivate()
    {
        base.OnInactivate();

        // Cleared first so that SetGoodsFilter does nothing after inactivation.
        m_goodsFilterDialog = null;

        if (null != m_goodsListFilter)
        {
            Destroy(m_goodsListFilter);
        }

        if (null != m_goodsList)
        {
            Destroy(m_goodsList);
        }

        if (null != m_heroPreview)
        {
            m_heroPreview.ResetMannequin();
        }
    }

    /// <summary>
    /// Forwards the filter to the dialog; does nothing when no dialog was created.
    /// </summary>
    public void SetGoodsFilter(ItemInfo.Group filter)
    {
        if (null != m_goodsFilterDialog)
        {
            m_goodsFilterDialog.OnSelect(filter);
        }
    }

    /// <summary>
    /// Replaces any existing mannequin with one freshly generated for the current player and hands
    /// it to the preview. This runs on enable and on each gender change.
    /// </summary>
    void OnUpdatePlayerCharacter()
    {
        if(null != LocalMannequin.Instance)
        {
            Destroy(LocalMannequin.Instance.gameObject);
            LocalMannequin.Instance = null;
        }

        HeroGenerator.Instance.GenerateMannequin(LocalPlayerInfo.Instance);

        if (null != m_heroPreview && null != LocalMannequin.Instance)
        {
            m_heroPreview.SetMannequin(LocalMannequin.Instance.gameObject, false);
        }
    }
}
