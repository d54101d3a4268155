/*
 * Keeps a player's state on top of a TorlatraUser. It reads and writes equipment slots and options
 * in the user archive, mirrors the user's owned items into a local table of Item objects, and
 * derives level data and attribute totals. Initialize must run first: it stores the user, rebuilds
 * the inventory table, then Update fetches the level row and recomputes attributes. Equipment
 * slots are one flat range of numbers. Lookups go either slot → generated item id → local Item, or
 * slot → reference id → ItemManager definition for prefabs and weapon info. Attribute totals
 * combine level stats, armor, completed sets and the active weapon, then apply caps.
 */
using System;
using System.Collections.Generic;

public abstract class PlayerInfo
{
    #region XML ELEMENT
    protected const string XML_ROOT = "PLAYER_INFO";
    #endregion

    #region Weapon Slot

    /// <summary>
    /// 무기 슬롯 수
    /// </summary>
    public const int WEAPON_SLOT_COUNT  = 3;

    /// <summary>
    /// 기본 근접무기
    /// </summary>
    public const int DEFAULT_MELEE_WEAPON = 0;
    #endregion

    #region Tactics Slot

    /// <summary>
    /// 전술 슬롯 수
    /// </summary>
    public const int    TACTICS_SLOT_COUNT  = 4;

    #endregion

    protected const int UPDATE_FLAG_BASIC       = 0x0001;
    protected const int UPDATE_FLAG_INVENTORY   = 0x0002;    
    protected const int UPDATE_FLAG_EQUIPMENT   = 0x0004;
    
    // Armors
    public const int WU_EQUIP_SLOT_ARMOR_RANGE_START = 1;
    /// <summary>
    /// Equipment slot numbers are one flat range shared with TorlatraUser: armor slot = 1 + armor
    /// type ordinal, weapon slot = 6 + weapon index (0–2 gives 6–8), tactics slot = 9 + index (0–3
    /// gives 9–12).
    /// </summary>
    public const int WU_EQUIP_SLOT_HEAD = 1;
    public const int WU_EQUIP_SLOT_UPPER = 2;
    public const int WU_EQUIP_SLOT_LOWER = 3;
    public const int WU_EQUIP_SLOT_FULL_ARMOR = 4;
    /// <summary>
    /// GenerateEquippedArmorRefTable reads armor slots from the start value up to this value
    /// inclusive.
    /// </summary>
    public const int WU_EQUIP_SLOT_ARMOR_RANGE_END = 5;
    
    // Weapons
    public const int WU_EQUIP_SLOT_WEAPON_RANGE_START = 6;
    public const int WU_EQUIP_SLOT_WEAPON_0 = 6;
    public const int WU_EQUIP_SLOT_WEAPON_1 = 7;
    public const int WU_EQUIP_SLOT_WEAPON_2 = 8;
    public const int WU_EQUIP_SLOT_WEAPON_RANGE_END = 8;
    
    // Tactics
    public const int WU_EQUIP_SLOT_TACTICS_RANGE_START = 9;
    public const int WU_EQUIP_SLOT_TACTICS_0 = 9;
    public const int WU_EQUIP_SLOT_TACTICS_1 = 10;
    public const int WU_EQUIP_SLOT_TACTICS_2 = 11;
    public const int WU_EQUIP_SLOT_TACTICS_3 = 12;
    public const int WU_EQUIP_SLOT_TACTICS_RANGE_END = 12;

    // Options
    public const int WU_OPTION_ACTIVE_WEAPON = 0;
    public const int WU_OPTION_FRIEND_ID = 1;


    /// <summary>
    /// Reference ids that EquipArmor looks up in the user's inventory to refill an empty head,
    /// upper or lower slot whenever a separate armor piece is equipped.
    /// </summary>
    public const string DEFAULT_HEAD 			= "AHD10001";
    public const string DEFAULT_UPPER 			= "AUP10001";
    public const string DEFAULT_LOWER 			= "ALO10001";

