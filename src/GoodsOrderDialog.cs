/*
 * Shows the details of one shop goods entry and lets the player buy, equip, preview, upgrade or
 * make unlimited the matching item. Initialize must run first: it stores the goods, picks the
 * screen spot the dialog grows from, hides the list item it came from and places the item icon.
 * UpdateStatus is the central refresh. It calls UpdateInfo, which reloads m_item (the owned copy,
 * or null), then sets tags and buttons from ownership, then calls UpdateAttributes, and last packs
 * the visible buttons into slots. It runs on open through RecalcPosition, after each
 * inventory-updated message and after equip or preview. Buying and unlimiting go through
 * asynchronous requests whose callbacks restore the button and progress state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoodsOrderDialog : Dialog
{
    /// <summary>
    /// Awake sets this and OnDestroy clears it, so Instance and IsOpen report whether a dialog
    /// currently exists.
    /// </summary>
    private static GoodsOrderDialog s_instance;

    public Goods m_goods;

    public TextMeshController	m_nameText;
    public TextMeshController	m_descText;
    public TextMeshController	m_typeText;
    public TextMeshController   m_setText;
    public TextMeshController	m_priceText;
    public TextMeshController	m_quantityText;
    public TextMeshController   m_unlimitePriceText;

    public TextMeshController   m_attrNameText;
    public TextMesh   m_attrValueText;

    public GameObject           m_commonInfoGroup;
    public GameObject           m_weaponInfoGroup;

    public TextMeshController   m_weaponAttrNameText;
    public TextMesh     m_weaponAttrValueText;
    public exSpriteBorder       m_weaponReload;
    public exSpriteBorder       m_weaponFrequency;

    public TextMeshController	m_statusText;

    public GameObject			m_defaultTag;
    public GameObject			m_equippedTag;
    public GameObject			m_ownedTag;

    public UIButton				m_previewButton;
    public UIButton				m_buyButton;
    public UIButton				m_equipButton;
    public UIButton				m_upgradeButton;
    public UIButton				m_unlimiteButton;

    /// <summary>
    /// Visible action buttons are moved onto these positions in the order buy, equip, preview,
    /// upgrade. At most three of those four are active together in either branch of UpdateStatus,
    /// which matches the default length of three.
    /// </summary>
    public Transform[]          m_buttonSlots = new Transform[3];

    public GameObject           m_unlimiteStatus;
    public GameObject			m_upgradeGroup;

    /// <summary>
    /// One sprite per upgrade grade. UpdateStatus shows the first m_maxGrade sprites and enables
    /// the first m_upgrade of those.
    /// </summary>
    public exSprite[]           m_upgradePhase = new exSprite[5];

    public exSprite		m_iconCoins;
    public exSprite		m_iconBucks;

    public exSprite		m_unlimitIconCoins;
    public exSprite		m_unlimitIconBucks;

    public Transform			m_slotTransform;

    public GameObject			m_upgradeDialogPrefab;

    /// <summary>
    /// Only x and y are used as the open animation's target; Awake overwrites z with the dialog's
    /// own depth.
    /// </summary>
    public Vector3 m_defPosition = new Vector3(260, 0, 0);

    /// <summary>
    /// The point the open animation starts from, set by Initialize from the list item's rect.
    /// </summary>
    private Vector3			m_basePosition = Vector3.zero;
    /// <summary>
    /// The close animation moves back here, so the dialog shrinks into the spot it grew out of.
    /// </summary>
    private Vector3			m_restoreTarget = Vector3.zero;

    /// <summary>
    /// The player's inventory entry for this goods, or null when not owned; UpdateInfo looks it up
    /// again on every refresh.
    /// </summary>
    private Item				m_item;
    private GameObject			m_icon;
    private GameObject			m_listItemObject;

    /// <summary>
    /// Set while the mannequin is wearing a preview. It hides the preview button, and OnClosed uses
    /// it to undo the preview.
    /// </summary>
    private bool				m_needRestore;

    /// <summary>
    /// Full bar widths taken from the prefab in Awake; the weapon bars are scaled as fractions of
    /// these.
    /// </summary>
    private float				m_defWeaponFrequencyWidth;
    private float				m_defWeaponReloadWidth;

    private Dialog				m_parentDialog;

    private bool                m_closeAfterBuy;

    public static GoodsOrderDialog Instance
    {
        get
        {
            return s_instance;
        }
    }

    public static bool IsOpen
    {
        get
        {
            if (null != s_instance)
            {
                return true;
            }

            return false;
        }
    }

    public Dialog ParentDialog
    {
        set
        {
            m_parentDialog = value;
        }
    }

    public bool CloseAfterBuy
    {
        set
        {
            m_closeAfterBuy = value;
        }
    }

    /// <summary>
    /// The bar widths must be read here, before UpdateInfo first shrinks them, or later scaling
    /// would compound on an already scaled width.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        s_instance = this;
        m_defPosition.z = m_transform.position.z;
        m_defWeaponFrequencyWidth = m_weaponFrequency.width;
        m_defWeaponReloadWidth = m_weaponReload.width;
    }

    public void Initialize(GameObject listItem, Goods goods, Rect rect)
    {
        m_goods = goods;

        // A zero or negative width means there is no source rect, so the dialog grows from the
        // origin.
        if (0f >= rect.width)
        {
            m_basePosition = new Vector3(0, 0, m_defPosition.z);
        }
        else
        {
            // Centre of the rect with y going downward, e.g. rect (100, 50, 80, 40) gives base
            // (140, 30) at the dialog's depth.
            m_basePosition = new Vector3(rect.x + rect.width * 0.5f, rect.y - rect.height * 0.5f, m_defPosition.z);
        }

        if (null != listItem)
        {
            m_listItemObject = listItem;
            // The list item is hidden while the dialog stands in for it; OnClosed shows it again.
            m_listItemObject.SetActive(false);
        }

        if (null != m_goods.m_item.m_iconPrefab)
        {
            m_icon = Instantiate(m_goods.m_item.m_iconPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            if (null != m_icon)
            {
                // The icon is reset under the slot and given the slot's layer so it renders with
                // the rest of the dialog.
                m_icon.transform.parent = m_slotTransform;
                m_icon.transform.localScale = Vector3.one;
                m_icon.transform.localPosition = Vector3.zero;

                m_icon.layer = m_slotTransform.gameObject.layer;
            }
        }
    }

    public void Initialize(Goods goods)
    {
        // A zero-sized rect makes the dialog open from the origin, and no list item is hidden.
        Initialize(null, goods, new Rect(0, 0, 0, 0));
    }

    protected override void RecalcPosition()
    {
        // Fills every label and button before the frame is shown, then sets the contents frame to
        // zero scale on y.
        UpdateStatus();
        m_contentsFrame.localScale = new Vector3(1, 0f, 1);
    }

    protected override void Start()
    {
        base.Start();

        // Paired with the removal in OnDestroy; OnUnlimitedCompleted also broadcasts this message,
        // which refreshes the dialog.
        Messenger.AddListener("MESSAGE_INVENTORY_UPDATED", OnInventoryUpdated);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        gameObject.layer = LayerMask.NameToLayer("UI Front");
    }

    protected override void OnDestroy()
    {
        s_instance = null;

        Messenger.RemoveListener("MESSAGE_INVENTORY_UPDATED", OnInventoryUpdated);

        base.OnDestroy();
    }

    protected override float OpenAnimation()
    {
        // Starts at half scale on the base point, then eases to m_defPosition and full scale over
        // m_time, which is returned as the animation length.
        m_transform.position = m_basePosition;
        m_transform.localScale = new Vector3(0.5f, 0.5f, 1f);

        // Records the start point so CloseAnimation can reverse the motion.
        m_restoreTarget = m_transform.position;

        {

            Hashtable args = new Hashtable();
            args.Add("x", m_defPosition.x);
            args.Add("y", m_defPosition.y);
            args.Add("time", m_time);
            args.Add("easetype", "easeOutBack");
            iTween.MoveTo(gameObject, args);
        }
        {

            Hashtable args = new Hashtable();
            args.Add("x", 1f);
            args.Add("y", 1f);
            args.Add("time", m_time);
            args.Add("easetype", "easeOutBack");
            iTween.ScaleTo(gameObject, args);
        }

        return m_time;
    }

    private void UpdateInfo()
    {
        // Null when the player does not own the item; UpdateAttributes, the upgrade section and
        // every equip or unlimited action depend on this value.
        m_item = LocalPlayerInfo.Instance.FindItemWithRefId(m_goods.m_item.m_id);

        //줄바꿈 문자 제거 삭제해
        string formatName = m_goods.m_item.m_name;

        // Only the first newline is swapped for a space, e.g. "A\nB\nC" becomes "A B\nC".
        for (int i = 0; i < m_goods.m_item.m_name.Length; i++)
        {
            if (m_goods.m_item.m_name[i] == '\n')
            {
                string removString = m_goods.m_item.m_name.Remove(i, 1);
                formatName = removString.Insert(i, " ");
                break;
            }
        }

        m_nameText.Text = formatName;

        // CASH and BUCK payments get the same name color; every other mode gets the second color.
        if (m_goods.m_payment == Goods.ModeOfPayment.CASH)
        {
            m_nameText.SetColor(new Color(1f, 0.53f, 0));
        }
        else if (m_goods.m_payment == Goods.ModeOfPayment.BUCK)
        {
            m_nameText.SetColor(new Color(1f, 0.53f, 0));
        }
        else
        {
            m_nameText.SetColor(new Color(0.86f, 1f, 1f));
        }

        m_descText.Text = m_goods.m_item.m_desc;

        // For currency-exchange goods, a red warning is appended when the balance of the currency
        // being spent is below the item count, e.g. BUCK_TO_COIN with m_count 10 and Buck 7.
        if (ItemInfo.Group.CASH == m_goods.m_item.m_group)
        {
            CashInfo cash = m_goods.m_item as CashInfo;
            bool bSetColor = false;

            if (cash.m_type == CashInfo.Type.BUCK_TO_COIN)
            {
                bSetColor = (LocalPlayerInfo.Instance.Buck < m_goods.m_item.m_count);
            }
            else if (cash.m_type == CashInfo.Type.COIN_TO_BUCK)
            {
                bSetColor = (LocalPlayerInfo.Instance.Coin < m_goods.m_item.m_count);
            }

            if (bSetColor == true)
                m_descText.Text = m_goods.m_item.m_desc + "\n\n<color=#FF0000>" + TextManager.Instance.Get("SYSTEM_ERROR_NOT_ENOUGH_RESOURCE") + "</color>";
        }

        if (m_goods.m_item.m_group == ItemInfo.Group.ARMOR || m_goods.m_item.m_group == ItemInfo.Group.WEAPON)
        {
            m_typeText.gameObject.SetActive(true);

            if (m_goods.m_item.m_group == ItemInfo.Group.ARMOR)
            {
                m_commonInfoGroup.SetActive(true);
                m_weaponInfoGroup.SetActive(false);

                // An empty setId or "0" both count as not part of a set.
                if (string.IsNullOrEmpty(m_goods.m_item.m_setId) || m_goods.m_item.m_setId.Equals("0"))
                {
                    m_setText.gameObject.SetActive(false);
                }
                else
                {
                    m_setText.gameObject.SetActive(true);
                    m_setText.Text = TextManager.Instance.Get("SET");
                }

                m_typeText.Text = TextManager.Instance.Get(m_goods.m_item.GetSubTypeString());
            }
            else
            {
                m_setText.gameObject.SetActive(false);   
                m_commonInfoGroup.SetActive(false);
                m_weaponInfoGroup.SetActive(true);

                WeaponInfo weaponInfo = m_goods.m_item as WeaponInfo;

                m_typeText.Text = TextManager.Instance.Get(m_goods.m_item.GetSubTypeString()) +
                                    "/" + TextManager.Instance.Get("BULLET_TYPE_" + weaponInfo.m_bulletType.ToString());

                // Frequency fills the bar in proportion, while reload is inverted so a shorter
                // reload gives a longer bar, e.g. ReloadTime at a quarter of MAX_RELOADTIME fills
                // three quarters.
                m_weaponFrequency.width =   ( weaponInfo.Frequency / WeaponInfo.MAX_FREQUENCY ) * m_defWeaponFrequencyWidth;
                m_weaponReload.width =      ( 1f - (weaponInfo.ReloadTime / WeaponInfo.MAX_RELOADTIME) ) * m_defWeaponReloadWidth;
            }
        }
        else
        {
            m_commonInfoGroup.SetActive(true);
            m_weaponInfoGroup.SetActive(false);

            m_typeText.gameObject.SetActive(false);
            m_setText.gameObject.SetActive(false);
        }

        Item inven = LocalPlayerInfo.Instance.FindItemWithRefId(m_goods.m_item.m_id);

        // The price stays visible unless the item is owned and unique, because stackable items can
        // be bought again.
        if (null == inven || m_goods.m_item.IsUniqueType() == false)
        {
            m_priceText.gameObject.SetActive(true);

            m_priceText.Text = m_goods.m_priceText;

            // Only COIN and BUCK have icons; any other payment mode shows the price text with
            // neither icon.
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
    /// <summary>
    /// Builds two parallel strings, names and values, for side-by-side text meshes. Every line
    /// added to one gets a matching newline in the other so the rows stay aligned.
    /// </summary>
    private void UpdateAttributes()
    {
        List<Attr> attributes = null;

        // An owned item shows its modified attributes; an unowned one shows the catalog
        // attributes.
        if (null == m_item)
        {
            attributes = m_goods.m_item.m_attributes;
        }
        else
        {
            attributes = m_item.GetModifiedAttributes();
        }

        string attrString = string.Empty;
        string valueString = string.Empty;

        Attributes.GetAttributesString(attributes, out attrString, out valueString);

        SetInfo setInfo = ItemManager.Instance.GetSetInfo(m_goods.m_item.m_setId);

        // Set bonuses follow the item's own attributes after a blank line and a heading.
        if (null != setInfo)
        {
            attrString += "\n\n" + TextManager.Instance.Get("SET_ATTR");
            valueString += "\n\n";

            string setAttrString = string.Empty;
            string setValueString = string.Empty;

            Attributes.GetAttributesString(setInfo.m_attributes, out setAttrString, out setValueString);

            attrString += "\n" + setAttrString;
            valueString += "\n" + setValueString;
        }

        if (m_goods.m_item.m_group != ItemInfo.Group.CASH)
        {
            // Example: item count 5 and goods count 3 give "5 x 3 PACK"; 5 and 1 give "x 5"; 1 and
            // 3 give "3 PACK"; 1 and 1 add nothing.
            if (1 < m_goods.m_item.m_count && 1 < m_goods.m_count)
            {
                attrString += "\n";
                valueString += string.Format("\n{0} x {1} PACK", m_goods.m_item.m_count, m_goods.m_count);
            }
            else if (1 < m_goods.m_item.m_count)
            {
                attrString += "\n";
                valueString += string.Format("\nx {0}", m_goods.m_item.m_count);
            }
            else if (1 < m_goods.m_count)
            {
                attrString += "\n";
                valueString += string.Format("\n{0} PACK", m_goods.m_count);
            }
        }

        if (ItemInfo.Group.WEAPON == m_goods.m_item.m_group)
        {
            // Only owned, upgraded weapons get the bonus lines, e.g. upgrade 3 gives capacity 0.6
            // shown as +60% and reload 0.375 truncated to +37%.
            if (null != m_item && 0 < m_item.m_upgrade)
            {
                float capacity = (float)m_item.m_upgrade * 0.2f;

                attrString = attrString + "\n" + TextManager.Instance.Get("WEAPON_CAPACITY") + ":";
                attrString = attrString + "\n" + TextManager.Instance.Get("WEAPON_RELOAD") + ":";

                float reload = (float)m_item.m_upgrade * 0.125f;

                valueString = valueString + "\n" + "<color=#00C800FF>+" + ((int)(capacity * 100)).ToString() + "%</color>";
                valueString = valueString + "\n" + "<color=#00C800FF>+" + ((int)(reload * 100)).ToString() + "%</color>";
            }

            // Weapons write into the weapon info group and everything else into the common group,
            // matching which group UpdateInfo activated.
            m_weaponAttrNameText.Text = attrString;
            m_weaponAttrValueText.text = valueString;
        }
        else
        {
            m_attrNameText.Text = attrString;
            m_attrValueText.text = valueString;
        }
    }
    public void UpdateStatus()
    {
        // Without goods there is nothing to show, as before Initialize; this happens when
        // RecalcPosition runs early.
        if (null == m_goods)
        {
            return;
        }
        // Must run first, since it refreshes m_item, which the upgrade section and
        // UpdateAttributes read.
        UpdateInfo();

        Item inven = LocalPlayerInfo.Instance.FindItemWithRefId(m_goods.m_item.m_id);

        // Not owned: ownership tags, quantity and the owned-item actions are hidden, and only buy
        // and possibly preview remain.
        if (null == inven)
        {
            m_statusText.gameObject.SetActive(false);
            m_quantityText.gameObject.SetActive(false);
            m_defaultTag.SetActive(true);
            m_equippedTag.SetActive(false);
            m_ownedTag.SetActive(false);
            m_equipButton.gameObject.SetActive(false);
            m_upgradeGroup.SetActive(false);
            m_upgradeButton.gameObject.SetActive(false);
            m_unlimiteButton.gameObject.SetActive(false);
            m_unlimiteStatus.SetActive(false);


            if (null != LocalMannequin.Instance)
            {
                // Preview needs a mannequin in the scene, applies only to armor and weapons, and
                // is hidden while a preview is already worn.
                m_previewButton.gameObject.SetActive((!m_needRestore && (m_goods.m_item.m_group == ItemInfo.Group.ARMOR || ItemInfo.Group.WEAPON == m_goods.m_item.m_group)));
            }
            else
            {
                m_previewButton.gameObject.SetActive(false);
            }

            // For currency exchange, buy is offered only when the balance covers the count,
            // matching the warning UpdateInfo appends.
            if (m_goods.m_item.m_group == ItemInfo.Group.CASH)
            {
                CashInfo cash = m_goods.m_item as CashInfo;

                if (cash.m_type == CashInfo.Type.BUCK_TO_COIN)
                {
                    m_buyButton.gameObject.SetActive((LocalPlayerInfo.Instance.Buck) >= m_goods.m_item.m_count);
                }
                else if (cash.m_type == CashInfo.Type.COIN_TO_BUCK)
                {
                    m_buyButton.gameObject.SetActive((LocalPlayerInfo.Instance.Coin) >= m_goods.m_item.m_count);
                }
                else
                {
                    m_buyButton.gameObject.SetActive(true);
                }
            }
            else
            {
                m_buyButton.gameObject.SetActive(true);
            }
        }
        else
        {
            // Status
            m_statusText.gameObject.SetActive(true);
            m_previewButton.gameObject.SetActive(false);

            // Equippable items show EQUIPPED or OWNED and matching tags; equip is offered only
            // while not equipped.
            if (inven.m_info.IsEquipType() == true)
            {
                bool bEquipped = LocalPlayerInfo.Instance.IsEquipped(inven);

                m_statusText.gameObject.SetActive(true);

                if (bEquipped == true)
                {
                    m_statusText.Text = TextManager.Instance.Get("EQUIPPED");
                    m_statusText.SetColor(new Color(0f, 1f, 1f, 0.75f));

                    m_equipButton.gameObject.SetActive(false);
                }
                else
                {
                    m_statusText.Text = TextManager.Instance.Get("OWNED");
                    m_statusText.SetColor(new Color(1f, 1f, 0f, 0.75f));

                    m_equipButton.gameObject.SetActive(true);
                }

                m_equippedTag.SetActive(bEquipped);
                m_ownedTag.SetActive(!bEquipped);
            }
            else
            {
                m_equipButton.gameObject.SetActive(false);
                m_equippedTag.SetActive(false);
                m_ownedTag.SetActive(true);

                m_statusText.Text = TextManager.Instance.Get("OWNED");
                m_statusText.SetColor(new Color(1f, 1f, 0f, 0.75f));
            }

            // Unique owned items cannot be bought again; stackable ones keep the buy button and
            // show the owned quantity.
            m_buyButton.gameObject.SetActive(!inven.m_info.IsUniqueType());

            if (inven.m_info.IsUniqueType() == true)
            {
                m_quantityText.gameObject.SetActive(false);
            }
            else
            {
                m_quantityText.gameObject.SetActive(true);
                m_quantityText.Text = inven.Quantity.ToString();
            }

            // Upgrade
            if (inven.m_info.IsUpgradeType() == true)
            {
                m_upgradeGroup.SetActive(true);

                // m_item comes from the same lookup as inven in UpdateInfo, so it refers to the
                // same inventory entry.
                ItemUpgradeInfoDict.UpgradeInfo info = ItemUpgradeInfoDict.Instance.Find(m_item.m_info.m_upgradeRefId);

                if (null != info)
                {
                    // Example: m_maxGrade 3 and m_upgrade 1 show sprites 0 to 2, light only sprite
                    // 0, and hide sprites 3 and 4.
                    for (int i = 0; i < m_upgradePhase.Length; ++i)
                    {
                        m_upgradePhase[i].gameObject.SetActive(i < info.m_maxGrade);
                        m_upgradePhase[i].enabled = (i < m_item.m_upgrade);
                    }
                }

                // Upgrade is offered only while the grade is below the maximum found for the item.
                m_upgradeButton.gameObject.SetActive((null != info && m_item.m_upgrade < info.m_maxGrade));
            }
            else
            {
                m_upgradeGroup.SetActive(false);
                m_upgradeButton.gameObject.SetActive(false);
            }

            // Unlimited
            if (inven.m_info.m_group == ItemInfo.Group.WEAPON)
            {
                // The unlimited price is half the goods price, truncated, e.g. 15 gives 7. This
                // must stay in step with OnSelectedUnlimited, which charges the same amount.
                if (0 == inven.m_unlimited)
                {
                    int outPrice = (int)(m_goods.m_price * 0.5f);

                    if (m_goods.m_payment == Goods.ModeOfPayment.BUCK)
                    {
                        // A BUCK price is never below 1, so price 1 still shows 1; a COIN price of
                        // 1 truncates to 0 and hides the button.
                        outPrice = Mathf.Max(1, outPrice);
                    }

                    if (0 < outPrice)
                    {
                        m_unlimiteButton.gameObject.SetActive(true);
                        m_unlimitePriceText.Text = string.Format("{0:n0}", outPrice);

                        if (m_goods.m_payment == Goods.ModeOfPayment.COIN)
                        {
                            m_unlimitIconCoins.enabled = true;
                            m_unlimitIconBucks.enabled = false;
                        }
                        else
                        {
                            m_unlimitIconBucks.enabled = true;
                            m_unlimitIconCoins.enabled = false;
                        }
                    }
                    else
                    {
                        m_unlimiteButton.gameObject.SetActive(false);
                    }

                    m_unlimiteStatus.SetActive(false);
                }
                else
                {
                    // An already unlimited weapon shows the status marker instead of the button.
                    m_unlimiteStatus.SetActive(true);
                    m_unlimiteButton.gameObject.SetActive(false);
                }
            }
            else
            {
                m_unlimiteStatus.SetActive(false);
                m_unlimiteButton.gameObject.SetActive(false);
            }
        }

        // Runs after the branches so attribute text reflects the m_item just refreshed.
        UpdateAttributes();

        // Packs the active buttons into consecutive slots in a fixed order, e.g. with buy hidden
        // and equip and upgrade shown, equip takes slot 0 and upgrade slot 1. The unlimited button
        // is not packed and keeps its own place.
        System.Collections.ArrayList children = new System.Collections.ArrayList();

        if (m_buyButton.gameObject.activeSelf)
        {
            children.Add(m_buyButton);
        }

        if (m_equipButton.gameObject.activeSelf)
        {
            children.Add(m_equipButton);
        }

        if (m_previewButton.gameObject.activeSelf)
        {
            children.Add(m_previewButton);
        }

        if (m_upgradeButton.gameObject.activeSelf)
        {
            children.Add(m_upgradeButton);
        }

        for (int i = 0; i < children.Count; ++i)
        {
            UIButton button = children[i] as UIButton;

            button.transform.position = m_buttonSlots[i].position;
        }
    }

    private void OnInventoryUpdated()
    {
        UpdateStatus();
    }

    /// <summary>
    /// Mirrors OpenAnimation back to the start point and half scale; iTween calls OnClosed on this
    /// object once the move ends.
    /// </summary>
    protected override float CloseAnimation()
    {
        {
            Hashtable args = new Hashtable();
            args.Add("x", m_restoreTarget.x);
            args.Add("y", m_restoreTarget.y);
            args.Add("time", m_time);
            args.Add("oncomplete", "OnClosed");
            args.Add("easetype", "easeInBack");
            iTween.MoveTo(gameObject, args);
        }
        {
            Hashtable args = new Hashtable();
            args.Add("x", 0.5f);
            args.Add("y", 0.5f);
            args.Add("time", m_time);
            args.Add("easetype", "easeInBack");
            iTween.ScaleTo(gameObject, args);
        }

        return m_time;
    }

    protected override void OnClosed()
    {
        // Shows again the list item that Initialize hid.
        if (null != m_listItemObject)
        {
            m_listItemObject.SetActive(true);
        }

        // Takes off the previewed item the mannequin was wearing.
        if (m_needRestore == true)
        {
            LocalMannequin.Instance.RestoreItems();
            m_needRestore = false;
        }

        base.OnClosed();
    }

    private void OnMoveToCashStore()
    {
        // Acts only in the SituationRoom scene. It closes this dialog and its parent, then opens
        // the store on the cash tab; in other scenes it does nothing.
        if (Scene.CurInstance is SituationRoom)
        {
            Close();

            if (null != m_parentDialog)
            {
                m_parentDialog.Close();
            }

            SituationRoom _situationRoomScene = (Scene.CurInstance as SituationRoom);
            _situationRoomScene.OnTapStore(ItemInfo.Group.CASH);
        }
    }

    /// <summary>
    /// Completion callback passed to GoodsManager.BuyItem, which ends the progress state set by
    /// OnSelectedBuy.
    /// </summary>
    private void OnEndBuyProcess()
    {
        SystemProgressDialog.CloseMessage();
        m_buyButton.controlIsEnabled = true;

        if (null != m_goods &&
            m_goods.m_item.m_group == ItemInfo.Group.TACTICS)
        {
            Messenger.Broadcast(Message.MESSAGE_LOCALPLAYER_UPDATE_TACTICS, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else if (m_goods.m_item.m_group == ItemInfo.Group.WEAPON ||
                    m_goods.m_item.m_group == ItemInfo.Group.ARMOR)
        {
            OnSelectedEquip();
        }

        if (true == m_closeAfterBuy)
        {
            Close();
        }
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it breaks the buy flow. When BuyItem reports
    /// failure the callback is not relied on, and progress and the button are restored here.
    /// </summary>
    private void _Buy()
    {
        if (false == GoodsManager.Instance.BuyItem(m_goods.m_id, OnEndBuyProcess))
        {
            SystemProgressDialog.CloseMessage();
            m_buyButton.controlIsEnabled = true;
        }
    }

    /// <summary>
    /// Checks the balance only for COIN and BUCK goods; any other payment mode goes straight to
    /// buying. A shortfall offers a jump to the cash store instead.
    /// </summary>
    public void OnSelectedBuy()
    {
        if (Goods.ModeOfPayment.COIN == m_goods.m_payment)
        {
            if (LocalPlayerInfo.Instance.Coin < m_goods.m_price)
            {
                SystemSelectDialog.ShowMessage("SYSTEM_ERROR_NOT_ENOUGH_COIN", OnMoveToCashStore, null);
                return;
            }
        }
        else if (Goods.ModeOfPayment.BUCK == m_goods.m_payment)
        {
            if (LocalPlayerInfo.Instance.Buck < m_goods.m_price)
            {
                SystemSelectDialog.ShowMessage("SYSTEM_ERROR_NOT_ENOUGH_BUCK", OnMoveToCashStore, null);
                return;
            }
        }

        // The button stays disabled until _Buy fails or OnEndBuyProcess runs, which blocks
        // repeated taps during the 0.5 second delay and the request.
        m_buyButton.controlIsEnabled = false;
        SystemProgressDialog.ShowMessage("SYSTEM_MESSAGE_PROGRESSING_BUY");

        Invoke("_Buy", 0.5f);
    }

    /// <summary>
    /// A failed equip returns before the progress indicator is shown, so nothing needs hiding in
    /// that case.
    /// </summary>
    private void EquipItem(Item item, int slot)
    {
        if (LocalPlayerInfo.Instance.EquipItem(item.id, slot) == false)
        {
            return;
        }

        MELDATOPluginManager.ShowProgress();

        if (ItemInfo.Group.ARMOR == item.m_info.m_group || ItemInfo.Group.WEAPON == item.m_info.m_group)
        {
            if (null != LocalMannequin.Instance)
            {
                // The mannequin shows the item for non-slot equips (slot 0 or less) and for the
                // active weapon slot; equipping into the other weapon slot switches the active
                // weapon.
                if (0 >= slot || LocalPlayerInfo.Instance.GetActiveWeapon() == slot)
                {
                    LocalMannequin.Instance.EquipItemWithReference(item.m_info.m_id);
                }
            }

            if (0 < slot && LocalPlayerInfo.Instance.GetActiveWeapon() != slot)
            {
                LocalPlayerInfo.Instance.SetActiveWeapon(slot);
            }
        }

        // Refreshes the goods list and this dialog so both show the new equipped state.
        if (null != GoodsListController.Instance)
            GoodsListController.Instance.UpdateStatus();

        UpdateStatus();

        MELDATOPluginManager.HideProgress();
    }

    /// <summary>
    /// Picks the highest-level owned full armor; on equal levels the first one found is kept
    /// because the comparison is strict.
    /// </summary>
    private void OnAutoEquipFullArmor()
    {
        List<Item> items = LocalPlayerInfo.Instance.FindItemsOfType(ItemInfo.Group.ARMOR);

        Item equipItem = null;
        foreach (Item item in items)
        {
            ArmorInfo info = item.m_info as ArmorInfo;

            if (info.m_type == ArmorInfo.Type.FULL_ARMOR)
            {
                if (null == equipItem || equipItem.m_info.m_level < item.m_info.m_level)
                {
                    equipItem = item;
                }
            }
        }

        if (null != equipItem)
        {
            EquipItem(equipItem, -1);
        }

        // Retries the weapon equip that prompted this, now that full armor should be on.
        Invoke("OnSelectedEquip", 0.5f);
    }

    /// <summary>
    /// For each weapon slot, 1 then 2, that holds an EXHEAVY weapon, equips the highest-level
    /// unequipped non-EXHEAVY weapon in its place.
    /// </summary>
    private void OnAutoEquipNormalWeapon()
    {
        List<Item> items = LocalPlayerInfo.Instance.FindItemsOfType(ItemInfo.Group.WEAPON);
        Item equipItem = null;

        WeaponInfo info = LocalPlayerInfo.Instance.GetEquippedWeaponInfo(1);

        if (null != info && info.m_type == WeaponInfo.Type.EXHEAVY)
        {
            foreach (Item item in items)
            {
                WeaponInfo itemInfo = item.m_info as WeaponInfo;

                if (itemInfo.m_type != WeaponInfo.Type.EXHEAVY && !LocalPlayerInfo.Instance.IsEquipped(item))
                {
                    if (null == equipItem || equipItem.m_info.m_level < item.m_info.m_level)
                    {
                        equipItem = item;
                    }
                }
            }

            if (null != equipItem)
            {
                EquipItem(equipItem, 1);
            }
        }

        info = LocalPlayerInfo.Instance.GetEquippedWeaponInfo(2);

        if (null != info && info.m_type == WeaponInfo.Type.EXHEAVY)
        {
            equipItem = null;

            foreach (Item item in items)
            {
                WeaponInfo itemInfo = item.m_info as WeaponInfo;

                if (itemInfo.m_type != WeaponInfo.Type.EXHEAVY && !LocalPlayerInfo.Instance.IsEquipped(item))
                {
                    if (null == equipItem || equipItem.m_info.m_level < item.m_info.m_level)
                    {
                        equipItem = item;
                    }
                }
            }

            if (null != equipItem)
            {
                EquipItem(equipItem, 2);
            }
        }

        // Retries the armor equip that prompted this once the heavy weapons are swapped out.
        Invoke("OnSelectedEquip", 0.5f);
    }

    private void OnSelectedEquip()
    {
        if (null == m_item || false == m_item.m_info.IsEquipType())
        {
            return;
        }

        // -1 is the slot used for armor and any equip group not handled below.
        int		nEquipSlot = -1;

        if (ItemInfo.Group.WEAPON == m_item.m_info.m_group)
        {
            WeaponInfo info = m_item.m_info as WeaponInfo;

            // An EXHEAVY weapon needs full armor worn. If full armor is owned but not worn, the
            // player is offered to wear it; otherwise only an explanation is shown.
            if (info.m_type == WeaponInfo.Type.EXHEAVY && LocalPlayerInfo.Instance.GetEquippedArmorItem(ArmorInfo.Type.FULL_ARMOR) == null)
            {
                if (LocalPlayerInfo.Instance.FindItemOfType(ItemInfo.Group.ARMOR, (int)ArmorInfo.Type.FULL_ARMOR) != null)
                {
                    SystemSelectDialog.ShowMessage("SYSTEM_MESSAGE_EQUIP_FULLARMOR", OnAutoEquipFullArmor, null);
                }
                else
                {
                    SystemConfirmDialog.ShowMessage("SYSTEM_MESSAGE_EXHEAVY_DESC");
                }
                return;
            }

            WeaponInfo weaponInfo1 = LocalPlayerInfo.Instance.GetEquippedWeaponInfo(1);
            WeaponInfo weaponInfo2 = LocalPlayerInfo.Instance.GetEquippedWeaponInfo(2);

            // A weapon replaces the slot whose weapon shares its bullet type, slot 1 before slot
            // 2, and otherwise goes into the active slot.
            if (null != weaponInfo1 && weaponInfo1.m_bulletType == info.m_bulletType)
            {
                nEquipSlot = 1;
            }
            else if (null != weaponInfo2 && weaponInfo2.m_bulletType == info.m_bulletType)
            {
                nEquipSlot = 2;
            }
            else // default active weapon
            {
                nEquipSlot = LocalPlayerInfo.Instance.GetActiveWeapon();
            }
        }
        else if (ItemInfo.Group.TACTICS == m_item.m_info.m_group)
        {
            // Tactics go into the first empty slot of 0 to 3; when all are full, a slot picker
            // opens with EquipItem as its callback.
            for (int i = 0; i < 4; ++i)
            {
                if (LocalPlayerInfo.Instance.GetEquippedTacticsItem(i) == null)
                {
                    EquipItem(m_item, i);
                    return;
                }
            }

            TacticsSlotDialog.Activiate(m_item, EquipItem);
            return;
        }

        else if (ItemInfo.Group.ARMOR == m_item.m_info.m_group)
        {
            ArmorInfo info = m_item.m_info as ArmorInfo;

            // Non-full armor cannot be worn with an EXHEAVY weapon equipped, so the player is
            // offered a swap to normal weapons.
            if (info.m_type != ArmorInfo.Type.FULL_ARMOR)
            {
                WeaponInfo weaponInfo1 = LocalPlayerInfo.Instance.GetEquippedWeaponInfo(1);
                WeaponInfo weaponInfo2 = LocalPlayerInfo.Instance.GetEquippedWeaponInfo(2);

                if ((null != weaponInfo1 && weaponInfo1.m_type == WeaponInfo.Type.EXHEAVY)
                    || (null != weaponInfo2 && weaponInfo2.m_type == WeaponInfo.Type.EXHEAVY))
                {
                    SystemSelectDialog.ShowMessage("SYSTEM_MESSAGE_CANT_EXHEAVY", OnAutoEquipNormalWeapon, null);
                    return;
                }
            }
        }

        EquipItem(m_item, nEquipSlot);
    }

    /// <summary>
    /// Dresses the mannequin in the goods without buying it; UpdateStatus then hides the preview
    /// button until OnClosed restores the mannequin.
    /// </summary>
    public void OnSelectedPreview()
    {
        if (null != LocalMannequin.Instance)
        {
            LocalMannequin.Instance.EquipItemWithReference(m_goods.m_item.m_id);

            m_needRestore = true;

            UpdateStatus();
        }
    }

    /// <summary>
    /// Closes this dialog and opens the upgrade dialog for the owned item; it does nothing when the
    /// item is not owned or no prefab is set.
    /// </summary>
    public void OnSelectedUpgrade()
    {
        if (null != m_item && null != m_upgradeDialogPrefab)
        {
            Close();

            GameObject obj = Instantiate(m_upgradeDialogPrefab) as GameObject;

            UpgradeDialog upgradeDlg = obj.GetComponent<UpgradeDialog>();
            if (null != upgradeDlg)
            {
                upgradeDlg.SetItem(m_item);
            }
        }
    }
    /// <summary>
    /// Reloads the inventory and broadcasts currency and inventory updates; the last one reaches
    /// OnInventoryUpdated and refreshes this dialog.
    /// </summary>
    private void OnUnlimitedCompleted()
    {
        MELDATOPluginManager.HideProgress();

        LocalPlayerInfo.Instance.UpdateInventory();

        Messenger.Broadcast(Message.MESSAGE_UPDATE_COINS, MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast(Message.MESSAGE_UPDATE_BUCKS, MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("MESSAGE_INVENTORY_UPDATED", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Shows the error string from the request unchanged.
    /// </summary>
    private void OnUnlimitedFailed(string error)
    {
        MELDATOPluginManager.HideProgress();

        SystemConfirmDialog.ShowMessage(error);
    }

    private void OnSelectedUnlimited()
    {
        // Only owned weapons that are not yet unlimited qualify.
        if (null == m_item || ItemInfo.Group.WEAPON != m_item.m_info.m_group || 0 < m_item.m_unlimited)
        {
            return;
        }

        // Same price rule as UpdateStatus, e.g. a 15-coin weapon gives goldPrice 7 and buckPrice
        // 0. Every payment mode other than BUCK is charged as gold.
        int outPrice = (int)(m_goods.m_price * 0.5f);
        int goldPrice = 0;
        int buckPrice = 0;

        if (m_goods.m_payment == Goods.ModeOfPayment.BUCK)
        {
            outPrice = Mathf.Max(1, outPrice);
            buckPrice = outPrice;
        }
        else
        {
            goldPrice = outPrice;
        }

        // Only COIN and BUCK goods are balance-checked before the request.
        if (Goods.ModeOfPayment.COIN == m_goods.m_payment)
        {
            if (LocalPlayerInfo.Instance.Coin < outPrice)
            {
                SystemSelectDialog.ShowMessage("SYSTEM_ERROR_NOT_ENOUGH_COIN", OnMoveToCashStore, null);
                return;
            }
        }
        else if (Goods.ModeOfPayment.BUCK == m_goods.m_payment)
        {
            if (LocalPlayerInfo.Instance.Buck < outPrice)
            {
                SystemSelectDialog.ShowMessage("SYSTEM_ERROR_NOT_ENOUGH_BUCK", OnMoveToCashStore, null);
                return;
            }
        }

        MELDATOPluginManager.ShowProgress();

        // The progress indicator shown above is hidden by whichever of the two callbacks runs.
        Torlatra.Instance.RequestItemUnlimited(m_item.id, goldPrice, buckPrice, OnUnlimitedCompleted, OnUnlimitedFailed);
    }

    private void OnSelectedClose()
    {
        Close();
    }
}
