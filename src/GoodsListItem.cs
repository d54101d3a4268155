/*
 * One goods slot in a row. It shows the name, type, price, ownership tags, upgrade pips and
 * attribute text for a Goods entry, checked against the local player's inventory. Set fills the
 * slot and spawns the item icon, and ResetSlot clears it. UpdateStatus re-reads the inventory and
 * redraws; it runs from Set, from OnEnable and when the controller refreshes. A click calls back
 * to the controller to open the order dialog next to the slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoodsListItem : MonoBehaviour
{
    /// <summary>
    /// GoodsGroup.Add reads this to find a free slot. Set sets it and ResetSlot clears it.
    /// </summary>
    public bool m_used = false;
    public Goods m_goods;
    public TextMeshController m_nameText;
    public TextMeshController m_setText;
    public TextMeshController m_typeText;
    public TextMeshController m_priceText;
    public TextMeshController m_quantityText;
    public TextMeshController m_statusText;
    public GameObject m_commonInfoGroup;
    public GameObject m_weaponInfoGroup;
    public TextMeshController m_attrNameText;
    public TextMesh m_attrValueText;
    public TextMeshController m_weaponAttrNameText;
    public TextMesh m_weaponAttrValueText;
    public exSpriteBorder m_weaponReload;
    public exSpriteBorder m_weaponFrequency;
    public Transform m_slotTransform;
    public Transform m_cashSlotTransform;
    public GameObject m_defaultTag;
    public GameObject m_equippedTag;
    public GameObject m_ownedTag;
    public GameObject m_newTag;
    public GameObject m_unlimitedTag;
    public exSprite m_iconCoins;
    public exSprite m_iconBucks;
    public GameObject m_upgradeGroup;
    /// <summary>
    /// UpdateStatus loops over the full array length, so every element must be assigned.
    /// </summary>
    public exSprite[] m_upgradePhase = new exSprite[5];

	/// <summary>
	/// The row index that is passed to the controller's ScrollTo on click.
	/// </summary>
	int m_groupIndex;
    UIButton m_button;
    /// <summary>
    /// The player's owned Item for these goods, or null when it is not owned. When it is set,
    /// UpdateAttributes shows modified attributes and upgrade bonuses.
    /// </summary>
    Item m_item;
    GameObject m_icon;
    Transform m_transform;
	GoodsListController m_controller;
    /// <summary>
    /// Full bar widths captured in Awake; the weapon bars are scaled against them.
    /// </summary>
    float m_defWeaponFrequencyWidth;
    float m_defWeaponReloadWidth;

    void Awake()
    {
        m_transform = transform;
        m_button = GetComponent< UIButton >();
        m_button.SetValueChangedDelegate(OnSelected);
        m_defWeaponFrequencyWidth = m_weaponFrequency.width;
        m_defWeaponReloadWidth = m_weaponReload.width;
    }

    /// <summary>
    /// Redraws when the slot is re-enabled, for example when GoodsGroup activates slot 2. It does
    /// nothing while the slot is empty.
    /// </summary>
    void OnEnable()
    {
        UpdateStatus();
    }

    public void Initialize(GoodsListController controller)
    {
        m_controller = controller;
    }

    /// <summary>
    /// CASH and BUCK names are orange and all others pale cyan. Armor shows a SET label when its
    /// set id is non-empty and not "0". Weapons show sub-type/bullet type and the stat bars. Other
    /// groups hide the type and set text.
    /// </summary>
    void UpdateInfo()
    {
        m_nameText.Text = m_goods.m_item.m_name;
        if (m_goods.m_payment == Goods.ModeOfPayment.CASH)
        {
            m_nameText.SetColor(new Color(1.0f, 0.53f, 0.0f));
        }
        else if (m_goods.m_payment == Goods.ModeOfPayment.BUCK)
        {
            m_nameText.SetColor(new Color(1.0f, 0.53f, 0.0f));
        }
        else
        {
            m_nameText.SetColor(new Color(0.86f, 1.0f, 1.0f));
        }

        if (m_goods.m_item.m_group == ItemInfo.Group.ARMOR || m_goods.m_item.m_group == ItemInfo.Group.WEAPON)
        {
            m_typeText.gameObject.SetActive(true);

            if (m_goods.m_item.m_group == ItemInfo.Group.ARMOR)
            {
                m_commonInfoGroup.SetActive(true);
                m_weaponInfoGroup.SetActive(false);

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
                m_commonInfoGroup.SetActive(false);
                m_weaponInfoGroup.SetActive(true);
                m_setText.gameObject.SetActive(false);

                // Items in the WEAPON group are read as WeaponInfo for the bullet type, frequency
                // and reload time.
                WeaponInfo weaponInfo = m_goods.m_item as WeaponInfo;
                m_typeText.Text = TextManager.Instance.Get(m_goods.m_item.GetSubTypeString()) + "/" + TextManager.Instance.Get("BULLET_TYPE_" + weaponInfo.m_bulletType.ToString());

                // The frequency bar grows with Frequency, and the reload bar is inverted so a
                // shorter reload gives a longer bar. Example: a reload time of a quarter of
                // MAX_RELOADTIME fills 75% of the default width.
                m_weaponFrequency.width = (weaponInfo.Frequency / WeaponInfo.MAX_FREQUENCY) * m_defWeaponFrequencyWidth;
                m_weaponReload.width = (1.0f - (weaponInfo.ReloadTime / WeaponInfo.MAX_RELOADTIME)) * m_defWeaponReloadWidth;
            }
        }
        else
        {
            m_commonInfoGroup.SetActive(true);
            m_weaponInfoGroup.SetActive(false);
            m_typeText.gameObject.SetActive(false);
            m_setText.gameObject.SetActive(false);
        }
        
        Item item = LocalPlayerInfo.Instance.FindItemWithRefId(m_goods.m_item.m_id);
        // This condition reduces to "not owned, or not unique", so owned unique items hide their
        // price. The coin or buck icon follows the payment mode, and CASH shows neither.
        if (item == null || (item != null && m_goods.m_item.IsUniqueType() == false))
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
	
    /// <summary>
    /// Uses the owned item's modified attributes when one exists, otherwise the base item's
    /// attributes. Each extra value line gets a matching empty name line to keep the two columns
    /// aligned.
    /// </summary>
    void UpdateAttributes()
    {
        List<Attr> attributes = null;
        if (m_item == null)
        {
            attributes = m_goods.m_item.m_attributes;    
        }
        else
        {
            attributes = m_item.GetModifiedAttributes();
        }

        string attrName = string.Empty;
        string attrValue = string.Empty;
        Attributes.GetAttributesString(attributes, out attrName, out attrValue);

        // CASH-group goods get no count line.
        if (m_goods.m_item.m_group != ItemInfo.Group.CASH)
        {
            // Example: item count 10 and pack count 3 give "10 x 3 PACK". Item count 10 alone
            // gives "x 10", and pack count 3 alone gives "3 PACK".
            if (m_goods.m_item.m_count > 1 && m_goods.m_count > 1)
            {
                attrName += "\n";
                attrValue += string.Format("\n{0} x {1} PACK", m_goods.m_item.m_count, m_goods.m_count);
            }
            else if (m_goods.m_item.m_count > 1)
            {
                attrName += "\n";
                attrValue += string.Format("\nx {0}", m_goods.m_item.m_count);
            }
            else if (m_goods.m_count > 1)
            {
                attrName += "\n";
                attrValue += string.Format("\n{0} PACK", m_goods.m_count);
            }
        }

        if (m_goods.m_item.m_group == ItemInfo.Group.WEAPON)
        {
            if (m_item != null && 0 < m_item.m_upgrade)
            {
                // Each upgrade level adds 20% capacity and 12.5% reload. At level 3 that is +60%
                // and +37%, because the int cast drops the .5.
                float capa_weight = (float)m_item.m_upgrade * 0.2f;
                attrName += "\n" + TextManager.Instance.Get("WEAPON_CAPACITY") + ":";
                attrName += "\n" + TextManager.Instance.Get("WEAPON_RELOAD") + ":";
                float reload_weight = (float)m_item.m_upgrade * 0.125f;

                attrValue += "\n<color=#00C800FF>+" + ((int)(100.0f * capa_weight)).ToString() + "%</color>";
                attrValue += "\n<color=#00C800FF>+" + ((int)(100.0f * reload_weight)).ToString() + "%</color>";
            }

            // Weapons and other items write to separate text pairs, matching the info group
            // UpdateInfo activated.
            m_weaponAttrNameText.Text = attrName;
            m_weaponAttrValueText.text = attrValue;
        }
        else
        {
            m_attrNameText.Text = attrName;
            m_attrValueText.text = attrValue;
        }
    }

    /// <summary>
    /// Destroying the icon keeps a reused row from showing the previous goods' icon. The slot is
    /// then marked free for GoodsGroup.Add.
    /// </summary>
    public void ResetSlot()
    {
        m_used = false;
        m_goods = null;
        if (null != m_icon)
        {
            Destroy(m_icon);
            m_icon = null;
        }

        enabled = false;
    }

    /// <summary>
    /// Re-enables the component, marks the slot used and spawns the icon. CASH goods go under the
    /// cash slot transform, everything else under the normal slot. The icon sits at the parent's
    /// origin at unit scale, and UpdateStatus then draws the slot.
    /// </summary>
    public void Set(int groupIndex, Goods goods)
    {
        m_groupIndex = groupIndex;
        enabled = true;
        m_used = true;
        m_goods = goods;
        // The owned item is looked up here and again on every UpdateStatus, which keeps
        // UpdateAttributes current.
        m_item = LocalPlayerInfo.Instance.FindItemWithRefId(goods.m_item.m_id);
        if (null != m_goods.m_item.m_iconPrefab)
        {
            m_icon = Instantiate(m_goods.m_item.m_iconPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            if (null != m_icon)
            {
                if (goods.m_item.m_group == ItemInfo.Group.CASH)
                {
                    m_icon.transform.parent = m_cashSlotTransform;
                }
                else
                {
                    m_icon.transform.parent = m_slotTransform;
                }
                m_icon.transform.localScale = Vector3.one;
                m_icon.transform.localPosition = Vector3.zero;
                // The icon takes its parent's layer so it is rendered together with the slot.
                m_icon.layer = m_icon.transform.parent.gameObject.gameObject.layer;
            }
        }
        UpdateStatus();
    }

    /// <summary>
    /// Empty slots never match; otherwise the goods id must be equal.
    /// </summary>
    public bool IsSet(string goodsId)
    {
        if (null == m_goods)
        {
            return false;
        }

        return (m_goods.m_id.Equals(goodsId));
    }

    /// <summary>
    /// When the item is not owned, the slot shows the NEW and default tags and hides status,
    /// quantity and upgrade pips. When owned, equip-type items show EQUIPPED in cyan or OWNED in
    /// yellow with the matching tag. Other owned items show OWNED.
    /// </summary>
    public void UpdateStatus()
    {
        if (null == m_goods)
        {
            return;
        }

        UpdateInfo();

        Item item = LocalPlayerInfo.Instance.FindItemWithRefId(m_goods.m_item.m_id);
        m_item = item;
        if (item == null)
        {
            m_statusText.gameObject.SetActive(false);
            m_newTag.SetActive(true);
            m_unlimitedTag.SetActive(false);

            m_defaultTag.SetActive(true);
            m_equippedTag.SetActive(false);
            m_ownedTag.SetActive(false);
            m_quantityText.gameObject.SetActive(false);
            m_upgradeGroup.SetActive(false);
        }
        else
        {
            m_statusText.gameObject.SetActive(true);
            m_newTag.SetActive(false);

            if (item.m_info.IsEquipType() == true)
            {
                bool isEquiped = LocalPlayerInfo.Instance.IsEquipped(item);

                m_statusText.gameObject.SetActive(true);

                if (isEquiped)
                {
                    m_statusText.Text = TextManager.Instance.Get("EQUIPPED");
                    m_statusText.SetColor(new Color(0f, 1f, 1f, 0.75f));
                }
                else
                {
                    m_statusText.Text = TextManager.Instance.Get("OWNED");
                    m_statusText.SetColor(new Color(1f, 1f, 0f, 0.75f));
                }

                m_equippedTag.SetActive(isEquiped);
                m_ownedTag.SetActive(!isEquiped);

                if (item.m_info.IsUpgradeType())
                {
                    ItemUpgradeInfoDict.UpgradeInfo upgradeInfo = ItemUpgradeInfoDict.Instance.Find(item.m_info.m_upgradeRefId);
                    if (upgradeInfo != null)
                    {
                        m_upgradeGroup.SetActive(true);
                        // Pips are visible up to the maximum grade and lit up to the current
                        // upgrade. Example: max grade 3 and upgrade 1 show pips 0 to 2, light only
                        // pip 0 and hide pips 3 and 4.
                        for (int i = 0; i < m_upgradePhase.Length; ++i)
                        {
                            m_upgradePhase[i].gameObject.SetActive(i < upgradeInfo.m_maxGrade);
                            m_upgradePhase[i].enabled = (i < item.m_upgrade);
                        }
                    }
                    else
                    {
                        m_upgradeGroup.SetActive(false);
                    }
                }
                else
                {
                    m_upgradeGroup.SetActive(false);
                }
            }
            else
            {
                m_equippedTag.SetActive(false);
                m_ownedTag.SetActive(true);
                m_upgradeGroup.SetActive(false);

                m_statusText.Text = TextManager.Instance.Get("OWNED");
                m_statusText.SetColor(new Color(1f, 1f, 0f, 0.75f));
            }

            // Unique items show no quantity.
            if (item.m_info.IsUniqueType())
            {
                m_quantityText.gameObject.SetActive(false);
            }
            else
            {
                m_quantityText.gameObject.SetActive(true);
                m_quantityText.Text = item.Quantity.ToString();
            }

            // The unlimited tag shows only when m_unlimited is positive.
            m_unlimitedTag.SetActive(0 < item.m_unlimited);
        }

        // Runs last so that it sees the m_item just looked up.
        UpdateAttributes();
    }

    public void OnSelected(IUIObject obj)
    {
        // The local point (-110, 72.5) is half of the 220 x 145 rect size to the left and up.
        // Converted to world space, it becomes the rect origin that is handed to the order dialog.
        Vector3 position = m_transform.TransformPoint(new Vector3(-110.0f, 72.5f, 0.0f));
        m_controller.ScrollTo(m_groupIndex);
        m_controller.ShowOrderDialog(gameObject, m_goods, new Rect(position.x, position.y, 220.0f, 145.0f));
    }
}