    public const string DEFAULT_WEAPON_SLOT1 	= "WP000000";
    public const string DEFAULT_WEAPON_SLOT2 	= "WP000001";
    public const string DEFAULT_WEAPON_SLOT3 	= "WP000005";

    /// <summary>
    /// 유저 정보
    /// </summary>
    protected TorlatraUser                        m_user = null;

    /// <summary>
    /// 레벨 정보
    /// </summary>
    protected PlayerLevelManager.PlayerLevel    m_levelInfo = null;

    protected int                   m_updateFlag            = 0;

    /// <summary>
    /// 기본 무기
    /// </summary>
    protected string[] m_defWeapons = new string[WEAPON_SLOT_COUNT];

    /// <summary>
    /// 인벤토리    
    /// </summary>
    protected Dictionary<string, Item>  m_inventoryTable = new Dictionary<string, Item>();
    
    protected PlayerInfo()
    {
    }

    // 남자 여자에 따라 아이템 Prefab이 달라진다.
    // 내 정보에서 설정하는 성별정보를 참조해야 무방.
    public Human.Gender Gender {
        // Enum.Parse throws when the archive string is not a Human.Gender name; the setter stores
        // the name form that this getter parses back.
        get { return (Human.Gender)Enum.Parse(typeof(Human.Gender), m_user.archive.gender); }
        set { 
            // The archive is written before UpdateGender is called, so anything reading Gender
            // during that call already sees the new value.
            m_user.archive.gender = value.ToString();
            Torlatra.Instance.UpdateGender();
        }
    }

    /// <summary>
    /// 채팅 대상
    /// </summary>
    public string Partner
    {
        get { return m_user.archive.option_02; }
        set { m_user.archive.option_02 = value; }
    }

    /// <summary>
    /// 레벨 정보 갱신
    /// </summary>
    public PlayerLevelManager.PlayerLevel LevelInfo
    {
        get { return m_levelInfo; }
    }

    /// <summary>
    /// 최대 채력
    /// </summary>
    public int MaxHealthPoint 
    { 
        get 
        {                        
            // Stays 0 until Update has found a level row for the archive level.
            if (m_levelInfo != null)
            {
                return m_levelInfo.m_hp;
            }
            return 0;
        } 
    }

    /// <summary>
    /// A null user is logged but not rejected, and UpdateInventory then dereferences it and throws.
    /// Order matters: the inventory table must be rebuilt before Update, because the attribute pass
    /// finds equipped items through FindItem, and an item missing from the table contributes
    /// nothing.
    /// </summary>
    public virtual void Initialize(TorlatraUser user)
    {
        if (user == null)
        {
            UnityEngine.Debug.LogError("WITHUSER VALUE IS NULL!!");
        }

        m_user = user;

        // 인벤토리 업데이트
        UpdateInventory();

        // 갱신
        Update();
    }

    public void Update()
    {       
        // Yields null when the archive level has no row; CalculateFinalAttributes then returns
        // null and MaxHealthPoint reports 0.
        m_levelInfo = PlayerLevelManager.Instance.GetLevelInfo(m_user.archive.level);

        CalculateFinalAttributes();
    }

    public DateTime GetLatestRecommendDate()
    {
        // With nothing stored, a time exactly 24 hours before now is returned, so the caller sees
        // a date one full day in the past.
        if (string.IsNullOrEmpty(m_user.archive.option_05))
        {
            return DateTime.Now.Subtract(TimeSpan.FromHours(24));
        }
        
        // Convert.ToDateTime parses with the current culture; it reads back the yyyy-MM-dd
        // HH:mm:ss text that SetLatestRecommendDate writes and throws FormatException on text it
        // cannot parse.
        return Convert.ToDateTime(m_user.archive.option_05);
    }

    public void SetLatestRecommendDate(DateTime date)
    {
        // The pattern records no time zone, so the value reads back as an unspecified-kind time.
        m_user.archive.option_05 = date.ToString("yyyy-MM-dd HH:mm:ss");
    }

    public virtual void PrepareForPlay()
    {

    }

