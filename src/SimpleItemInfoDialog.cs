/*
 * Shows one shop Goods entry and lets the player buy, equip or use it. UpdateStatus drives the
 * display: UpdateInfo first looks up the owned item by reference id and sets the name, price and
 * currency icons. UpdateStatus then toggles the buttons and the status and quantity texts, and
 * UpdateAttributes writes the pack text. Buying goes through OnSelectedBuy, which checks the
 * balance. If the balance is short, it offers a currency pack, and buying that pack re-enters
 * OnSelectedBuy. Otherwise it disables the buy button, shows progress, and calls _Buy after 0.5 s.
 * GoodsManager calls OnEndBuyProcess when the purchase ends, which re-enables the button and
 * refreshes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleItemInfoDialog : Dialog
{
	public Goods m_goods;

	public TextMeshController m_nameText;
	public TextMeshController m_priceText;
	public TextMeshController m_quantityText;
	public TextMesh m_attrValueText;
	public TextMeshController m_statusText;
	public UIButton m_useButton;
	public UIButton m_buyButton;
	public UIButton m_equipButton;
	public exSprite m_iconCoins;
	public exSprite m_iconBucks;

	public Transform m_slotTransform;
	/// <summary>
	/// The owned inventory item for m_goods, or null when none is owned. UpdateInfo refreshes it,
	/// and the equip, use and attribute code reads it.
	/// </summary>
	private Item m_item;
	private GameObject m_icon;

	/// <summary>
	/// The icon is created only here, so calling this twice adds a second icon under the slot.
	/// </summary>
	public void Initialize(Goods goods)
	{
		m_goods = goods;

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

		UpdateStatus();
	}

	void UpdateInfo()
	{
		// Must stay first, because UpdateStatus relies on this call to refresh m_item before
		// UpdateAttributes runs.
		m_item = LocalPlayerInfo.Instance.FindItemWithRefId(m_goods.m_item.m_id);

		m_nameText.Text = m_goods.m_item.m_name;

		// CASH and BUCK goods share the orange name colour, and every other mode gets the pale
		// colour.
		if (m_goods.m_payment == Goods.ModeOfPayment.CASH)
			m_nameText.SetColor(new Color(1.0f, 0.53f, 0.0f));
		else if (m_goods.m_payment == Goods.ModeOfPayment.BUCK)
			m_nameText.SetColor(new Color(1.0f, 0.53f, 0.0f));
		else
			m_nameText.SetColor(new Color(0.86f, 1.0f, 1.0f));

		Item item = LocalPlayerInfo.Instance.FindItemWithRefId(m_goods.m_item.m_id);

		// The price is hidden only when the item is owned and unique. Non-unique items stay
		// buyable again.
		if (item == null || m_goods.m_item.IsUniqueType() == false)
		{
			m_priceText.gameObject.SetActive(true);
			m_priceText.Text = m_goods.m_priceText;

			if (m_goods.m_payment == Goods.ModeOfPayment.COIN)
			{
				m_iconCoins.enabled = true;
				m_iconBucks.enabled = false;
			}
			else if (m_goods.m_payment == Goods.ModeOfPayment.BUCK)
			{
				m_iconBucks.enabled = true;
				m_iconCoins.enabled = false;
			}
			else
			{
				m_iconBucks.enabled = false;
				m_iconCoins.enabled = false;
			}
		}
		else
		{
			m_priceText.gameObject.SetActive(false);
			m_iconBucks.enabled = false;
			m_iconCoins.enabled = false;
		}

	}

	void UpdateAttributes()
	{
		List<Attr> attributes = null;

		// Owned items report their modified attributes, and unowned ones report the catalogue
		// attributes.
		if (m_item == null)
			attributes = m_goods.m_item.m_attributes;
		else
			attributes = m_item.GetModifiedAttributes();

		string text = string.Empty;

		if (m_goods.m_item.m_group != ItemInfo.Group.CASH)
		{
			// For example, an item count of 3 and a goods count of 2 gives "3 x 2 PACK". Counts of
			// 3 and 1 give "x 3". Counts of 1 and 2 give "2 PACK".
			if (m_goods.m_item.m_count > 1 && m_goods.m_count > 1)
				text += string.Format("\n{0} x {1} PACK", m_goods.m_item.m_count, m_goods.m_count);
			else if (m_goods.m_item.m_count > 1)
				text += string.Format("\nx {0}", m_goods.m_item.m_count);
			else if (m_goods.m_count > 1)
				text += string.Format("\n{0} PACK", m_goods.m_count);
		}

		m_attrValueText.text = text;
	}

	public void UpdateStatus()
	{
		if (m_goods == null)
			return;

		UpdateInfo();

		Item item = LocalPlayerInfo.Instance.FindItemWithRefId(m_goods.m_item.m_id);

		// When the item is not owned, only the buy button is shown.
		if (item == null)
		{
			m_statusText.gameObject.SetActive(false);
			m_quantityText.gameObject.SetActive(false);
			m_useButton.gameObject.SetActive(false);
			m_equipButton.gameObject.SetActive(false);
			m_buyButton.gameObject.SetActive(true);
		}
		else
		{
			m_statusText.gameObject.SetActive(true);

			if (item.m_info.IsEquipType())
			{
				bool equipped = LocalPlayerInfo.Instance.IsEquipped(item);

				m_statusText.gameObject.SetActive(true);

				// The equip button appears only for equip-type items that are owned but not
				// equipped.
				if (equipped == true)
				{
					m_statusText.Text = TextManager.Instance.Get("EQUIPPED");
					m_statusText.SetColor(new Color(0.0f, 1.0f, 1.0f, 0.75f));

					m_equipButton.gameObject.SetActive(false);
				}
				else
				{
					m_statusText.Text = TextManager.Instance.Get("OWNED");
					m_statusText.SetColor(new Color(1.0f, 1.0f, 0.0f, 0.75f));

					m_equipButton.gameObject.SetActive(true);
				}
			}
			else
			{
				m_equipButton.gameObject.SetActive(false);

				m_statusText.Text = TextManager.Instance.Get("OWNED");
				m_statusText.SetColor(new Color(1.0f, 1.0f, 0.0f, 0.75f));
			}

			m_useButton.gameObject.SetActive(true);
			// Unique items can't be bought a second time once owned.
			m_buyButton.gameObject.SetActive(item.m_info.IsUniqueType() == false);

			m_quantityText.gameObject.SetActive(true);
			m_quantityText.Text = item.Quantity.ToString();
		}

		UpdateAttributes();
	}

	void OnInventoryUpdated()
	{
		UpdateStatus();
	}

	void OnEndBuyProcess()
	{
		SystemProgressDialog.CloseMessage();

		m_buyButton.controlIsEnabled = true;

		// The broadcast lets listeners such as TacticsItemDialog refresh their balances and list
		// rows.
		if (m_goods != null && m_goods.m_item.m_group == ItemInfo.Group.TACTICS)
			Messenger.Broadcast(Message.MESSAGE_LOCALPLAYER_UPDATE_TACTICS, MessengerMode.DONT_REQUIRE_LISTENER);

		UpdateStatus();
	}

	/// <summary>
	/// If BuyItem returns false, the callback is not counted on, so the progress message is closed
	/// and the button re-enabled here.
	/// </summary>
	void _Buy()
	{
		// 해당 게임에 맞는 아이템 획득 처리
		if (GoodsManager.Instance.BuyItem(m_goods.m_id, OnEndBuyProcess) == false)
		{
			SystemProgressDialog.CloseMessage();
			m_buyButton.controlIsEnabled = true;
		}
	}

	/// <summary>
	/// Runs after a currency pack purchase. It retries the original purchase only if the balance
	/// now covers the price, and otherwise returns silently.
	/// </summary>
	void OnPurchaseCashItemCompleted()
	{
		if (m_goods.m_payment == Goods.ModeOfPayment.COIN)
		{
			if (LocalPlayerInfo.Instance.Coin < m_goods.m_price)
				return;
		}
		else if (m_goods.m_payment == Goods.ModeOfPayment.BUCK)
		{
			if (LocalPlayerInfo.Instance.Buck < m_goods.m_price)
				return;
		}

		OnSelectedBuy();            // 재구입 시도
	}

	void OnBuyCoin()
	{
		// Each of the two currency handlers buys one fixed goods id and passes
		// OnPurchaseCashItemCompleted as its callback.
		Goods goods = GoodsManager.Instance.Find("MELDATO_IA_050000");

		if (goods != null)
		{
			if (GoodsManager.Instance.BuyItem(goods.m_id, OnPurchaseCashItemCompleted) == true)
			{
				return;
			}
		}
	}

	void OnBuyBuck()
	{
		Goods goods = GoodsManager.Instance.Find("MELDATO_IA_050001");

		if (goods != null)
		{
			if (GoodsManager.Instance.BuyItem(goods.m_id, OnPurchaseCashItemCompleted) == true)
			{
				return;
			}
		}
	}

	public void OnSelectedBuy()
	{
		if (m_goods.m_payment == Goods.ModeOfPayment.COIN)
		{
			if (LocalPlayerInfo.Instance.Coin < m_goods.m_price)
			{
				SystemSelectDialog.ShowMessage("SYSTEM_ERROR_NOT_ENOUGH_COIN", OnBuyCoin);
				return;
			}
		}
		else if (m_goods.m_payment == Goods.ModeOfPayment.BUCK)
		{
			if (LocalPlayerInfo.Instance.Buck < m_goods.m_price)
			{
				SystemSelectDialog.ShowMessage("SYSTEM_ERROR_NOT_ENOUGH_BUCK", OnBuyBuck);
				return;
			}
		}

		// Disabling the button stops a second purchase during the 0.5 s delay and the request that
		// follows.
		m_buyButton.controlIsEnabled = false;

		SystemProgressDialog.ShowMessage("SYSTEM_MESSAGE_PROGRESSING_BUY");

		Invoke("_Buy", 0.5f);

	}

	void EquipItem(Item item, int slot)
	{
		if (LocalPlayerInfo.Instance.EquipItem(item.id, slot) == false)
		{
			return;
		}

		UpdateStatus();
	}

	void OnSelectedEquip()
	{
		if (m_item == null)
			return;

		if (m_item.m_info.IsEquipType() == false)
			return;

		// Picks the first empty of the four tactics slots. When all four are filled, it asks the
		// player to choose a slot, with EquipItem as the callback.
		for (int i = 0; i < 4; ++i)
		{
			if (LocalPlayerInfo.Instance.GetEquippedTacticsItem(i) == null)
			{
				EquipItem(m_item, i);
				return;
			}
		}

		TacticsSlotDialog.Activiate(m_item, EquipItem);
	}

	void OnSelectedUse()
	{
		if (m_item != null)
		{
			// A result of 0 means the item is usable, and any other value is an error id turned
			// into a notification.
			int errorMessageId = LocalPlayerInfo.Instance.IsAvailableItem(m_item, LocalPlayer.Instance);

			if (errorMessageId == 0)
			{
				if (LocalPlayerInfo.Instance.UseItem(m_item, LocalPlayer.Instance) == true)
				{
					// Consumes one unit through Torlatra. Its first callback broadcasts the
					// tactics update and closes the dialog.
					Torlatra.Instance.ConsumeItem(m_item.id, 1, delegate() { Messenger.Broadcast(Message.MESSAGE_LOCALPLAYER_UPDATE_TACTICS, MessengerMode.DONT_REQUIRE_LISTENER); Close(); }, null);
				}
			}
			else
				UIGenerator.Instance.ShowNotificationWithId(ItemInfo.GetErrorMessage(errorMessageId));
		}
	}

	void OnSelectedClose()
	{
		Close();
	}
}
