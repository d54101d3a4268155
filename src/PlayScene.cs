/*
 * Base class for gameplay scenes that takes a level from loading to exit. Awake clears static
 * alien and turret state, and Start finds the camera, HUD, minimap and spawn points and copies the
 * static scene info. It then runs OnPrepareLevel, which either shows an item recommendation or
 * calls ActivateTrigger to spawn the hero, aim the camera and start the subclass's OnStartLevel
 * coroutine. Messenger events drive death, resurrection, mission end, weapon and option-dialog
 * handling. Pickups add to counters during play, and on completion the reward dialog and stored
 * record are updated before the scene returns to SITUATION_ROOM.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class PlayScene : Scene
{
	/// <summary>
	/// When true, ActivateTrigger calls StartLevel at once; when false, the camera is restored and
	/// the level waits until StartLevel is called from elsewhere.
	/// </summary>
	[HideInInspector] public bool m_immediatelyStart = true;
	[HideInInspector] public bool m_showHeroAtStart = true;
	/// <summary>
	/// Copied into the static Alien.MaxActiveAliens in Start, so it takes effect for the whole
	/// scene.
	/// </summary>
	[HideInInspector] public int m_maxActiveAliens = 20;

	/// <summary>
	/// When false, the minimap gets m_minimapScale explicitly; when true, no scale is set here.
	/// </summary>
	[HideInInspector] public bool m_minimapAutoScale = true;
	[HideInInspector] public float m_minimapScale = 0.25f;
	[HideInInspector] public Vector3 m_minimapCameraPosition = Vector3.zero;
	[HideInInspector] public float m_minimapOrthSize = 60.0f;

	[HideInInspector] public GameObject m_initTrigger;
	[HideInInspector] public GameObject m_triggerSystemRoot;
	[HideInInspector] public GameObject m_bugHolePrefab;

	public GameObject m_resultDialogPrefab;

	protected int m_aliensKillPoint = 0;

	[HideInInspector] public bool m_minimapInspector = false;
	[HideInInspector] public Texture m_minimapTexture = null;

	/// <summary>
	/// Static so it survives the scene load: SetSceneInfo stores it beforehand and InitSceneInfo
	/// copies it into m_sceneInfo during Start.
	/// </summary>
	protected static SceneInfo s_sceneInfo = null;
	private Minimap m_minimap = null;
    private HeadUpDisplay m_hudFrames = null;
    private VirtualPadController m_virtualPad = null;
	/// <summary>
	/// Set by StartLevel; OnResume gives control back only when this is true.
	/// </summary>
	protected bool m_isPlaying = false;
	
	protected bool m_missionCompleted = false;
	/// <summary>
	/// Passed to the reward dialog and saved as the scene record; UpdatePlayerReward may lower it
	/// to an earlier stored grade first.
	/// </summary>
	protected int m_grade = 0;
	protected int m_localPlayerDieCount = 0;
    
	protected SceneInfo m_sceneInfo = null;
	protected Reward m_reward = null;

    [HideInInspector] public GameObject m_rewardDialogPrefab;
    [HideInInspector] public GameObject m_optionDialogPrefab;
    [HideInInspector] public GameObject m_levelUpNotiPrefab;
    [HideInInspector] public GameObject m_levelUpEffectPrefab;
    [HideInInspector] public GameObject m_resurrectionDialogPrefab;
        
    [HideInInspector] public ASCamera m_cameraController = null;
    [HideInInspector] public GameObject m_defaultCameraTarget = null;
	
	private Camera m_mainCamera = null;
	private GameObject m_cameraTarget = null;

    protected PlayerSpawnPoint[] m_playerSpawnPoints = null;
    protected Transform m_defaultPlayerSpawnPoint = null;

	private OptionDialog m_optionDialog = null;
    [HideInInspector]
	public GameObject m_bomberPrefab = null;
	
	/// <summary>
	/// Grows in Update only while the scene is not paused, using scaled frame time.
	/// </summary>
	private float m_playTime = 0.0f;
	private int m_acquiredCoins = 0;
	private int m_acquiredIdentificationTag = 0;
	private int m_acquiredAliensOrgan = 0;
	private int m_acquiredAliensInfo = 0;

	/// <summary>
	/// Counts of collected minerals keyed by mineral item code; filled by AddAcquiredMineral.
	/// </summary>
	private Dictionary<string, int> m_acquiredMineralTable = new Dictionary<string, int>();

	/// <summary>
	/// Subclasses supply the level's own flow here; StartLevel runs it as a coroutine.
	/// </summary>
	protected abstract IEnumerator OnStartLevel();

	/// <summary>
	/// Must be called before the play scene's Start runs, because InitSceneInfo reads the value
	/// there.
	/// </summary>
	public static void SetSceneInfo(SceneInfo sceneInfo)
	{
		s_sceneInfo = sceneInfo;
	}

	private void InitMinimap()
	{
		// The minimap is optional; without one, the minimap setup is skipped.
		m_minimap = FindObjectOfType(typeof(Minimap)) as Minimap;
		if(null != m_minimap) {
			m_minimap.SetMinimapInfo(m_minimapOrthSize, m_minimapCameraPosition, m_minimapTexture);
			if(false == m_minimapAutoScale) {
				m_minimap.SetMinimapScale(m_minimapScale);
			}
		}
	}

    private void InitHUD()
    {
        // No null check here, so the show/hide helpers below rely on both objects being in the
        // scene.
        m_hudFrames = FindObjectOfType(typeof(HeadUpDisplay)) as HeadUpDisplay;
        m_virtualPad = FindObjectOfType(typeof(VirtualPadController)) as VirtualPadController;
    }

	public SceneInfo SceneInfo { get { return m_sceneInfo; } }

	public override void Awake()
	{
		base.Awake();

		// Static state is reset so counts from an earlier play scene do not carry into this one.
		AchievementDelegatorForAliensInfo.ResetEncounteredList();

		// 에일리언 초기화
		Alien.ResetActiveAliensCount();
		AutoTurret.Initialize();
	}
	
	protected override void InitMessengerListener()
	{
		// Every listener added here has a matching RemoveListener in ReleaseMessengerListener;
		// keep both lists in step when adding messages.
		base.InitMessengerListener();
		
		// 플레이어
		Messenger.AddListener(Message.MESSAGE_LOCALPLAYER_DIE, OnPlayerDie);
		Messenger.AddListener(Message.MESSAGE_LOCALPLAYER_RESURRECTION, OnPlayerResurrection);
		Messenger.AddListener(Message.MESSAGE_LOCALPLAYER_EMPTY_BULLET, OnSetAvailableWeapon);
		
		// 미션
		Messenger.AddListener(Message.MESSAGE_MISSION_COMPLETED, OnMissionCompleted);
		Messenger.AddListener(Message.MESSAGE_MISSION_SURRENDER, OnMissionSurrender);
		
		// 무기
		Messenger.AddListener(Message.WEAPON_SLOT1_CHANGED, OnWeaponChanged);
		Messenger.AddListener(Message.WEAPON_SLOT2_CHANGED, OnWeaponChanged);
		
		// 레벨업
		Messenger.AddListener(Message.MESSAGE_LOCALPLAYER_LEVEL_UP, OnPlayerLevelUp);

		Messenger.AddListener(Message.MESSAGE_OPEN_OPTION_DIALOG, OnOpenOptionDialog);
		Messenger.AddListener(Message.MESSAGE_CLOSE_OPTION_DIALOG, OnCloseOptionDialog);
		
		Messenger.AddListener(Message.MESSAGE_CLOSE_OPTION_DIALOG_PAUSED, OnCloseOptionDialogPaused);
	}
	
	protected override void ReleaseMessengerListener()
	{
		base.ReleaseMessengerListener();
		
		// 플레이어
		Messenger.RemoveListener(Message.MESSAGE_LOCALPLAYER_DIE, OnPlayerDie);
		Messenger.RemoveListener(Message.MESSAGE_LOCALPLAYER_RESURRECTION, OnPlayerResurrection);
		Messenger.RemoveListener(Message.MESSAGE_LOCALPLAYER_EMPTY_BULLET, OnSetAvailableWeapon);
		
		// 미션
		Messenger.RemoveListener(Message.MESSAGE_MISSION_COMPLETED, OnMissionCompleted);
		Messenger.RemoveListener(Message.MESSAGE_MISSION_SURRENDER, OnMissionSurrender);
		
		// 무기
		Messenger.RemoveListener(Message.WEAPON_SLOT1_CHANGED, OnWeaponChanged);
		Messenger.RemoveListener(Message.WEAPON_SLOT2_CHANGED, OnWeaponChanged);
		
		// 레벨업
		Messenger.RemoveListener(Message.MESSAGE_LOCALPLAYER_LEVEL_UP, OnPlayerLevelUp);
		
		Messenger.RemoveListener(Message.MESSAGE_OPEN_OPTION_DIALOG, OnOpenOptionDialog);
		Messenger.RemoveListener(Message.MESSAGE_CLOSE_OPTION_DIALOG, OnCloseOptionDialog);
		
		Messenger.RemoveListener(Message.MESSAGE_CLOSE_OPTION_DIALOG_PAUSED, OnCloseOptionDialogPaused);
	}

	public virtual void InstantiateLocalPlayer()
    {
		// Spawns at m_defaultPlayerSpawnPoint, so InitSpawnPoints must already have run.
		GameObject player = HeroGenerator.Instance.Generate(LocalPlayerInfo.Instance.Gender, m_defaultPlayerSpawnPoint);
        if (null != player)
        {
            // The player stays disabled until OnFrameDoorOpen enables it.
            LocalPlayer.Instance.enabled = false;
            LocalPlayer.Instance.Show(m_showHeroAtStart);

            // 보유한 영구적인 아이템 활성화
            Item permanentItem = LocalPlayerInfo.Instance.FindItemOfType(ItemInfo.Group.PERMANENT, (int)PermanentInfo.Type.COLLECTOR);
			// Only a permanent item of the COLLECTOR type is activated here.
			if(null != permanentItem) {
                permanentItem.Activate(LocalPlayer.Instance);
			}
        }
	}

	public override void Start()
	{
		// Order matters: the camera, HUD and spawn points must exist before ActivateTrigger uses
		// them, and scene info must be set before OnPrepareLevel checks the scene type.
		base.Start();
		
		InitCamera();
        InitHUD();
		InitMinimap();
		InitSpawnPoints();
		
		Alien.MaxActiveAliens = m_maxActiveAliens;
		AlienSpawnPointGroup.BugHolePrefab = m_bugHolePrefab;
		
		InitSceneInfo();

		// A zero-duration fade out; ActivateTrigger later fades back in over one second.
		FadeFrame.Instance.FadeOut(0);
		
		StartCoroutine(OnPrepareLevel());
	}

	protected virtual void InitSceneInfo()
	{
		// With no scene info, m_reward stays null and the drop range and alien level are left
		// unchanged.
		m_sceneInfo = s_sceneInfo;
		if(null != m_sceneInfo) {
			m_reward = RewardManager.Instance.GetRewardInfo(s_sceneInfo.m_reward);
			ItemDropManager.SetCoinRange(s_sceneInfo.m_minDropCoin, s_sceneInfo.m_maxDropCoin);

            AlienInfoManager.Instance.SetLevel(s_sceneInfo.m_aliensLevel);
		}
	}

    /// <summary>
    /// Gathers one store item per slot that is under baseLevel and not already owned, then returns
    /// a random pick, or null when nothing qualifies.
    /// </summary>
    protected Goods FindRecommendItem(int baseLevel)
    {
        Goods goods = null;
        List<Goods> goodsList = new List<Goods>();

        // 무기
        Item primaryWeaponItem = LocalPlayerInfo.Instance.GetEquippedWeaponItem(1);
        Item secondaryWeaponItem = LocalPlayerInfo.Instance.GetEquippedWeaponItem(2);
        // A weapon is suggested only when both equipped weapons are below the level; for example,
        // levels 3 and 4 against a base of 5 qualify, but 3 and 5 do not.
        if (primaryWeaponItem.m_info.m_level < baseLevel && secondaryWeaponItem.m_info.m_level < baseLevel)
        {
            goods = GoodsManager.Instance.FindRecommendWeapon(baseLevel);
            if (null != goods && null == LocalPlayerInfo.Instance.FindItemWithRefId(goods.m_item.m_id)) goodsList.Add(goods);
        }

        // 올인원
        Item fullArmorItem = LocalPlayerInfo.Instance.GetEquippedArmorItem(ArmorInfo.Type.FULL_ARMOR);
        // An equipped full armor is checked here; the unequipped case is handled further down, so
        // full armor goods are added in at most one of the two places.
        if (null != fullArmorItem)
        {
            if (fullArmorItem.m_info.m_level < baseLevel)
            {
                goods = GoodsManager.Instance.FindRecommendArmor(baseLevel, ArmorInfo.Type.FULL_ARMOR);
                if (null != goods && null == LocalPlayerInfo.Instance.FindItemWithRefId(goods.m_item.m_id)) goodsList.Add(goods);
            }
        }
        
        // 상의
        Item upperItem = LocalPlayerInfo.Instance.GetEquippedArmorItem(ArmorInfo.Type.UPPER);
        // An empty slot counts as under the level, the same as a low-level item.
        if (null == upperItem || upperItem.m_info.m_level < baseLevel)
        {
            goods = GoodsManager.Instance.FindRecommendArmor(baseLevel, ArmorInfo.Type.UPPER);
            if(null != goods && null != goods && null == LocalPlayerInfo.Instance.FindItemWithRefId(goods.m_item.m_id)) goodsList.Add(goods);
        }

        // 하의
        Item lowerItem = LocalPlayerInfo.Instance.GetEquippedArmorItem(ArmorInfo.Type.LOWER);
        if (null == lowerItem || lowerItem.m_info.m_level < baseLevel)
        {
            goods = GoodsManager.Instance.FindRecommendArmor(baseLevel, ArmorInfo.Type.LOWER);
            if(null != goods && null == LocalPlayerInfo.Instance.FindItemWithRefId(goods.m_item.m_id)) goodsList.Add(goods);
        }

        // 방어구
        goods = GoodsManager.Instance.FindRecommendArmor(baseLevel, ArmorInfo.Type.FULL_ARMOR);
        if (null == fullArmorItem && null != goods && null == LocalPlayerInfo.Instance.FindItemWithRefId(goods.m_item.m_id)) goodsList.Add(goods);

        if (0 < goodsList.Count)
        {
            // Random.Range with int bounds leaves out the upper bound, so the index runs from 0 to
            // Count - 1.
            return goodsList[UnityEngine.Random.Range(0, goodsList.Count)];
        }
        else
        {
            return null;
        }
    }
	
	/// <summary>
	/// In campaign scenes with a recommendation, the dialog is shown and ActivateTrigger is not
	/// called on this path; it is public so it can be called later.
	/// </summary>
	protected virtual IEnumerator OnPrepareLevel()
	{
        bool isContinue = true;
		MainframeDoor.Instance.Open();

        if(null != m_sceneInfo && SceneInfo.Type.CAMPAIGN == m_sceneInfo.m_type) {
            Goods goods = FindRecommendItem(m_sceneInfo.m_requireLevel);
            if (null != goods)
            {
                UIGenerator.Instance.ShowItemRecommendDialog(this, goods);
                isContinue = false;
            }
        }

        if(true == isContinue)
        {
            ActivateTrigger();
            yield return new WaitForSeconds(0.5f);
        }
	}

    public void ActivateTrigger()
    {
        // The progress indicator covers player preparation and spawning and is hidden at the end.
        MELDATOPluginManager.ShowProgress();

        // Player info is prepared before the hero is generated from it.
        LocalPlayerInfo.Instance.PrepareForPlay();
        InstantiateLocalPlayer();
        // Runs after spawning, so LocalPlayer.Instance can be the camera target.
        SetDefaultCameraTarget();

        FadeFrame.Instance.FadeIn(1f);

        if (m_immediatelyStart)
        {
            StartLevel(); // 즉시 시작하는 경우 레벨을 시작한다.
        }
        else
        {
            CameraRestore();
        }

        // The scene's first trigger is turned on only after the player exists.
        if (null != m_initTrigger)
        {
            m_initTrigger.SetActive(true);
        }

        MELDATOPluginManager.HideProgress();
    }
	
	public void StartLevel()
	{
		// Set before the coroutine starts, so a pause during the level start still restores
		// control on resume.
		m_isPlaying = true;
		StartCoroutine(OnStartLevel());
	}
	
	protected IEnumerator ExitLevel()
	{
		// The door closes and one second passes before the next scene begins loading.
		MainframeDoor.Instance.Close();
		
		yield return new WaitForSeconds(1.0f);
		
		AsyncOperation loadAsync = Application.LoadLevelAsync("SITUATION_ROOM");
		
		// The time scale is set back to 1 so the loaded scene does not keep a changed value.
		Time.timeScale = 1.0f;
		yield return loadAsync;
	}
	
	// 미션 완료
	protected virtual void OnMissionCompleted()
	{
		// Invoke calls by method name, so ShowFrame, which hides the virtual pad and HUD, must
		// keep that name; it runs two seconds after the reward dialog appears.
		m_missionCompleted = true;
		UpdatePlayerReward(m_sceneInfo);
        Invoke("ShowFrame", 2.0f);
	}
	
	// 미션 목표 포기
	protected virtual void OnMissionSurrender()
	{
		// Picking exit runs OnExit; picking the other choice runs OnContinue.
		SystemSelectDialog.ShowMessage("SYSTEM_MESSAGE_SURRENDER", OnExit, OnContinue);
	}

	protected override void OnExit()
    {
		base.OnExit();

        // Player info, achievements and records are sent before the exit coroutine starts.
        Torlatra.Instance.UpdatePlayerInfo();
        Torlatra.Instance.UpdateAchievements();
        Torlatra.Instance.UpdateRecords();

        StartCoroutine(ExitLevel());
	}

	protected override void OnPressedBackKey()
    {
        // DONT_REQUIRE_LISTENER lets the broadcast go out even when nothing is listening.
        Messenger.Broadcast(Message.MESSAGE_OPEN_OPTION_DIALOG, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	protected override void Update()
    {
		base.Update();

		// Time is counted when there is no pause controller or when it is not paused.
		if(null == m_defaultPauserController || false == m_defaultPauserController.activatePause)
        {
			m_playTime += Time.deltaTime;
		}
	}
    
	private void InitCamera()
    {
		// An inspector-assigned controller takes priority; otherwise the first one in the scene is
		// used, and m_mainCamera is read from it.
		if(null == m_cameraController)
        {
			m_cameraController = FindObjectOfType(typeof(ASCamera)) as ASCamera;
		}

		m_mainCamera = m_cameraController.m_camera;
	}
	
	public void SetCameraTarget(GameObject target)
	{
		// The audio listener follows the camera target; a null target clears it.
		m_cameraTarget = target;

		if(null != m_cameraTarget) {
			AudioSystem.Instance.SetListenerTransform(m_cameraTarget.transform);
		} else {
			AudioSystem.Instance.SetListenerTransform(null);
		}

        if (null != m_cameraController)
        {
            m_cameraController.SetCamera(m_mainCamera);
			m_cameraController.SetTarget(m_cameraTarget);
            m_cameraController.gameObject.SetActive(true);
        }

		// The minimap keeps its previous target when the new target is null.
		if(null != m_minimap && null != target) m_minimap.m_target = target.transform;
	}

	public GameObject GetCameraTarget()
	{
		return m_cameraTarget;
	}

	private void SetDefaultCameraTarget()
	{
		// A scene-specific target wins; otherwise the local player is used and the camera focuses
		// on it.
		if(null != m_defaultCameraTarget) {
			SetCameraTarget(m_defaultCameraTarget);
        }
        else if (null != LocalPlayer.Instance)
        {
			SetCameraTarget(LocalPlayer.Instance.gameObject);
			CameraFocus();
		}
	}

	public void CameraZoom(float rate, float time)
	{
		// The camera helpers act only on the first ASThirdPersonCamera found and do nothing when
		// there is none.
		ASThirdPersonCamera[] thirdPersoncameras = (ASThirdPersonCamera[])FindSceneObjectsOfType(typeof(ASThirdPersonCamera));
		if(0 < thirdPersoncameras.Length) {
			thirdPersoncameras[0].Zoom(rate, time);
		}
	}

	public void CameraRestoreZoom(float time)
	{
		ASThirdPersonCamera[] thirdPersoncameras = (ASThirdPersonCamera[])FindSceneObjectsOfType(typeof(ASThirdPersonCamera));
		if(0 < thirdPersoncameras.Length) {
			thirdPersoncameras[0].RestoreToDefaultZoom(time);
		}
	}

	protected void CameraFocus()
	{
		ASThirdPersonCamera[] thirdPersoncameras = (ASThirdPersonCamera[])FindSceneObjectsOfType(typeof(ASThirdPersonCamera));
		if(0 < thirdPersoncameras.Length) {
			thirdPersoncameras[0].Focus();
		}
	}

	protected void CameraRestore()
	{
		ASThirdPersonCamera[] thirdPersoncameras = (ASThirdPersonCamera[])FindSceneObjectsOfType(typeof(ASThirdPersonCamera));
		if(0 < thirdPersoncameras.Length) {
			thirdPersoncameras[0].Restore();
		}
	}

    private void InitSpawnPoints()
    {
        // Spawn points are flattened to y = 0, and the first DEFAULT-type point found becomes the
        // hero's spawn; with none, a null transform goes to the hero generator.
        m_playerSpawnPoints = FindObjectsOfType(typeof(PlayerSpawnPoint)) as PlayerSpawnPoint[];
        foreach (PlayerSpawnPoint spawnPoint in m_playerSpawnPoints)
        {
            spawnPoint.transform.position = new Vector3(spawnPoint.transform.position.x, 0.0f, spawnPoint.transform.position.z);
            if (null == m_defaultPlayerSpawnPoint && PlayerSpawnPoint.Type.DEFAULT == spawnPoint.m_type)
            {
                m_defaultPlayerSpawnPoint = spawnPoint.transform;
            }
        }
    }

    // 부활 창 표시
    private void ShowResurrectionDialog()
    {
        if (null != m_resurrectionDialogPrefab)
        {
            GameObject dialog = Instantiate(m_resurrectionDialogPrefab) as GameObject;
            ResurrectionDialog resurrectionDialog = dialog.GetComponent<ResurrectionDialog>();

            resurrectionDialog.SetRewardInfo(m_sceneInfo, m_reward);
        }
    }

    // 플레이어 사망
    protected virtual void OnPlayerDie()
    {
        m_localPlayerDieCount++;
        // Zooms to 1.25 over two seconds; OnPlayerResurrection returns to 1.0 over one second.
        CameraZoom(1.25f, 2.0f);
        Invoke("ShowResurrectionDialog", 2.0f);
    }

    // 플레어이 부활
    protected virtual void OnPlayerResurrection()
    {
        LocalPlayerInfo.Instance.ResetWeaponBullets(); // 총기 초기화
        CameraZoom(1.0f, 1.0f); // 원래 줌으로 복구
    }

    protected void OnSetAvailableWeapon()
    {
        // Slot 1 is preferred when it has bullets, then slot 2; when both are empty, 0 is set as
        // the active weapon.
        if(0 < LocalPlayerInfo.Instance.GetEquippedWeaponBulletCount(1))
        {
            LocalPlayerInfo.Instance.SetActiveWeapon(1);
        }
        else if(0 < LocalPlayerInfo.Instance.GetEquippedWeaponBulletCount(2))
        {
            LocalPlayerInfo.Instance.SetActiveWeapon(2);
        }
        else
        {
            LocalPlayerInfo.Instance.SetActiveWeapon(0);
        }
    }

    protected void ResetAllAlienSpawnGroup()
    {
        // Resets every spawn group in the scene, including inactive objects only if
        // FindObjectsOfType returns them.
        AlienSpawnPointGroup[] spawnGroups = (AlienSpawnPointGroup[])FindObjectsOfType(typeof(AlienSpawnPointGroup));
        foreach (AlienSpawnPointGroup group in spawnGroups)
        {
            group.ResetStatus();
        }
    }

	protected void ShowVirtualPad()
	{
        m_virtualPad.Show();
        m_hudFrames.Show();
	}

	protected void HideVirtualPad()
	{
        m_virtualPad.Hide();
        m_hudFrames.Hide();
	}

    // 레벨업
    protected virtual void OnPlayerLevelUp()
    {
		if(null != m_levelUpNotiPrefab) {
			Instantiate(m_levelUpNotiPrefab);
		}
        if (null != m_levelUpEffectPrefab)
        {
            GameObject levelUpEffect = Instantiate(m_levelUpEffectPrefab) as GameObject;
            levelUpEffect.transform.parent = LocalPlayer.Instance.m_transform;
            levelUpEffect.transform.localPosition = Vector3.zero;
            levelUpEffect.transform.localRotation = Quaternion.identity;
        }
    }

    // 무기 변경
    protected virtual void OnWeaponChanged()
    {
    }

    /// <summary>
    /// ShowFrame hides the virtual pad and HUD, while HideFrame(true) shows them again; the names
    /// refer to the frame, not the pad.
    /// </summary>
    protected void ShowFrame()
    {
        HideVirtualPad();
    }

    protected void HideFrame(bool withVirtualPad)
    {
        if (true == withVirtualPad)
        {
            ShowVirtualPad();
        }
    }

	public virtual void EnablePlayerControl()
    {
		// The HUD and pad are toggled together with the player's controllable flag;
		// DisablePlayerControl reverses all three.
		m_hudFrames.Show();
		m_virtualPad.Show();

		if(null != LocalPlayer.Instance)
        {
            LocalPlayer.Instance.IsControllable = true;
		}
	}

	// 플레이어 조작 disable
	public virtual void DisablePlayerControl()
    {
		m_hudFrames.Hide();
		m_virtualPad.Hide();

		if(null != LocalPlayer.Instance)
        {
			LocalPlayer.Instance.IsControllable = false;
		}
	}

	public void EnableAttackPad()
	{
		m_virtualPad.EnableAttackPad();
	}

	public void DisableAttackPad()
	{
		m_virtualPad.DisableAttackPad();
	}

	public void EnableWeaponChange(bool enable)
	{
		WeaponInfoBar weaponInfoBar = FindObjectOfType(typeof(WeaponInfoBar)) as WeaponInfoBar;
		if(null != weaponInfoBar) {
			weaponInfoBar.EnableWeaponChange(enable);
		}
	}
	
    protected override void OnFrameDoorOpen()
    {
        base.OnFrameDoorOpen();
    
		if(null != LocalPlayer.Instance) {
	        // Enables the player that InstantiateLocalPlayer left disabled.
	        LocalPlayer.Instance.enabled = true;
		}
	}

    protected override void OnFrameDoorClose()
    {
        base.OnFrameDoorClose();

        if(null != LocalPlayer.Instance)
        {
            LocalPlayer.Instance.IsControllable = false;
        }
    }

    protected override void OnPause()
	{
		base.OnPause();
		
		// Pausing hides the pad and HUD and takes control away; OnResume undoes this.
		ShowFrame();
		DisablePlayerControl();
	}
	
	// 일시 정지에서 풀림
	protected override void OnResume()
	{
		base.OnResume();
		
		// Control comes back only once the level has started and no scene exit is reserved.
		if(false == m_reservedExitScene && true == m_isPlaying) {
			HideFrame(true);
			EnablePlayerControl();
		}
	}

	// 옵션 창 열기
	protected virtual void OnOpenOptionDialog()
	{
		// Only one option dialog at a time, and only when a prefab is assigned.
		if(null == m_optionDialogPrefab || null != m_optionDialog) {
			return;
		}

		FadeFrame.Instance.FadeOut(0.5f, 0.75f);
		// Paired with PauseSystem.Resume in OnCloseOptionDialog; OnCloseOptionDialogPaused closes
		// the dialog without resuming, so the game stays paused.
		PauseSystem.Pause();
		
		GameObject dialog = Instantiate(m_optionDialogPrefab) as GameObject;	
		m_optionDialog = dialog.GetComponent<OptionDialog>();
	}
	
	// 옵션 창 닫기
	protected virtual void OnCloseOptionDialog()
	{
		if(null != m_optionDialog) {
			m_optionDialog.Close();

			FadeFrame.Instance.FadeIn(0.5f);
			PauseSystem.Resume();
			m_optionDialog = null;
		}
	}
	
	// 일시정지에서 옵션 창 닫기
	private void OnCloseOptionDialogPaused()
	{
		if(null != m_optionDialog) {
			m_optionDialog.Close();
			
			FadeFrame.Instance.FadeIn(0.5f);
			m_optionDialog = null;
		}
	}
    
	// 폭격 요청
	public void RequestBombings(Vector3 position, float radius, float sustainmentTime, float frequency)
	{
		// The bomber comes from the object pool; the settings are applied only when it has a Bomb
		// component.
		GameObject go = ObjectPoolManager.Spawn(m_bomberPrefab, position, Quaternion.identity);
		Bomb bomb = go.GetComponent<Bomb>();
		
		if(null != bomb) {
			bomb.m_radius = radius;
			bomb.m_frequency = frequency;
			bomb.m_sustainmentTime = sustainmentTime;
		}
	}

	// 신원확인 단말기 획득
	public void AddIdentificationTag()
	{
		++m_acquiredIdentificationTag;
	}

	public int GetIdentificationTagCount()
	{
		return m_acquiredIdentificationTag;
	}
	
	public void AddAcquiredMineral(MineralItem mineralItem)
	{
        // Minerals with an empty or null code are not counted and show no notification.
        if (string.IsNullOrEmpty(mineralItem.m_mineralItemCode)) return;

		// The first pickup of a code stores 1 and each later one adds 1, so two pickups of the
		// same code give 2.
		if(true == m_acquiredMineralTable.ContainsKey(mineralItem.m_mineralItemCode)) {
			++m_acquiredMineralTable[mineralItem.m_mineralItemCode];
		} else {
			m_acquiredMineralTable[mineralItem.m_mineralItemCode] = 1;
		}
		
		ItemInfo itemInfo = ItemManager.Instance.GetItemInfo(mineralItem.m_mineralItemCode);
		if(null != itemInfo) {
			// The notice is the item name, a space, then the localized ACQUIRE text, shown only
			// when the item info is found.
			UIGenerator.Instance.ShowNotification(itemInfo.m_name + ' ' + TextManager.Instance.Get("ACQUIRE"));
		}
	}
	
	public Dictionary<string, int> GetAcquiredMineralTable()
	{
		// Returns the live dictionary, so callers that change it change the counts.
		return m_acquiredMineralTable;
	}

	// 에일리언 유기체 획득
	public void AddAliensOrgan(int quantity)
	{
		m_acquiredAliensOrgan += quantity;
	}

	public int GetAliensOrganCount()
	{
		return m_acquiredAliensOrgan;
	}

	// 동전 획득
	public void AddCoin(int coin)
	{
		m_acquiredCoins += coin;
	}

	public int GetAcquiredCoins()
	{
		return 	m_acquiredCoins;
	}

	// 에일리언 정보 획득
	public void AddAliensInfo(int quantity)
	{
		m_acquiredAliensInfo += quantity;
	}

	public int GetAliensInfo()
	{
		return m_acquiredAliensInfo;
	}

	public float GetPlayTime()
	{
		return m_playTime;
	}

	public Reward GetRewardInfo()
	{
		return m_reward;
	}

	 protected virtual void UpdatePlayerReward(SceneInfo sceneInfo)
    {
        // 보상 정보
        if (null != m_rewardDialogPrefab)
        {
            // The dialog receives m_grade before any adjustment against the stored record.
            GameObject dialog = Instantiate(m_rewardDialogPrefab) as GameObject;
            RewardDialog rewardDialog = dialog.GetComponent<RewardDialog>();
            rewardDialog.SetRewardInfo(sceneInfo, m_reward, m_grade);
        }

		if(null != sceneInfo) {
	        // 획득한 신원확인 단말기
	        if (0 < GetIdentificationTagCount())
			{
	            AchievementManager.Instance.CheckWithAdd("IDENTIFICATION_TAG", GetIdentificationTagCount());
	        }
	
	        // 기록
	        TorlatraLocalUser.Record record = Torlatra.Instance.User.GetRecord(sceneInfo.m_id);
			// When the stored grade is nonzero and smaller than the current one, the stored grade
			// is kept; for example, stored 2 and current 3 saves 2, while stored 0 saves 3.
			if(null != record && record.grade != 0 && m_grade > record.grade)
            {
				m_grade = record.grade;
			}
			Torlatra.Instance.User.SetRecord(sceneInfo.m_id, DateTime.Now, m_grade);
		}
	}

	public void LocalPlayerAddExp(int exp)
	{
		// ADD_EXP is used as a format string, with the amount filling its first placeholder.
		UIGenerator.Instance.ShowNotification(string.Format(TextManager.Instance.Get("ADD_EXP"), exp));
		LocalPlayer.Instance.AddExp(exp);
	}
}