    public virtual int GetActiveWeaponBulletsCount()
    {
        // -1 is the base-class answer when no override supplies a count.
        return -1;
    }

    public virtual int ConsumeBullet()
    {
        return -1;
    }


    // 프리팹 반환
    public UnityEngine.GameObject GetHeadArmorPrefab()
	{
        // Full armor takes priority: its prefab stands for the head, and the head slot is only
        // consulted when no full armor is equipped.
        string headId = GetEquippedArmorRefId(ArmorInfo.Type.FULL_ARMOR);
        if (string.IsNullOrEmpty(headId))
        {
            headId = GetEquippedArmorRefId(ArmorInfo.Type.HEAD);
        }

        if (string.IsNullOrEmpty(headId))
        {
            return null;
        }        

        ItemInfo info = ItemManager.Instance.GetItemInfo(headId);
		// The raw gender string from the archive is passed on, so the prefab follows the stored
		// gender.
		if (info != null) return info.GetPrefab (m_user.archive.gender);
		return null;
	}
	
	public UnityEngine.GameObject GetUpperArmorPrefab()
	{
        string headId = GetEquippedArmorRefId(ArmorInfo.Type.FULL_ARMOR);


        // With full armor equipped the upper body has no separate prefab; the full-armor prefab is
        // served through GetHeadArmorPrefab.
        if (!string.IsNullOrEmpty(headId))
		{
			return null;
		}

        string upperArmorId = GetEquippedArmorRefId(ArmorInfo.Type.UPPER);
        ItemInfo info = ItemManager.Instance.GetItemInfo(upperArmorId);
		if (info != null) return info.GetPrefab (m_user.archive.gender);
		return null;
	}
	
	public UnityEngine.GameObject GetLowerArmorPrefab()
	{
        string upperArmorId = string.Empty;
        upperArmorId = GetEquippedArmorRefId(ArmorInfo.Type.FULL_ARMOR);

		// Same rule as the upper body: full armor suppresses the lower prefab.
		if(!string.IsNullOrEmpty(upperArmorId))
		{
			return null;
		}

        upperArmorId = GetEquippedArmorRefId(ArmorInfo.Type.LOWER);
        if (!string.IsNullOrEmpty(upperArmorId))
        {
            ItemInfo info = ItemManager.Instance.GetItemInfo(upperArmorId);
            if (info != null) return info.GetPrefab(m_user.archive.gender);
        }

        return null;
	}

    public Item GetEquippedArmorItem(ArmorInfo.Type type)
    {
        // Two lookups: slot → generated item id through the user, then that id → Item in the local
        // table. Returns null if the slot is empty or the id is not in the table.
        return FindItem(GetEquippedArmorId(type));
    }
    
    public string GetEquippedArmorRefId(ArmorInfo.Type type)
    {
        // Example: an armor type with ordinal 3 maps to slot 1 + 3 = 4, WU_EQUIP_SLOT_FULL_ARMOR.
        // Returns the reference id, which ItemManager.GetItemInfo accepts, rather than the
        // generated id.
        return m_user.GetEquipItemRefId(WU_EQUIP_SLOT_ARMOR_RANGE_START + (int)type);
    }
    
    /// <summary>
    /// 장비한 아이템 리스트 반환 (무기, 방어구)
    /// </summary>
    /// <returns></returns>
    public List<Item> GetEquippedItemList()
    {
        // Collects head, upper and lower armor, then weapon slots 1 and 2, in that order. Empty or
        // unknown slots are skipped, and full armor and weapon slot 0 are not queried.
        List<Item> itemList = new List<Item>();
        Item item = null;
        item = GetEquippedArmorItem(ArmorInfo.Type.HEAD);
        if ( item != null)
        {
            itemList.Add(item);
        }
        item = GetEquippedArmorItem(ArmorInfo.Type.UPPER);
        if ( item != null)
        {
            itemList.Add(item);
        }
        item = GetEquippedArmorItem(ArmorInfo.Type.LOWER);
        if ( item != null)
        {
            itemList.Add(item);
        }
        item = GetEquippedWeaponItem(1);
        if ( item != null)
        {
            itemList.Add(item);
        }
        item = GetEquippedWeaponItem(2);
        if ( item != null)
        {
            itemList.Add(item);
        }

        return itemList;
    }
        
