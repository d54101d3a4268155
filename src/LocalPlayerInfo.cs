/*
 * Keeps the local player's profile: level, experience, coin and buck values, which are read and
 * written straight through the user's archive, plus per-type bullet counts, the cached active
 * weapon, equipment routing and an inventory keyed by item info id. A single shared instance is
 * created lazily through Instance. Mutating methods set bit 1 of m_updateFlag for archive values
 * and bit 2 for inventory changes, then broadcast Messenger messages so listeners can refresh.
 * Initialize caches the active weapon, and PrepareForPlay refills magazines before play.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalPlayerInfo : PlayerInfo
{
    public LocalPlayerInfo() { }

    /// <summary>
    /// Shared instance, created on the first read of Instance with the parameterless constructor.
    /// </summary>
    static LocalPlayerInfo s_instance = null;

    public static LocalPlayerInfo Instance
    {
        get {
            if ( s_instance == null ) {
                s_instance = new LocalPlayerInfo();
            }
            return s_instance; 
        }
    }

    /// <summary>
    /// Level, Exp, Coin and Buck are plain pass-throughs to the archive; setting them directly
    /// skips the update flag, achievement checks and broadcasts that AddCoin, AddExp and similar
    /// methods perform.
    /// </summary>
    public int Level
    {
        get { return m_user.archive.level; }
        set { m_user.archive.level = value; }
    }

    public int Exp
    {
        get { return m_user.archive.exp; }
        set { m_user.archive.exp = value; }
    }

    public int Coin
    {
        get { return m_user.archive.coin; }
        set { m_user.archive.coin = value; }
    }

    public int Buck
    {
        get { return m_user.archive.buck; }
        set { m_user.archive.buck = value; }
    }

	public override void Initialize(TorlatraUser user) 
	{
		// The base runs first so the active weapon lookup below sees the new user's equipment.
		base.Initialize(user);
		UpdateActiveWeapon ();
	}	


	public bool HasAvailableAchievementReward()
	{
		// Returns true at the first titled achievement that the user has a record for whose points
		// reached max_point while reward is still 0; untitled achievements and those without a
		// record are skipped.
		foreach(KeyValuePair<string, AchievementInfo> item in AchievementManager.Instance)
		{
			if(string.IsNullOrEmpty(item.Value.m_title))
				continue;
			
			TorlatraLocalUser.Achievement ach = Torlatra.Instance.User.GetAchivement(item.Value.m_id);
			if(ach == null) continue;
			
			if(ach.reward == 0 && ach.cur_point >= ach.max_point)	{
				return true;
			}
		}
		return false;
	}
	
	public bool IsAchievementsUpdated()
	{
		return (m_user as TorlatraLocalUser).IsAchievementsUpdated();
	}
	
	public void AddCoin(int coin)
	{
        // Zero or negative amounts are ignored, so no flag, achievement check or broadcast happens
        // for them.
        if( 0 >= coin ) {
            return;
        }

        Coin += coin;
		m_updateFlag |= 1;
		
		// Notify checking additional achievements with added coin point
		AchievementManager.Instance.CheckWithAdd("COIN" , coin);
		Messenger.Broadcast (Message.MESSAGE_UPDATE_COINS, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	public bool ConsumeCoin(int coin)
	{
        // A zero amount or a balance below the amount returns false and leaves Coin unchanged.
        if( coin == 0 ) {
            return false;
        }

        if ( Coin >= coin ) {
            Coin -= coin;
			m_updateFlag |= 1;
			Messenger.Broadcast (Message.MESSAGE_UPDATE_COINS, MessengerMode.DONT_REQUIRE_LISTENER);
			return true;
		}
		return false;
	}
	
	public void AddBuck(int buck)
	{
		// Unlike AddCoin, the amount is added without any range check.
		Buck += buck;
		m_updateFlag |= 1;
		
		// Notify checking additional achievements with added buck point
		AchievementManager.Instance.CheckWithAdd("BUCK" , buck);
		Messenger.Broadcast (Message.MESSAGE_UPDATE_BUCKS, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	// 0 : ok, > 0 : level, < 0 Error
	public int AddExp(int expPoint)
	{
		if( Exp >= PlayerLevelManager.Instance.MaxExp )
			return -1;

		m_updateFlag |= 1;
		
		Exp = Mathf.Min(Exp + expPoint, PlayerLevelManager.Instance.MaxExp);
        if ( PlayerLevelManager.Instance.IsLevelUp( Level, Exp ) ) {
            PlayerLevelManager.PlayerLevel nextLevel = PlayerLevelManager.Instance.GetNextLevel( Level );
            if( nextLevel != null ) {

				m_updateFlag |= 1;

                Level = nextLevel.m_level;
                // Runs after Level has changed so that anything Update derives from Level sees the
                // new value, before the player info is pushed and the achievement is set.
                this.Update();

				Torlatra.Instance.UpdatePlayerInfo();

				AchievementManager.Instance.CheckWithSet("LEVEL" , Level);
                Messenger.Broadcast (Message.MESSAGE_LOCALPLAYER_LEVEL_UP , MessengerMode.DONT_REQUIRE_LISTENER);
				
				return Level;
			}
		}
		
		return 0;
	}
	
	public float GetExpRate()
	{
		if( Level >= PlayerLevelManager.Instance.MaxLevel )
			return 1f;
		// The fraction of the current level's experience range, e.g. m_expStart 100, m_exp 200 and
		// Exp 150 gives 0.5. At max level it returns 1 without reading the range.
		return (float)(Exp - m_levelInfo.m_expStart) / (float)(m_levelInfo.m_exp - m_levelInfo.m_expStart);
	}
	
	#region Weapons
	public void ResetWeaponBullets()
	{
		// Only weapon slots 1 and 2 are refilled; if both use the same bullet type, slot 2's
		// capacity overwrites slot 1's.
		for( int slot = 1 ; slot < 3 ; slot++ ) {
			Item wItem = GetEquippedWeaponItem(slot);
			if ( wItem != null && wItem.m_info is WeaponInfo ) {
				WeaponInfo weaponInfo = (wItem.m_info as WeaponInfo);
				int maxCapacity = wItem.Durability;
				if( 0 < wItem.m_unlimited ) {
					maxCapacity = -1; // Infinity (Unlimited)
				}
				else if( 0 < wItem.m_upgrade ) {
					// for upgraded magazine (+20%)
					maxCapacity += (int)( (float)(maxCapacity) * wItem.m_upgrade * 0.2f );
				}

				m_bulletCounts[(int)weaponInfo.m_bulletType] = maxCapacity; // Max capacity of weapon
			}
		}
	}

	/// <summary>
	/// Indexed by BulletsInfo.Type cast to int, so a type value must be below 7. A count of -1
	/// marks an unlimited weapon.
	/// </summary>
	int[] m_bulletCounts = new int[7];
	int GetBulletCount(BulletsInfo.Type type)
	{
		if ( type == BulletsInfo.Type._UNKNOWN ) {
			return 0;
		}
		return m_bulletCounts[(int)type];
	}
	
	public void SetBulletCount(BulletsInfo.Type type, int bulletsCount)
	{
		if( type == BulletsInfo.Type._UNKNOWN ) {
			return;
		}

		// Negative input is stored as 0, so the -1 unlimited marker can only come from
		// ResetWeaponBullets.
		if( 0 > bulletsCount ) {
			bulletsCount = 0;
		}

		m_bulletCounts[(int)type] = bulletsCount;
	}
	
	/// <summary>
	/// Takes a raw equip slot. It returns -1 when nothing is equipped there, when the weapon is
	/// unlimited or when the weapon uses another bullet type; otherwise it returns bulletCount
	/// capped at the upgraded capacity.
	/// </summary>
	int CheckWeaponCapacity(BulletsInfo.Type type, int slot, int bulletCount )
	{
		Item wItem = FindItem(m_user.GetEquipItemId(slot));
		if( wItem != null ) {
			if( 0 < wItem.m_unlimited )
				return -1;
			
			WeaponInfo weaponInfo = (wItem.m_info as WeaponInfo);
			if( weaponInfo.m_bulletType == type ) {
				int maxCapacity = wItem.Durability;
				if( 0 < wItem.m_upgrade ) {
					// for upgraded magazine (+20%)
					maxCapacity += (int)( (float)(maxCapacity) * wItem.m_upgrade * 0.2f );
				}
				
				return Mathf.Min(bulletCount, maxCapacity); // Max capacity of weapon
			}
		}
		return -1;
	}
	
	// Check equipped weapon capacity and Add result to m_bulletCounts
	public int AddBulletCount(BulletsInfo.Type type, int bulletsCount)
	{
		if( type == BulletsInfo.Type._UNKNOWN ) {
			return 0;
		}
		
		// Raw equip slots 7 and 8 are weapon slots 1 and 2, following the 6 + slot mapping in
		// UpdateActiveWeapon. The first slot whose weapon takes this type caps the total, and the
		// method returns the amount actually added: stored 20, adding 30 with capacity 42 stores
		// 42 and returns 22. If no limited weapon takes the type, nothing is stored and 0 is
		// returned.
		int curBullets = m_bulletCounts[(int)type] + bulletsCount;
		// Get bullets count with equipped weapons
		for( int slot = 7 ; slot <= 8 ; slot++ ) {
			int maxBullets = CheckWeaponCapacity(type,slot,curBullets);
			if( 0 <= maxBullets ) {
				int fantom = maxBullets - m_bulletCounts[(int)type];
				m_bulletCounts[(int)type] = maxBullets;
				if( GetActiveWeapon() == 0 ) { // melee
					Messenger.Broadcast (Message.MESSAGE_LOCALPLAYER_EMPTY_BULLET, MessengerMode.DONT_REQUIRE_LISTENER);
				}
				return fantom;
			}
		}
		return 0;
	}
	
	/**
	 * Use internally
	 */
	public void devAddCurWeaponBullets(int bullets)
	{
		if( m_curActiveWeapon != null ) {
			AddBulletCount(m_curActiveWeapon.m_bulletType, bullets);
		}
	}

	public int GetEquippedWeaponBulletCount(int slot)
	{
		// Slot 0 is the melee slot and has no bullets.
		if( slot == 0 )
			return 0;
		Item wItem = GetEquippedWeaponItem(slot);
		WeaponInfo wInfo = (wItem != null) ? (wItem.m_info as WeaponInfo) : null;
		if( wInfo == null )
			return 0;
		return GetBulletCount(wInfo.m_bulletType);
	}
	
	public override int GetActiveWeaponBulletsCount()
	{
		if( m_curActiveWeapon != null ) {
			return GetBulletCount(m_curActiveWeapon.m_bulletType);
		}
		return 0;
	}
	
	/**
	 * Consume active weapon's bullet when shot only
	 * @return Rest of bullets
	 */
	public override int ConsumeBullet()
	{
        // Decrements only a positive count, so an unlimited -1 stays -1 and never triggers the
        // empty broadcast. The empty message is sent both when the count reaches zero and when it
        // was already zero.
        int bullets = 0;
        if( m_curActiveWeapon != null ) {
            bullets = GetBulletCount(m_curActiveWeapon.m_bulletType); 
            if( 0 < bullets) {
                bullets--;  // Decrease
                SetBulletCount(m_curActiveWeapon.m_bulletType, bullets);
            }

            if( bullets == 0 ) {
                Messenger.Broadcast (Message.MESSAGE_LOCALPLAYER_EMPTY_BULLET, MessengerMode.DONT_REQUIRE_LISTENER);
            }
		}
		return bullets;
	}

	public override void PrepareForPlay()
	{
		base.PrepareForPlay ();
		// Runs after the base preparation so that every game starts with full magazines.
		ResetWeaponBullets();
	}
	#endregion

	private PlayerInfo m_partnerInfo;
	public PlayerInfo PartnerInfo
	{
		get { return m_partnerInfo; }
	}

	public RemotePlayerInfo SetPartner(TorlatraUser partner)
	{
		// The partner is initialized, wrapped in a RemotePlayerInfo and kept as PartnerInfo, which
		// replaces any earlier partner.
		partner.Initialzie ();
		RemotePlayerInfo info = new RemotePlayerInfo (partner);
		if (info != null) {
			partner.Initialzie();
		}
		m_partnerInfo = info;
		return info;
	}
	
	#region Equipment
	protected override bool EquipArmor(string itemId)
	{
		if( !base.EquipArmor (itemId) )
			return false;

		Messenger.Broadcast (Message.MESSAGE_LOCALPLAYER_UPDATE_ARMOR, MessengerMode.DONT_REQUIRE_LISTENER);
		return true;
	}

	protected override bool EquipWeapon(string itemId, int slot)
	{
		if( !base.EquipWeapon (itemId, slot) )
			return false;
		
		// The cached active weapon is refreshed only when the changed slot is the active one;
		// other slots only get the broadcast.
		if ( slot == GetActiveWeapon() ) {
			UpdateActiveWeapon();
		}
        Messenger.Broadcast (Message.MESSAGE_LOCALPLAYER_UPDATE_WEAPON, MessengerMode.DONT_REQUIRE_LISTENER);
		return true;
	}

	public bool ResetActiveWeapon()
	{
		if ( GetActiveWeapon() == 0 ) { // Melee weapon
			SetActiveWeapon( 1 ); // Reset primary weapon
			return true;
		}
		return false;
	}
	
	Item m_activeWeaponItem;
	WeaponInfo m_curActiveWeapon;
	bool UpdateActiveWeapon()
	{
		// Equip slot is 6 plus the active index, so melee 0, slot 1 and slot 2 map to 6, 7 and 8.
		// When nothing is equipped there, m_curActiveWeapon keeps its previous value and false is
		// returned.
		m_activeWeaponItem = FindItem (m_user.GetEquipItemId (6 + GetActiveWeapon()));
		if( m_activeWeaponItem != null ) {
			m_curActiveWeapon = (m_activeWeaponItem.m_info as WeaponInfo);
			return true;
		}
		return false;
	}
	
	float m_latestChangeWeaponTime = 0;
	
	public override bool SetActiveWeapon(int slot)
	{
		// The base decides whether the slot change is allowed; the options update and broadcasts
		// happen only after it succeeds.
		if( !base.SetActiveWeapon(slot) )
			return false;
		
		Torlatra.Instance.UpdateOptions();
		if ( UpdateActiveWeapon() ) {
			if ( GetActiveWeapon() == 1 ) {
		        Messenger.Broadcast (Message.WEAPON_SLOT1_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else if ( GetActiveWeapon() == 2 ) {
		        Messenger.Broadcast (Message.WEAPON_SLOT2_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			Messenger.Broadcast (Message.MESSAGE_LOCALPLAYER_UPDATE_WEAPON, MessengerMode.DONT_REQUIRE_LISTENER);

			return true;
		}
		return false;
	}

	public void ToggleActiveWeapon()
	{
		float time = Time.time;
		// Changes closer together than one second of Time.time are ignored, and the timestamp
		// moves only on a successful switch.
		if ( (time - m_latestChangeWeaponTime) < 1f ) {
			return;
		}

		// Cycles between slots 1 and 2 and skips melee: active 2 gives 3 % 3 = 0, which becomes 1,
		// and active 0 gives 1.
		int slot = (GetActiveWeapon() + 1) % 3;
		if ( slot == 0 ) {
			slot = (slot+1)%3;
		}
		
		WeaponInfo weaponInfo = GetEquippedWeaponInfo(slot);
		if( weaponInfo == null ) {
			return;
		}
		// Must check, not negative
		if( GetBulletCount(weaponInfo.m_bulletType) != 0 ) {
			SetActiveWeapon(slot);
			m_latestChangeWeaponTime = time;
		}
		else {
			UIGenerator.Instance.ShowNotificationWithId("SYSTEM_ERROR_EMPTY_BULLET" , 2f);
		}
	}
	#endregion

	#region Tactics
	string[] m_tacticsSlot = new string[4];
	public string GetEquippedTacticsItemId(int slot)
	{
		// Tactics slots 0 to 3 map to equip slots 9 to 12; any other slot returns null.
		if( 0 > slot || 4 <= slot )
			return null;
		
		return m_user.GetEquipItemId(9 + slot);
	}
	
	public Item GetEquippedTacticsItem(int slot)
	{
		return FindItem( GetEquippedTacticsItemId(slot) );
	}

	protected override bool EquipTactics(string itemId, int slot)
	{
		if( !base.EquipTactics(itemId,slot) )
			return false;
		
		Messenger.Broadcast (Message.MESSAGE_LOCALPLAYER_UPDATE_TACTICS, MessengerMode.DONT_REQUIRE_LISTENER);
		return true;
	}
	#endregion
	
	public bool IsEquipped (string itemId)
	{
		return m_user.IsEquippedItem (itemId);
	}

	public bool IsEquipped (Item item)
	{
		return m_user.IsEquippedItem (item.id);
	}

	// Access from UI
	public bool EquipItem(string itemId, int targetSlot)
	{		
		// Fails with an error log when the item is missing, already equipped or not an equipment
		// type. A weapon goes to targetSlot when that is positive and to the active slot
		// otherwise, while tactics receive targetSlot unchanged, including -1 from the
		// one-argument overload.
		bool equipOk = false;
		Item item = FindItem (itemId);
		if (item == null) {
			Debug.LogError ("ITEMS COULD NOT BE FOUND - ID: " + itemId);
		}
		else if ( m_user.IsEquippedItem(itemId) || !item.m_info.IsEquipType() ) {
			Debug.LogError ("ALREADY EQUIPPED OR CAN'T EQUIPMENT - ID: " + itemId);
		}
		else {
			switch(item.m_info.m_group) {
			case ItemInfo.Group.ARMOR:		equipOk = EquipArmor(itemId);	break;
			case ItemInfo.Group.WEAPON: 
                if ( 0 < targetSlot ) {
                    equipOk = EquipWeapon(itemId, targetSlot );	
                } 
                else {
                    equipOk = EquipWeapon(itemId, GetActiveWeapon());	
                }
                break;
			case ItemInfo.Group.TACTICS: 	equipOk = EquipTactics(itemId, targetSlot);	break;
			}
		}

		// Calls update only when the equip request succeeded
		if( equipOk ) {
			Torlatra.Instance.UpdateEquipments();
		}

		return equipOk;
	}

	public bool EquipItem(string itemId)
	{
		return EquipItem(itemId, -1);
	}

	void LogItemInfo(string prefix, Item item)
	{
	}

	public Item AddItem(Item item, int quantity)
	{
		// Cash items are used at once and never stored, and null is returned for them.
		if( item.m_info.m_group == ItemInfo.Group.CASH ) {
			item.Use(null);
			return null;
		}

		// Manage bullets on persistant for UI
		if( item.m_info.m_group == ItemInfo.Group.BULLETS ) {
			BulletsInfo bulletInfo = item.m_info as BulletsInfo;
			AddBulletCount(bulletInfo.m_type, quantity);
			Messenger.Broadcast (Message.MESSAGE_LOCALPLAYER_UPDATE_BULLETS, MessengerMode.DONT_REQUIRE_LISTENER);
		}
		else {
			// An entry with the same info id gets the quantity added, and that stored entry is
			// returned instead of the passed item.
			if( m_inventory.ContainsKey(item.m_info.m_id) ) {
				item = m_inventory[item.m_info.m_id];
				item.AddQuantity(quantity);
			}
			else {
				item.SetQuantity(quantity);
				m_inventory.Add( item.m_info.m_id, item );
			}
			
			if( item.m_info.m_group == ItemInfo.Group.TACTICS ) {
				Messenger.Broadcast (Message.MESSAGE_LOCALPLAYER_UPDATE_TACTICS, MessengerMode.DONT_REQUIRE_LISTENER);			
			}
		}

		// Set for both bullet and inventory items, but not for cash.
		m_updateFlag |= 2;
		return item;
	}

	/// <summary>
	/// Keyed by m_info.m_id, so each item type holds at most one entry.
	/// </summary>
	Dictionary<string, Item> m_inventory = new Dictionary<string, Item>();

	public bool RemoveItem(string itemId)
	{
		// The entry is removed even when it still has quantity; that case only logs a warning.
		if( !m_inventory.ContainsKey(itemId) )
			return false;
		
		Item item = m_inventory[itemId];
		if( 0 < item.Quantity ) {
			Debug.LogWarning( "TARGET IT NOT EMPTY - TARGET ID: " + itemId +", QUANTITY: " + item.Quantity );
		}
		
		m_inventory.Remove( itemId );
		return true;
	}
	
	// Temporary effect
	public bool UseItem(string itemId, Creature target)
	{
		Item item = FindItem(itemId);
		// Missing items or items with zero quantity are rejected before Use is called.
		if ( item == null || 0 >= item.Quantity ) {
			return false;
		}
		
		item.Use(target);
		return true;
	}
	
	public bool UseItem(Item item, Creature target)
	{
		if ( item == null || 0 >= item.Quantity ) {
			return false;
		}
		
		item.Use(target);
		return true;
	}

	public int IsAvailableItem(Item item, Creature target)
	{
		if ( item == null || 0 >= item.Quantity ) {
			// -98 marks a missing or empty item; every other result comes from the item's own
			// IsAvailable.
			return -98;
		}

		return item.IsAvailable(target);
	}

	public bool ConsumeItem(string itemId)
	{
		Item item = FindItem(itemId);
		if( item == null ) {
			return false;
		}
		
		// Uses one unit and drops the inventory entry once the remaining count is zero or less;
		// true is returned whenever the item is found.
		int rest = item.Consume(1);
		if( 0 >= rest ) {
			RemoveItem(itemId);
		}
		return true;
	}
}
