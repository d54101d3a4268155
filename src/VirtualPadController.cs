/*
 * On-screen pad with two sticks, a button group, weapon change and reload actions, and four
 * support item slots. It starts disabled and becomes active only through Show, which reveals each
 * stick only if its pad is enabled. The slot icons and counts are rebuilt from the local player's
 * equipped items at Start and whenever the tactics-update or use-supporter message arrives. Using
 * an item records the consumption on the server, whose callback broadcasts use-supporter and so
 * refreshes the slots again.
 */
using UnityEngine;

public class VirtualPadController : MonoBehaviour
{
	public VirtualPadStick	m_LeftStick;			// 左摇杆
	public VirtualPadStick	m_RightStick;			// 右摇杆
	public Transform		m_leftGroup;
	public Transform		m_rightGroup;

	public InteractiveFrame[]	m_buttonGroups;

	// 备战箱
	public TextMeshController[] m_tacticsItemText = new TextMeshController[2];	// 可携带道具数

	public Transform[]	m_tacticsIconPosition = new Transform[2];	// 图标位置
	/// <summary>
	/// Cache of the item last shown in each slot. It is compared by reference to decide whether the
	/// icon must be rebuilt.
	/// </summary>
	private Item[]		m_tacticsItem = new Item[4];
	private GameObject[]	m_tacticsIcon = new GameObject[4];

	public AudioClip m_weaponChangeSoundClip; 	// 换枪音效
	public AudioClip m_weaponReloadSoundClip; 	// 换弹音效
	private AudioSource	m_audioSource;

	bool m_enableAttackPad	= true;
	bool m_enableMovingPad	= true;

	Camera				m_uiCamera;
	private string		m_reservedTacticsItem;
	private string		m_thrownGrenadeId;

	private void Awake ()
	{
		// CreatureManualController treats a disabled pad as no input, so nothing moves or fires
		// until Show is called.
		enabled = false;

		Messenger.AddListener (Message.MESSAGE_LOCALPLAYER_UPDATE_TACTICS, OnUpdateTacticsItem);
		Messenger.AddListener (Message.MESSAGE_LOCALPLAYER_USE_SUPPORTER, OnUpdateTacticsItem);
	}
	private void OnEnable ()
	{
	}
	
	private void OnDisable ()
	{
	}
	
	private void Start ()
	{
		m_audioSource = audio;

		// Both sticks use the first UI camera to read touches.
		m_uiCamera = UIManager.instance.uiCameras [0].camera;
		m_LeftStick.uiCamera = m_uiCamera;
		m_RightStick.uiCamera = m_uiCamera;

		OnUpdateTacticsItem ();
	}
	
	private void OnDestroy ()
	{
		Messenger.RemoveListener (Message.MESSAGE_LOCALPLAYER_UPDATE_TACTICS, OnUpdateTacticsItem);
		Messenger.RemoveListener (Message.MESSAGE_LOCALPLAYER_USE_SUPPORTER, OnUpdateTacticsItem);
	}
	
	public void Show ()
	{
		enabled = true;

        if (m_enableMovingPad)
            m_LeftStick.Show();

        if (m_enableAttackPad)
            m_RightStick.Show();

		// 按键组生成
		foreach (InteractiveFrame button in m_buttonGroups) {
			button.Show ();
		}
	}
	
	public void Hide ()
	{
		enabled = false;

		m_LeftStick.Hide ();
		m_RightStick.Hide ();

		foreach (InteractiveFrame button in m_buttonGroups) {
			button.Hide ();
		}
	}

	/// <summary>
	/// 开启虚拟摇杆的 move 部分
	/// </summary>
	public void EnableMovingPad ()
	{
		// The moving pad toggles are guarded by the flag, so repeated calls don't show or hide the
		// stick again; the attack pad toggles have no such guard.
		if (!m_enableMovingPad) {
			m_enableMovingPad = true;
			m_LeftStick.Show ();
		}
		
	}

	public void DisableMovingPad ()
	{
		if (m_enableMovingPad) {
			m_enableMovingPad = false;
			m_LeftStick.Hide ();
		}
		
	}

	/// <summary>
	/// 开启虚拟摇杆的 attack 部分
	/// </summary>
	public void EnableAttackPad ()
	{
		m_enableAttackPad = true;
		m_RightStick.Show ();
	}
	
	public void DisableAttackPad ()
	{
		m_enableAttackPad = false;
		m_RightStick.Hide ();
	}

	public bool IsEnableAttackPad ()
	{
		// Reports the right stick's enabled flag, not m_enableAttackPad.
		return m_RightStick.enabled;
	}

	////////////////////////////////////////////////////////////////
	/// Get & Set Method Region
	
	public Vector2 MoveDirection {
		get {
			return (Vector2)m_LeftStick.Direction;
		}
	}

	public Vector2 RightDirection {
		get {
			return (Vector2)m_RightStick.Direction;
		}
	}