    public string GetEquippedArmorId(ArmorInfo.Type type)
    {
        return m_user.GetEquipItemId(WU_EQUIP_SLOT_ARMOR_RANGE_START + (int)type);
    }
    
    public bool IsEquippedArmor(ArmorInfo.Type type)
    {
        // Checks the reference id, so a slot counts as equipped even when its generated item is
        // missing from the local table.
        return !string.IsNullOrEmpty(GetEquippedArmorRefId(type));
    }

    #region 무기

    /// <summary>
    /// 소유 무기 반환
    /// </summary>
    /// <param name="slot"></param>
    /// <returns></returns>
    public Item GetEquippedWeaponItem(int slot)
    {
        // slot is a 0-based weapon index turned into a user slot by adding 6; no range check is
        // made here.
        return FindItem(GetEquippedWeaponId(slot));
    }
    
    public virtual Item GetEquippedActiveWeaponItem()
    {
        // The active index comes from archive option_01 and is 1 when nothing is stored.
        return GetEquippedWeaponItem(GetActiveWeapon());
    }
    

    /// <summary>
    /// 장비 무기 아이템 ID(생성된 ID) 반환
    /// </summary>
    /// <param name="slot"></param>
    /// <returns></returns>
    public string GetEquippedWeaponId(int slot)
    {
        return m_user.GetEquipItemId(WU_EQUIP_SLOT_WEAPON_RANGE_START + slot);
    }
    
    /// <summary>
    /// 장비 무기 아이템 Ref ID 반환
    /// </summary>
    /// <param name="slot"></param>
    /// <returns></returns>
    public string GetEquippedWeaponRefId(int slot)
    {
        // Only logs when uninitialised; the next line still dereferences the null user and throws.
        if (m_user == null)
        {
            UnityEngine.Debug.LogError("NOT INITIALIZED USER INFO");
        }

        return m_user.GetEquipItemRefId(WU_EQUIP_SLOT_WEAPON_RANGE_START + slot);
    }

    /// <summary>
    /// 장비 무기 아이템 ID(생성된 ID) 반환
    /// </summary>
    /// <param name="slot"></param>
    /// <returns></returns>
    public string GetEquippedActiveWeaponItemId()
    {        
        return GetEquippedWeaponId(GetActiveWeapon());
    }

    public WeaponInfo GetEquippedWeaponInfo(int slot)
    {
        ItemInfo itemInfo = ItemManager.Instance.GetItemInfo(GetEquippedWeaponRefId(slot));
        // A missing reference id and a non-weapon definition both yield null; the type test guards
        // the cast.
        if (itemInfo is WeaponInfo)
        {
            return (WeaponInfo)itemInfo;
        }
        return null;
    }

    public WeaponInfo GetEquippedActiveWeaponInfo()
    {
        return GetEquippedWeaponInfo(GetActiveWeapon());
    }

    #endregion

