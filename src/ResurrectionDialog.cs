/*
 * Offers to revive the local player for SystemConfigure.RESURRECTION_COST bucks, or to give up.
 * Close does nothing until a handler sets m_selectedAction, so the dialog stays up until a choice
 * resolves. Reviving consumes bucks. On success the player is revived, an item is requested and
 * the dialog closes. On failure the player is offered a buck purchase, which retries the revive
 * once the balance covers the cost. Giving up, or a consume request that cannot start, sets
 * m_surrender so that closing broadcasts the exit message.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResurrectionDialog : SystemDialog
{
    public TextMeshController m_acquiredCoinText;
    public TextMeshController m_resurrectionButtonText;

    private bool             m_payForResullection   = false;
    private bool             m_surrender            = false;
    private Goods            m_requiredGoods        = null;

    private SceneInfo        m_sceneInfo            = null;
    private bool             m_selectedAction       = false;

	public void SetRewardInfo(SceneInfo sceneInfo, Reward reward)
	{
		m_sceneInfo = sceneInfo;
	}

    #region MonoBehaviour functions
    protected override void Awake()
    {
        base.Awake();

        m_isColseable               = true;
    }

	// Use this for initialization
	protected override void Start()
	{
		base.Start();

        int acquiredCoinCount       = 0;
        PlayScene playScene         = Scene.CurInstance as PlayScene;
        m_acquiredCoinText.Text     = string.Format("{0:n0}", playScene.GetAcquiredCoins());
        
        acquiredCoinCount           = playScene.GetAcquiredCoins();

        // Coins collected so far are banked as soon as the dialog opens, whether or not the player
        // revives, and taken off the scene's tally so that the reward does not pay them again.
        if (0 < acquiredCoinCount)
            LocalPlayerInfo.Instance.AddCoin(acquiredCoinCount);
        playScene.AddCoin(-acquiredCoinCount);

        m_resurrectionButtonText.Text = SystemConfigure.RESURRECTION_COST.ToString();
	}

    public override void Close()
    {
        // Ignored until a choice has been made.
        if (m_selectedAction == false)
            return ;

        // Play resumes only if the player is alive or has paid; a surrender closes without
        // resuming.
        if(true == LocalPlayer.Instance.IsLive() || true == m_payForResullection)
            PauseSystem.Resume();

        base.Close();
    }

    protected override void OnClosed()
    {
        // A surrender leaves the play scene once the dialog has closed.
        if(true == m_surrender)
        {
            Messenger.Broadcast(Message.MESSAGE_EXIT_FROM_PLAYSCENE, MessengerMode.DONT_REQUIRE_LISTENER);
        }

        base.OnClosed();
    }
    #endregion

    /// <summary>
    /// Handles the item request sent after paying. It refreshes the inventory and announces the
    /// item. If the item already sits in one of the four tactics slots, it broadcasts a tactics
    /// update; otherwise it equips the item into the first empty slot. If all four slots hold other
    /// items, the item stays unequipped.
    /// </summary>
    void OnUpdateRewardSuccess()
    {
        
		LocalPlayerInfo.Instance.UpdateInventory();

        Item item = LocalPlayerInfo.Instance.FindItemWithRefId("TA000100");
        if(null != item)
        {
            UIGenerator.Instance.ShowNotification(string.Format(TextManager.Instance.Get("SYSTEM_MESSAGE_SUPPLIED_ITEM"), item.m_info.m_name, 1), 2);
            for (int equip = 0; equip < 4; equip++)
            {
                if (item == LocalPlayerInfo.Instance.GetEquippedTacticsItem(equip))
                {
                    Messenger.Broadcast(Message.MESSAGE_LOCALPLAYER_UPDATE_TACTICS, MessengerMode.DONT_REQUIRE_LISTENER);
                    return;
                }
            }

            for (int equip = 0; equip < 4; equip++)
            {
                if (null == LocalPlayerInfo.Instance.GetEquippedTacticsItem(equip))
                {
                    LocalPlayerInfo.Instance.EquipItem(item.id, equip);
                    return;
                }
            }
        }
    }

    void OnUpdateRewardFailed(string error)
    {
        
    }

    void OnConsumeCompleted(int updated_buck)
    {
        MELDATOPluginManager.HideProgress();

        // Set before Close so that Close resumes play.
        m_payForResullection    = true;

        List<string> list = new List<string>();

        list.Add("TA000100");

        Torlatra.Instance.RequestAddItemList(list, OnUpdateRewardSuccess, OnUpdateRewardFailed);

        // Revives before closing; m_selectedAction must be set first, or Close returns without
        // closing.
        LocalPlayer.Instance.Resurrection();

        Messenger.Broadcast(Message.MESSAGE_UPDATE_BUCKS, MessengerMode.DONT_REQUIRE_LISTENER);

        m_selectedAction   = true;
        this.Close();
    }

    void OnConfirm()
    {
        m_selectedAction   = true;
        this.Close();
    }

    void OnPurchaseCompleted()
    {
        SystemProgressDialog.CloseMessage();
        // Retries the revive only if the purchase raised the balance to the cost; otherwise the
        // dialog stays open for another choice.
        if (LocalPlayerInfo.Instance.Buck >= SystemConfigure.RESURRECTION_COST)
        {
            this.OnSelectedResurrection();
        }
    }

    void _BuyBuck()
    {
        // Runs 0.5 s after OnBuyDefaultBuck through Invoke; if the purchase cannot start, the
        // progress message is closed.
        if (GoodsManager.Instance.BuyItem(this.m_requiredGoods.m_id, this.OnPurchaseCompleted) == false)
        {
            SystemProgressDialog.CloseMessage();
            return;
        }
    }

    void OnBuyDefaultBuck()
    {
        // If the default buck pack is not found, it calls Close, which takes effect only once a
        // choice has been made.
        m_requiredGoods = GoodsManager.Instance.Find("MELDATO_IA_050001");
        if (m_requiredGoods != null)
        {
            SystemProgressDialog.ShowMessage("SYSTEM_MESSAGE_PROGRESSING_BUY");
            this.Invoke("_BuyBuck", 0.5f);
        }
        else
        {
            Close();
        }
    }


    void OnBuyCancel()
    {

    }

    void OnConsumeFailed(string errorMessage)
    {
        MELDATOPluginManager.HideProgress();

        // Offers to buy bucks: confirming goes to OnBuyDefaultBuck, while cancelling leaves the
        // dialog open.
        SystemSelectDialog.ShowMessage("SYSTEM_ERROR_NOT_ENOUGH_BUCK_FOR_RESURRECTION", this.OnBuyDefaultBuck, this.OnBuyCancel );
    }

    void OnSelectedResurrection()
    {
        // A player who is already alive needs no payment; closing resumes play because IsLive is
        // true.
        if(true == LocalPlayer.Instance.IsLive())
        {
            m_selectedAction    = true;
            this.Close();

            return ;
        }

        MELDATOPluginManager.ShowProgress();

        // If the consume request cannot start, e.g. offline, the dialog closes without reviving
        // and the player leaves the scene as on surrender.
        if(false == Torlatra.Instance.ConsumeBuck(SystemConfigure.RESURRECTION_COST, OnConsumeCompleted, OnConsumeFailed))
        {
            MELDATOPluginManager.HideProgress();
            m_selectedAction    = true;
            m_surrender         = true;
            this.Close();
        }
    }

    void OnSelectedClose()
    {
        // Giving up: closing skips the resume unless the player is alive, and OnClosed broadcasts
        // the exit.
        m_selectedAction   = true;
        m_surrender        = true;

        this.Close();
    }
}