	public bool IsPressedRight ()
	{
		return m_RightStick.IsPressed ();
	}

	////////////////////////////////////////////////////////////////
	/// Weapon Change Operate Region
	
	public void OnWeaponChange ()
	{
		LocalPlayerInfo.Instance.ToggleActiveWeapon ();

		// 播放武器切换效果
		AudioSystem.Instance.PlayEffect (m_weaponChangeSoundClip);
	}

	public void OnWeaponReload ()
	{
        // Broadcasts Weapon.MESSAGE_WEAPON_RELOAD only; each WeaponOperator decides in
        // OnForceReload what to do with it.
        Messenger.Broadcast(Weapon.MESSAGE_WEAPON_RELOAD, MessengerMode.DONT_REQUIRE_LISTENER);

		// 播放武器换弹效果
		AudioSystem.Instance.PlayEffect (m_weaponReloadSoundClip);
	}
	
	////////////////////////////////////////////////////////////////
	/// Tactics Operator Region
	
	private void OnUsedTacticsItem ()
	{
		LocalPlayerInfo.Instance.UpdateInventory ();
		Messenger.Broadcast (Message.MESSAGE_LOCALPLAYER_USE_SUPPORTER, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	private bool UseTacticsItem (int slot)
	{
		Item tacticsItem = LocalPlayerInfo.Instance.GetEquippedTacticsItem (slot);
		if (null != tacticsItem) {

			// A result of 0 means the item can be used; any other value is an error code, shown as
			// a notice for 2 seconds.
			int result = LocalPlayerInfo.Instance.IsAvailableItem (tacticsItem, LocalPlayer.Instance);
			if (0 == result) {

				TacticsInfo itemInfo = tacticsItem.m_info as TacticsInfo;

				// 此时【本地】使用道具，但需要将【服务器的记录】进行同步
				if (LocalPlayerInfo.Instance.UseItem (tacticsItem, LocalPlayer.Instance)) {

					// - 对服务器进行消耗记录 和 刷新信息
					Torlatra.Instance.ConsumeItem (tacticsItem.id, 1, OnUsedTacticsItem, null);
				}
                // Returns true once the item has passed the check, even if UseItem then fails.
                return true;
			} else {
				UIGenerator.Instance.ShowNotificationWithId (ItemInfo.GetErrorMessage (result), 2f);
			}
		}
        return false;
	}

	public void OnUseTacticsItemSlot1 ()
	{
        // All four slot handlers ignore the result of UseTacticsItem.
        UseTacticsItem(0);
	}

	public void OnUseTacticsItemSlot2 ()
	{
        UseTacticsItem(1);
	}

	public void OnUseTacticsItemSlot3 ()
	{
        UseTacticsItem(2);

	}

	public void OnUseTacticsItemSlot4 ()
	{
        UseTacticsItem(3);

	}

	public void OnTacticsListItem ()
	{
		// 打开备战详情
		DefaultSceneSetting.OpenTacticsItemDialog ();
	}


	void Update ()
	{

	}

	private void OnUpdateTacticsItem ()
	{
		// Slots 0 to 3 also index m_tacticsItemText and m_tacticsIconPosition, so both arrays need
		// at least four entries.
		for (int i = 0; i < 4; i++) {
			Item tItem = LocalPlayerInfo.Instance.GetEquippedTacticsItem (i);

			// mark 4 - icon
			if (null == tItem) {		// 没有备战道具
				// 消除备战道具图标
				if (null != m_tacticsIcon [i]) {
					Destroy (m_tacticsIcon [i]);
					m_tacticsIcon [i] = null;
				}
			} else if (m_tacticsItem [i] != tItem) {

				// - 消除重复数据
				if (null != m_tacticsIcon [i]) {
					// Reached only when the item differs from the one last shown. The same item
					// keeps its icon, and only its count is refreshed.
					Destroy (m_tacticsIcon [i]);
					m_tacticsIcon [i] = null;
				}

				GameObject iconPrefab = tItem.m_info.GetSmallIconPrefab ();
				if (null != iconPrefab) {
					m_tacticsIcon [i] = Instantiate (iconPrefab, Vector3.zero, Quaternion.identity) as GameObject;
					m_tacticsIcon [i].transform.parent = m_tacticsIconPosition [i];
					m_tacticsIcon [i].transform.localPosition = new Vector3 (0, 0, -2);
				}
			}      
			
			m_tacticsItem [i] = tItem;

			// 5 - 设置备战道具右下角的数量
			if (null != m_tacticsItem [i]) {
				// The text shows the item's Quantity; an empty slot hides its text.
				m_tacticsItemText [i].gameObject.SetActive (true);
				m_tacticsItemText [i].Text = string.Format ("{0}", m_tacticsItem [i].Quantity);
			} else {
				m_tacticsItemText [i].gameObject.SetActive (false);
			}
		}
	}

}