    protected virtual bool EquipArmor(string itemId)
    {
        // The item must already be in the local table; otherwise no slot changes and false is
        // returned.
        Item item = FindItem(itemId);
        if (item == null)
        {
            return false;
        }
        // A direct cast, so an inventory item whose info is not ArmorInfo throws
        // InvalidCastException here.
        ArmorInfo info = (ArmorInfo)item.m_info;

        m_user.EquipItem(WU_EQUIP_SLOT_ARMOR_RANGE_START + (int)info.m_type, itemId);

        // Full armor and separate pieces exclude each other. Equipping full armor empties every
        // other slot in the armor type range. Equipping a piece empties the full-armor slot and
        // refills any empty head, upper or lower slot with the default piece from the inventory.
        if (info.m_type == ArmorInfo.Type.FULL_ARMOR)
        {
            for (int wuEquipSlot = WU_EQUIP_SLOT_ARMOR_RANGE_START; wuEquipSlot < WU_EQUIP_SLOT_ARMOR_RANGE_START + (int)ArmorInfo.Type._COUNT; ++wuEquipSlot)
            {
                if (wuEquipSlot != WU_EQUIP_SLOT_FULL_ARMOR)
                    m_user.UnequipItem(wuEquipSlot);                
            }
        }
        else
        {   
            m_user.UnequipItem(WU_EQUIP_SLOT_FULL_ARMOR);
            // The default is found by reference id in the user's inventory, and whatever
            // GetItemIdWithRefId returns is equipped as is.
            if (m_user.GetEquipItemId(WU_EQUIP_SLOT_HEAD) == null)
            {
                m_user.EquipItem(WU_EQUIP_SLOT_HEAD, m_user.GetItemIdWithRefId(DEFAULT_HEAD));
            }
            if (m_user.GetEquipItemId(WU_EQUIP_SLOT_UPPER) == null)
            {
                m_user.EquipItem(WU_EQUIP_SLOT_UPPER, m_user.GetItemIdWithRefId(DEFAULT_UPPER));
            }
            if (m_user.GetEquipItemId(WU_EQUIP_SLOT_LOWER) == null)
            {
                m_user.EquipItem(WU_EQUIP_SLOT_LOWER, m_user.GetItemIdWithRefId(DEFAULT_LOWER));
            }
        }

        return true; 
    }

    protected virtual bool EquipWeapon(string itemId, int slot)
    {
        // Unlike EquipArmor and EquipTactics, the id is written without an inventory lookup, and
        // true is returned every time.
        m_user.EquipItem(WU_EQUIP_SLOT_WEAPON_RANGE_START + slot, itemId);

        return true;
    }

    protected virtual bool EquipTactics(string itemId, int slot)
    {
        Item item = FindItem(itemId);
        if (item == null)
        {
            return false;
        }

        // Tactics index 0–3 maps to slots 9–12.
        m_user.EquipItem(WU_EQUIP_SLOT_TACTICS_RANGE_START + slot, itemId);

        return true;
    }

    /// <summary>
    /// 활성화 무기 슬롯 인덱스
    /// </summary>
    /// <returns></returns>
    public int GetActiveWeapon()
    {
        // A null archive is only logged; the next access still dereferences it and throws.
        if (m_user.archive == null)
        {
            UnityEngine.Debug.LogError("NOT INITIALIZED ARCHIVE");
        }

        // Nothing stored means weapon index 1. Otherwise the stored text must be an integer, or
        // Convert.ToInt32 throws FormatException.
        if (string.IsNullOrEmpty(m_user.archive.option_01))
        {
            return 1;
        }

        return Convert.ToInt32(m_user.archive.option_01);
    }

    /// <summary>
    /// 활성화 무기 변경
    /// </summary>
    /// <param name="slot"></param>
    /// <returns></returns>
    public virtual bool SetActiveWeapon(int slot)
    {
        // Returns false for an index of 3 or more and for the index that is already active; a
        // false result means nothing was written.
        if ((WEAPON_SLOT_COUNT <= slot) || (GetActiveWeapon() == slot))
        {
            return false;
        }

        // Stored as text in option_01, which GetActiveWeapon parses back.
        m_user.archive.option_01 = slot.ToString();
        return true;
    }    

    public Dictionary<ArmorInfo.Type, string> GenerateEquippedArmorRefTable()
    {
        Dictionary<ArmorInfo.Type, string> table = new Dictionary<ArmorInfo.Type, string>();
        
        // Each non-empty slot is keyed by slot − 1 as an armor type, so slot 4 becomes ordinal 3;
        // empty slots leave no key.
        for (int wuEquipSlot = WU_EQUIP_SLOT_ARMOR_RANGE_START; wuEquipSlot <= WU_EQUIP_SLOT_ARMOR_RANGE_END; ++wuEquipSlot)
        {
            string equippedRefId = m_user.GetEquipItemRefId(wuEquipSlot);
            if (string.IsNullOrEmpty(equippedRefId))
            {
                continue;
            }
            
            // 머리, 갑옷, 하의 순서로 받는다
            table[(ArmorInfo.Type)(wuEquipSlot - WU_EQUIP_SLOT_ARMOR_RANGE_START)] = equippedRefId;
        }
        return table;
    }

