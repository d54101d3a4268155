/*
 * Shows one store item (a Goods) with its name, description, price, currency balances, attributes
 * and weapon stat bars, and runs its purchase. Initialize stores the scene and goods, rebuilds the
 * icon and fills the labels through UpdateStatus. A buy tap goes through OnSelectedBuy. That
 * either queues _Buy after a progress message or, when the balance is short, offers a currency
 * pack that BuyCashItem and _BuyCashItem buy before OnPurchaseCashCompleted retries. The buy and
 * touch buttons stay disabled while a purchase is pending. Close reactivates the scene trigger, so
 * Initialize must run before the dialog can close.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemRecommandDialog : Dialog
{
    public		Goods		m_goods;
    public    TextMeshController  m_nameText;
    public    TextMeshController  m_descText;
    public    TextMeshController  m_priceText;
    public    TextMeshController  m_blinkTouchText;
    public    TextMeshController  m_coinText;
    public    TextMeshController  m_buckText;
    public    GameObject  m_weaponInfoGroup;
	public	  TextMeshController					m_attrNameText;
    public    TextMesh                      m_attrValueText;
    public    exSprite    m_iconCoins;
    public    exSprite    m_iconBucks;
    public    exSpriteBorder  m_weaponReload;
    public    exSpriteBorder  m_weaponFrequency;
    public    Transform     m_slotTransform;
    public    UIButton      m_buyButton;
    public    UIButton      m_touchButton;

    /// <summary>
    /// Icon instance living under m_slotTransform; Initialize destroys the previous one, so
    /// reopening the dialog for other goods leaves only one icon.
    /// </summary>
    private   GameObject    m_icon;

    private   PlayScene     m_scene;
    private   SceneInfo     m_sceneInfo;

    /// <summary>
    /// Full widths of the two stat bars, captured in Awake. UpdateInfo scales from these rather
    /// than from the current width, so repeated updates don't shrink the bars cumulatively.
    /// </summary>
    private   float         m_defWeaponFrequencyWidth;
    private   float         m_defWeaponReloadWidth;

    override protected void Awake()
    {
        base.Awake();

        m_defWeaponFrequencyWidth = m_weaponFrequency.width;
        m_defWeaponReloadWidth = m_weaponReload.width;

        // Places the balances 50 units inside the left and right screen edges, measured from the
        // parent's centre: with a screen width of 960 the coin text sits at x = -430 and the buck
        // text at x = 430.
        Vector2 screenSize = UIGenerator.Instance.GetScreenSize(gameObject.layer);
        m_coinText.transform.localPosition = new Vector3(screenSize.x * -0.5f + 50.0f, m_coinText.transform.localPosition.y, m_coinText.transform.localPosition.z);
        m_buckText.transform.localPosition = new Vector3(screenSize.x * 0.5f - 50.0f, m_buckText.transform.localPosition.y, m_buckText.transform.localPosition.z);
    }

    public void Initialize(PlayScene scene, Goods goods)
    {
        m_scene = scene;
        m_sceneInfo = scene.SceneInfo;
        m_goods = goods;

        // Turns every child control back on, since an earlier purchase attempt can leave the buy
        // and touch buttons disabled.
        AutoSpriteControlBase[] refreshs = GetComponentsInChildren<AutoSpriteControlBase>();
        foreach (AutoSpriteControlBase refresh in refreshs)
            refresh.controlIsEnabled = true;

        if( null != m_icon )
        {
            GameObject.Destroy( m_icon );
            m_icon = null;
        }  
        if( null != m_goods.m_item.m_iconPrefab )
        {
            // The icon is parented to the slot at unit scale and zero local offset, and takes the
            // slot's layer so the camera that draws the slot also draws the icon.
            m_icon = GameObject.Instantiate( m_goods.m_item.m_iconPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
            if( null != m_icon)
            {
                m_icon.transform.parent = m_slotTransform;
                m_icon.transform.localScale = Vector3.one;
                m_icon.transform.localPosition = Vector3.zero;
                m_icon.layer = m_slotTransform.gameObject.layer;
            }
        }

        UpdateStatus();
    }

    void UpdateInfo()
    {
		// The "n0" format prints grouped digits with no decimals, for example 12345 as "12,345"
		// under a culture that uses commas.
		m_coinText.Text = string.Format("{0:n0}", LocalPlayerInfo.Instance.Coin);
        m_buckText.Text = string.Format("{0:n0}", LocalPlayerInfo.Instance.Buck);
        
        string displayName = m_goods.m_item.m_name;
        // Only the first newline in the name becomes a space, so "Heavy\nRifle" displays as "Heavy
        // Rifle"; any later newlines stay.
        for (int strIdx = 0; strIdx < m_goods.m_item.m_name.Length; strIdx++)
        {
            if (m_goods.m_item.m_name[strIdx] == '\n')
            {
                string tmpName = m_goods.m_item.m_name.Remove(strIdx, 1);
                displayName = tmpName.Insert(strIdx, " ");
                break;
            }
        }
        m_nameText.Text = displayName;
        // CASH and BUCK goods get the orange name colour; every other payment mode gets the pale
        // cyan one.
        if (m_goods.m_payment == Goods.ModeOfPayment.CASH)
            m_nameText.SetColor(new Color(1.0f, 0.53f, 0.0f));
        else
            if (m_goods.m_payment == Goods.ModeOfPayment.BUCK)
                m_nameText.SetColor(new Color(1.0f, 0.53f, 0.0f));
            else
                m_nameText.SetColor(new Color(0.86f, 1.0f, 1.0f));
        
        m_descText.Text = m_goods.m_item.m_desc;
		if( m_goods.m_item.m_group == ItemInfo.Group.ARMOR ||
			m_goods.m_item.m_group == ItemInfo.Group.WEAPON )
		{
			if (m_goods.m_item.m_group == ItemInfo.Group.ARMOR)
				m_weaponInfoGroup.SetActive( false );
			else
			{
				m_weaponInfoGroup.SetActive(true); 
				// A WEAPON group item is cast to WeaponInfo, so weapon goods must carry a
				// WeaponInfo. Frequency fills its bar in proportion to MAX_FREQUENCY, while reload
				// is inverted so a shorter reload time draws a longer bar.
				WeaponInfo weaponInfo = m_goods.m_item as WeaponInfo;
				m_weaponFrequency.width = weaponInfo.Frequency / WeaponInfo.MAX_FREQUENCY * m_defWeaponFrequencyWidth;
				m_weaponReload.width = (1.0f - weaponInfo.ReloadTime / WeaponInfo.MAX_RELOADTIME) * m_defWeaponReloadWidth;
			}
		}
		else
		{
			m_weaponInfoGroup.SetActive( false );
		}

        m_priceText.gameObject.SetActive(true);
        m_priceText.Text = m_goods.m_priceText;
        // Only COIN and BUCK show a currency icon; any other mode, such as CASH, shows the price
        // text alone.
        if (m_goods.m_payment == Goods.ModeOfPayment.COIN)
        {
            m_iconCoins.enabled = true;
            m_iconBucks.enabled = false;
        }
        else
            if (m_goods.m_payment == Goods.ModeOfPayment.BUCK)
            {
                m_iconBucks.enabled = true;
                m_iconCoins.enabled = false;
            }
            else
            {
                m_iconCoins.enabled = false;
                m_iconBucks.enabled = false;
            }
	}

	void UpdateAttributes()
	{
		List<Attr> attrs = null;
		attrs = m_goods.m_item.m_attributes;
		
		string attrNameText	= string.Empty;
		string attrValText	= string.Empty;
		
		Attributes.GetAttributesString( attrs, out attrNameText, out attrValText );
        // A row is appended to both columns so name and value lines stay aligned. An item count of
        // 3 sold in a goods count of 2 reads "3 x 2 PACK". With only the item count above 1 it
        // reads "x 3", and with only the goods count above 1 it reads "2 PACK".
        if (m_goods.m_item.m_count > 1 && m_goods.m_count > 1)
        {
            attrNameText += "\n";
            attrValText += string.Format("\n{0} x {1} PACK", m_goods.m_item.m_count, m_goods.m_count);
        }
        else
            if (m_goods.m_item.m_count > 1)
            {
                attrNameText += "\n";
                attrValText += string.Format("\nx {0}", m_goods.m_item.m_count);
            }
            else
                if (m_goods.m_count > 1)
                {
                    attrNameText += "\n";
                    attrValText += string.Format("\n{0} PACK", m_goods.m_count);
                }
        m_attrNameText.Text = attrNameText;
		m_attrValueText.text	= attrValText;
	}

	public void UpdateStatus()
	{
		// Does nothing until Initialize has supplied goods.
		if (m_goods == null)
        {
			return;
        }

		UpdateInfo();
		UpdateAttributes();
	}

    void _CloseDialog()
    {
        SystemProgressDialog.CloseMessage();
        Close();
    }

    void OnBuyCompleted()
    {
        // Finds the newly owned item by the goods' item id and equips it; non-weapons pass -1 as
        // the slot.
        Item item = LocalPlayerInfo.Instance.FindItemWithRefId(m_goods.m_item.m_id);
        if( null != item )
        {
            int weaponType = -1;
            // A weapon goes to slot 1 if the main equipped weapon uses the same bullet type, else
            // to slot 2 if the sub weapon does, else to whichever slot GetActiveWeapon returns.
            if (item.m_info.m_group == ItemInfo.Group.WEAPON)
            {
                WeaponInfo currItem = item.m_info as WeaponInfo;
                WeaponInfo mainInfo = LocalPlayerInfo.Instance.GetEquippedWeaponInfo(1);
                WeaponInfo subInfo = LocalPlayerInfo.Instance.GetEquippedWeaponInfo(2);
                if (mainInfo != null && mainInfo.m_bulletType == currItem.m_bulletType)
                    weaponType = 1;
                else
                    if (subInfo != null && subInfo.m_bulletType == currItem.m_bulletType)
                        weaponType = 2;
                    else
                        weaponType = LocalPlayerInfo.Instance.GetActiveWeapon();

            }
            LocalPlayerInfo.Instance.EquipItem(item.id, weaponType);
        }
        // Closing waits half a second and goes through _CloseDialog, which also dismisses the
        // progress message.
        Invoke("_CloseDialog", 0.5f);
    }

    void _Buy()
    {
        // Runs half a second after OnSelectedBuy shows the progress message. If BuyItem returns
        // false, the message is dismissed and both buttons stay disabled.
        if (!GoodsManager.Instance.BuyItem(m_goods.m_id, OnBuyCompleted))
        {
            SystemProgressDialog.CloseMessage();
            m_buyButton.controlIsEnabled = false;
            m_touchButton.controlIsEnabled = false;
        }
    }

    /// <summary>
    /// Currency pack chosen by BuyCashItem, read by _BuyCashItem after its delayed Invoke.
    /// </summary>
    private Goods m_cashGoods;
    void OnPurchaseCashCompleted()
    {
        m_buyButton.controlIsEnabled = true;
        m_touchButton.controlIsEnabled = true;

        SystemProgressDialog.CloseMessage();

        // After a currency pack is bought, the balance is checked again. If it still falls short,
        // this returns quietly with the buttons re-enabled; otherwise the original purchase
        // restarts through OnSelectedBuy.
        if (m_goods.m_payment == Goods.ModeOfPayment.COIN)
        {
            if (LocalPlayerInfo.Instance.Coin < m_goods.m_price)
            {
                return;
            }
        }
        else
            if (m_goods.m_payment == Goods.ModeOfPayment.BUCK)
            {
                if (LocalPlayerInfo.Instance.Buck < m_goods.m_price)
                {
                    return;
                }
            }
        OnSelectedBuy();
    }

    void _BuyCashItem()
    {
        // A failed request re-enables the buttons and dismisses the progress message so the player
        // can try again.
        if (!GoodsManager.Instance.BuyItem(m_cashGoods.m_id, OnPurchaseCashCompleted))
        {
            m_buyButton.controlIsEnabled = true;
            m_touchButton.controlIsEnabled = true;
            SystemProgressDialog.CloseMessage();
            return;
        }
    }

    void BuyCashItem(CashInfo.Type type)
    {
        // Picks the smallest pack of the requested currency whose count alone covers the whole
        // price: for a price of 500 and packs of 300, 1000 and 5000, the 1000 pack wins. With no
        // such pack the purchase is cancelled and the buttons come back.
        List<Goods> goodsInfoList = GoodsManager.Instance.FindGoodsOfType(ItemInfo.Group.CASH);
        Goods goods = null;
        foreach (Goods goodsInfo in goodsInfoList)
        {
            CashInfo info = goodsInfo.m_item as CashInfo;
            if (type == info.m_type && info.m_count >= m_goods.m_price)
            {
                if (goods == null || goods.m_count > info.m_count)
                {
                    goods = goodsInfo;
                }
            }
        }
        if (goods == null)
        {
            OnCancelBuyCash();
        }
        else
        {
            m_cashGoods = goods;

            SystemProgressDialog.ShowMessage("SYSTEM_MESSAGE_PROGRESSING_BUY");
            Invoke("_BuyCashItem", 0.5f);
        }
    }

    void OnBuyCashCoin()
    {
        BuyCashItem(CashInfo.Type.COIN);
    }

    void OnBuyCashBuck()
    {
        BuyCashItem(CashInfo.Type.BUCK);
    }

    /// <summary>
    /// Also serves as the cancel callback of the not-enough-currency prompt.
    /// </summary>
    void OnCancelBuyCash()
    {
        m_buyButton.controlIsEnabled = true;
        m_touchButton.controlIsEnabled = true;
    }

    void OnSelectedBuy()
    {
        // Both buttons are disabled first so another tap cannot start a second purchase while this
        // one is pending.
        m_buyButton.controlIsEnabled = false;
        m_touchButton.controlIsEnabled = false;

        if (m_goods.m_payment == Goods.ModeOfPayment.COIN)
        {
            // When the balance is short, the prompt offers to buy currency (OnBuyCashCoin or
            // OnBuyCashBuck) or to cancel (OnCancelBuyCash).
            if (LocalPlayerInfo.Instance.Coin < m_goods.m_price)
            {
                SystemSelectDialog.ShowMessage("SYSTEM_ERROR_NOT_ENOUGH_COIN", OnBuyCashCoin, OnCancelBuyCash);
                return;
            }
        }
        else
            if (m_goods.m_payment == Goods.ModeOfPayment.BUCK)
            {
                if (LocalPlayerInfo.Instance.Buck < m_goods.m_price)
                {
                    SystemSelectDialog.ShowMessage("SYSTEM_ERROR_NOT_ENOUGH_BUCK", OnBuyCashBuck, OnCancelBuyCash);
                    return;
                }
            }

        SystemProgressDialog.ShowMessage("SYSTEM_MESSAGE_PROGRESSING_BUY");
        Invoke("_Buy", 0.5f);
    }

    public override void Close()
    {
        // Reactivates the scene's trigger before the dialog closes; m_scene comes from Initialize.
        m_scene.ActivateTrigger();
        base.Close();
    }

	void OnSelectedTouch()
	{
		Close();
	}
}
