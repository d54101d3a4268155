/*
 * Registers itself as the static Instance on Awake, and subscribes UpdateWeapon to both weapon
 * slot messages from Start until OnDestroy. RestoreItems reapplies only what is flagged as
 * changed.
 */
using UnityEngine;

public class LocalMannequin : Mannequin
{
	// Properties
	private static LocalMannequin s_instance = null;
	public static LocalMannequin Instance
	{
		get { return s_instance; }
		set { s_instance = value; }
	}



	protected override void Awake()
	{
		base.Awake();
		s_instance = this;
	}

	protected override void Start()
	{
		base.Start();

		Messenger.AddListener(Message.WEAPON_SLOT1_CHANGED, UpdateWeapon);
		Messenger.AddListener(Message.WEAPON_SLOT2_CHANGED, UpdateWeapon);
	}

	protected override void OnDestroy()
	{
		Messenger.RemoveListener(Message.WEAPON_SLOT1_CHANGED, UpdateWeapon);
		Messenger.RemoveListener(Message.WEAPON_SLOT2_CHANGED, UpdateWeapon);

		base.OnDestroy();
	}

	public void RestoreItems()
	{
		if(true == m_changedWeapon)
		{
			UpdateWeapon();
			m_changedWeapon = false;
		}

		if(true == m_changedArmor)
		{
			// The armor slot table is regenerated before UpdateArmor.
			m_armorSlot = m_playerInfo.GenerateEquippedArmorRefTable();
			UpdateArmor();
			m_changedArmor = false;
		}
	}
}