    /// <summary>
    /// 속성 정보 취합
    /// </summary>
    /// <param name="attributes"></param>
    /// <param name="attrDefaultDict"></param>
    /// <param name="attrPercentDict"></param>
    private void CollectAttributes(List<Attr> attributes, Dictionary<Attr.Type, Attr> attrDefaultDict, Dictionary<Attr.Type, Attr> attrPercentDict)
    {
        // Sorts attributes into two buckets: POW goes to the flat bucket and every other type goes
        // to the percent bucket. Zero values are skipped, so they create no entry. The first
        // attribute of a type starts the entry via new Attr(attr), and later ones of that type are
        // handed to that entry's Add.
        foreach (Attr attr in attributes)
        {
            if (attr.m_value == 0.0f)
            {
                continue;
            }
            else if (attr.m_type == Attr.Type.POW)
            {
                if (attrDefaultDict.ContainsKey(attr.m_type))
                {
                    attrDefaultDict[attr.m_type].Add(attr);
                }
                else
                {
                    attrDefaultDict[attr.m_type] = new Attr(attr);                    
                }
            }
            else
            {
                if (attrPercentDict.ContainsKey(attr.m_type))
                {
                    attrPercentDict[attr.m_type].Add(attr);
                }
                else
                {
                    attrPercentDict[attr.m_type] = new Attr(attr);
                }
            }    
        }
    }

    public List<Attr> GetEquippedItemsAttributes(List<Attr> defAttributes)
    {
        // Totals are gathered per type from level stats, armor, completed sets and the active
        // weapon, in that order. Percent totals are then merged into the flat ones and clamped.
        Dictionary<Attr.Type, Attr> defaultDict = new Dictionary<Attr.Type, Attr>();
        Dictionary<Attr.Type, Attr> percentDict = new Dictionary<Attr.Type, Attr>();

        // 기본 스텟을 설정한다.
        if (defAttributes != null)
        {
            CollectAttributes(defAttributes, defaultDict, percentDict);
        }

        // 장착한 아이템들의 속성을 가져온다.
        for (int i = 0; i < (int)ArmorInfo.Type._COUNT; ++i)
        {
            // Every armor type ordinal is tried, including full armor; items absent from the local
            // table are skipped.
            Item item = GetEquippedArmorItem((ArmorInfo.Type)i);
            if (item != null)
            {
                CollectAttributes(item.GetModifiedAttributes(), defaultDict, percentDict);
            }
        }

        // 세트 아이템을 취합한다.
        List<string> setItemList = new List<string>();
        Dictionary<string, SetInfo> setSet = new Dictionary<string, SetInfo>();
        for (int i = 0; i < (int)ArmorInfo.Type._COUNT; ++i)
        {
            Item item = GetEquippedArmorItem((ArmorInfo.Type)i);
            if (item != null)
            {
                // Each worn piece that belongs to a known set adds its reference id to
                // setItemList, and each set is recorded once by id. Two pieces of one set
                // therefore give one setSet entry but two ids in the list.
                SetInfo setInfo = ItemManager.Instance.GetSetInfo(item.m_info.m_setId);
                if (setInfo != null)
                {
                    setItemList.Add(item.m_info.m_id);
                    if (!setSet.ContainsKey(setInfo.m_id))
                    {
                        setSet.Add(setInfo.m_id, setInfo);
                    }
                }
            }
        }

        // 세트 속성 조합 테스트
        if (0 < setSet.Count)
        {
            List<SetInfo> effectedSetList = new List<SetInfo>();
            foreach (KeyValuePair<string, SetInfo> pair in setSet)
            {
                // CheckCollection receives the ids of all worn set pieces across every set; only
                // the sets it accepts add their attributes.
                if (pair.Value.CheckCollection(setItemList))
                {
                    effectedSetList.Add(pair.Value);
                }
            }

            // 속성 얻기
            foreach (SetInfo info in effectedSetList)
            {
                CollectAttributes(info.m_attributes, defaultDict, percentDict);
            }
        }

        // 현재 활성화된 무기의 정보가져오기
        Item activeWeapon = GetEquippedActiveWeaponItem();
        // Only the active weapon's attributes count; the other weapon slots add nothing.
        if (activeWeapon != null)
        {
            CollectAttributes(activeWeapon.GetModifiedAttributes(), defaultDict, percentDict);
        }

        // 퍼센테이지 속성 조합
        foreach (KeyValuePair<Attr.Type, Attr> pair in percentDict)
        {
            // Example: a flat total of 50 and a percent total of 20 for one type give 50 + 50 ×
            // 0.2 = 60. A percent total with no flat counterpart is copied over unchanged.
            if (defaultDict.ContainsKey(pair.Key))
            {
                defaultDict[pair.Key].m_value += defaultDict[pair.Key].m_value * (pair.Value.m_value * 0.01f);
            }
            else
            {
                defaultDict[pair.Key] = new Attr(pair.Value);
            }
        }

        // Speed is capped at 20 when positive and floored at −35 otherwise: 27 becomes 20, −40
        // becomes −35, and 0 stays 0.
        if (defaultDict.ContainsKey(Attr.Type.SPD))
        {
            Attr attr = defaultDict[Attr.Type.SPD];

            if (0f < attr.Value)            
                attr.Value = UnityEngine.Mathf.Min(20f, attr.Value);            
            else
                attr.Value = UnityEngine.Mathf.Max(-35f, attr.Value);            
        }

        // Defense only has an upper cap: 95 becomes 90, and negative values pass through.
        if (defaultDict.ContainsKey(Attr.Type.DEF))
        {
            Attr attr = defaultDict[Attr.Type.DEF];
            attr.Value = UnityEngine.Mathf.Min(90f, attr.Value);
        }
        
        // The list order follows dictionary enumeration, not attribute type.
        return new List<Attr>(defaultDict.Values);
    }

    public List<Attr> GetEquippedItemsAttributes()
    {
        return GetEquippedItemsAttributes(null);
    }

    /// <summary>
    /// 최종 속성(스텟)치 계산
    /// </summary>
    public virtual List<Attr> CalculateFinalAttributes()
    {
        // 이 클래스는 착용한 아이템의 속성치를 계산해 주는 역할을 가진다. 지금은 이것이 필요하지 않으나 추후 필요에 의해
        // 메서드를 추가할 수 있으니 기존 메서드 명으로 맞추어 둔다.
        // 레벨의 추가 스텟 (ex. Hp 증가)
        if (m_levelInfo == null)
        {
            // Without a level row there are no totals at all, even with equipment worn.
            return null;
        }

        // Level stats seed the totals. HP is not among them, since PlayerLevelManager keeps it in
        // m_hp instead of m_attributes.
        return GetEquippedItemsAttributes(m_levelInfo.m_attributes);
    }

    public string GetDefaultWeapon(int slotId)
    {
        // slotId indexes a 3-element array; values outside 0–2 throw IndexOutOfRangeException.
        return m_defWeapons[slotId];
    }

    #region PlayerInventory
    //////////////////////////////////////////////////////////////////
    // Player Inventroy                                             //
    //////////////////////////////////////////////////////////////////

    /// <summary>
    /// 아이템 ID로 아이템 반환
    /// </summary>
    /// <param name="itemId">아이템 ID</param>
    /// <returns>아이템</returns>
    public Item FindItem(string itemId)
    {
        // Null or empty ids return null without touching the table.
        if (string.IsNullOrEmpty(itemId))
        {
            return null;
        }        
        if (m_inventoryTable.ContainsKey(itemId))
        {
            return m_inventoryTable[itemId];
        }        
        return null;
    }

    /// <summary>
    /// 아이템 참조 ID로 아이템 반환
    /// </summary>
    /// <param name="itemRefId">아이템 참조 ID</param>
    /// <returns>아이템</returns>
    public Item FindItemWithRefId(string itemRefId)
    {
        foreach (KeyValuePair<string, Item> pair in m_inventoryTable)
        {
            // Linear scan that returns the first match in dictionary enumeration order; when
            // several items share a reference id, which one comes back is not fixed by key.
            if (pair.Value.m_info.m_id.Equals(itemRefId))
            {                
                return pair.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// 유형별 소유 아이템 반환
    /// </summary>
    /// <param name="itemGroup">아이템 그룹</param>
    /// <param name="itemType">아이템 타입</param>
    /// <returns></returns>
    public Item FindItemOfType(ItemInfo.Group itemGroup, int itemType)
    {
        foreach (KeyValuePair<string, Item> pair in m_inventoryTable)
        {
            Item item = pair.Value;
            // Both the group and IsType must match; the first match in enumeration order wins.
            if (item.m_info.m_group == itemGroup && item.m_info.IsType(itemType))
            {
                return item;
            }
        }
        return null;
    }
    

    /// <summary>
    /// 유형별 소유 아이템 리스트 반환
    /// </summary>
    /// <param name="itemGroup">아이템 그룹</param>
    /// <returns></returns>
    public List<Item> FindItemsOfType(ItemInfo.Group itemGroup)
    {
        List<Item> result = new List<Item>();
        foreach (KeyValuePair<string, Item> pair in m_inventoryTable)
        {
            Item item = pair.Value;
            if (item.m_info.m_group == itemGroup)
            {
                result.Add(item);
            }
        }
        return result;
    }    

    /// <summary>
   /// 인벤토리 정보를 갱신한다
   /// </summary>
    public void UpdateInventory()
    {
        // 현재 user 정보로부터 인벤토리 정보를 갱신 한다. 처음 인벤토리 정보를 읽을때나 정보가 갱신될때 필요하다
        if (m_user == null)
        {
            UnityEngine.Debug.LogError("USER INFO IS NULL!!");
        }

        // 이전 가지고 있던 인벤토리 제거
        if (0 < m_user.m_inventoryTable.Count)
        {
            // 아이템 목록 세팅
            List<Item> updateItem = new List<Item>();
            // An id already in the table keeps its existing Item object with grade, unlimited flag
            // and quantity refreshed, so references held elsewhere stay current. A new id is
            // created through ItemManager.
            foreach (KeyValuePair<string, TorlatraUser.OwnedItem> pair in m_user.m_inventoryTable)
            {
                Item item = null;
                TorlatraUser.OwnedItem owedItem = pair.Value;

                // 이미 구매한 것(dic value contain key)
                if (m_inventoryTable.ContainsKey(pair.Value.id))
                {
                    item = m_inventoryTable[pair.Value.id];

                    // 갱신사항 (업그레이드, 무제한 여부, 수량) : 이전 info를 가지고 만들어짐.
                    item.m_upgrade = owedItem.grade;
                    item.m_unlimited = owedItem.unlimited;
                    item.SetQuantity(owedItem.quantity);
                }
                else // 구매하지 않은 것 (create item으로 만들어짐)
                {
                    item = ItemManager.Instance.CreateItem(owedItem.id, owedItem.grade, owedItem.quantity, owedItem.unlimited, owedItem.reference);
                }

                // A creation that returns null is dropped, so that item is absent from the table
                // afterwards.
                if (item != null)
                {
                    updateItem.Add(item);
                }
            }

            // 기존 인벤토리 아이템 목록 삭제
            m_inventoryTable.Clear();

            // 모든 정보 갱신
            foreach (var item in updateItem)
            {
                // Clearing first and re-adding only the collected items removes entries the user
                // no longer owns; the key is the Item's own id, not the user-table key.
                m_inventoryTable[item.id] = item;
            }
        }
        else
        {
            // An empty user inventory empties the local table as well.
            m_inventoryTable.Clear();
        }
    }
    #endregion
}
