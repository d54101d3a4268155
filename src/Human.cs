/*
 * Abstract humanoid creature that builds one combined skinned mesh from per-division prefabs,
 * equips weapons through a reserve-then-commit sequence, and hands movement and attacks to a
 * vehicle while driving. Start runs InitAnimationController, UpdateArmor, UpdateWeapon and
 * UpdateStats in that order; UpdateArmor and UpdateWeapon are empty virtual hooks here.
 * SetWeaponObject parks a new weapon instance in the reserved fields, then either commits it at
 * once or runs DelayedEquipWeapon, which ends in OnWeaponChanged. m_launcherDict holds the weapon
 * operators, keyed by weapon object name, that attack start and stop switch on and off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public abstract class Human : Creature
{
	protected enum ArmorType
	{
		NORMAL = 0,
		FULL,

		_UNKNOWN
	};

	public enum Gender
	{
		MALE = 0,
		FEMALE,

		_COUNT,
		_UNKNOWN
	};

	public enum Divisions
	{
		HEAD = 0,
		UPPER,
		LOWER,

		_COUNT
	};


	/// <summary>
	/// Indexed by ArmorInfo.Type in SetDivisionPrefab, and by Divisions.HEAD when a null head
	/// prefab is given.
	/// </summary>
	public GameObject[] m_defaultArmor = new GameObject[4];
	/// <summary>
	/// Indexed by Creature.Mount; GetMountTransform returns null for values 7 and above, matching
	/// this length.
	/// </summary>
	[HideInInspector]
	public Transform[]	m_mounts = new Transform[7];

	[HideInInspector]
	public Transform	m_upperBoneForMixing;

	[HideInInspector]
	public AudioClip	m_armorEquipSoundClip;
	[HideInInspector]
	public AudioClip	m_weaponEquipSoundClip;

	/// <summary>
	/// Last non-zero facing direction, held by CalculateFacingDirection while facing input is zero.
	/// </summary>
	private Vector3		m_latestFacingDirection = Vector3.zero;

	protected Gender	m_gender = Gender._UNKNOWN;

	protected ArmorType m_curArmorType = ArmorType._UNKNOWN;
	[HideInInspector]
	public GameObject[]	m_controllerPrefabPerNormalArmor = new GameObject[11];
	[HideInInspector]
	public GameObject[] m_controllerPrefabPerHeavyArmor = new GameObject[11];

	// To update armor,
	[HideInInspector]
	public GameObject[] m_skinDivisionPrefabs = new GameObject[(int)Divisions._COUNT];	// If you just change these,
	/// <summary>
	/// Filled by SetDivisionPrefab, parented to mounts in UpdateSkinnedMeshRendererWithDivisions,
	/// and destroyed by ResetDivisionPrefab.
	/// </summary>
	protected List<GameObject> m_nonSkinDivision = new List<GameObject>();				// This will be new armor parts.
	// Before update weapon,
	protected WeaponInfo.Type	m_weaponType = WeaponInfo.Type._UNKNOWN;				// Just change this, and
	private WeaponInfo.Type		m_reservedWeaponType = WeaponInfo.Type._UNKNOWN;		// this (m_reservedWeaponType).
	// >> Call UpdateArmor() first, then UpdateWeapon()!

	private float m_facingRestoreTime;
	private bool m_facingAdjust = false;
	private HeroAnimationController m_befAniController;

	private SkinnedMeshRenderer m_skinnedMeshRenderer;
	private Material[]	m_materials;

	protected GameObject m_weaponObject; // currently loaded or created weapon, not always same as resource
	protected WeaponOperator m_weaponOperator;
	protected Weapon m_curWeapon;
	protected int m_weaponGrade = 0;
	/// <summary>
	/// Pending weapon instance; OnWeaponChanged sets it back to null, so non-null means an equip
	/// has not been committed yet.
	/// </summary>
	private GameObject m_reservedWeaponObject;
	private int m_reservedWeaponGrade;

	/// <summary>
	/// OnWeaponChanged uses Add, which throws on a duplicate key, so DestroyWeaponObject must
	/// remove the previous weapon's entry first.
	/// </summary>
	protected Dictionary<string, WeaponOperator> m_launcherDict = new Dictionary<string, WeaponOperator>();
	/// <summary>
	/// Non-null while driving; this switches FixedUpdate, attack routing and IsChaseable.
	/// </summary>
	private Vehicle m_vehicle;

	protected virtual void InitAnimationController()
	{
		m_animation.SyncLayer(1);
	}
	
	/// <summary>
	/// Deactivates the current controller, then activates the one for m_weaponType and passes it
	/// the previous controller. If no controller is found, m_animationController keeps its old, now
	/// inactive, reference.
	/// </summary>
	protected void UpdateAnimationController()
	{
		if( null != m_animationController )
			m_animationController.Inactivate();

		HeroAnimationController newController = GetAnimationController(m_weaponType);
		if( null != newController )
		{
			newController.Activate(m_animationController);
			m_animationController = newController;
		}
	}
	
	protected abstract HeroAnimationController GetAnimationController(WeaponInfo.Type type);
	
	/// <summary>
	/// Reuses an existing SkinnedMeshRenderer or adds one, and also stores it in m_renderer.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		m_skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		if( null == m_skinnedMeshRenderer )
			m_skinnedMeshRenderer = gameObject.AddComponent<SkinnedMeshRenderer>();
		m_renderer = m_skinnedMeshRenderer;
	}

	/// <summary>
	/// Armor goes before weapon: OnWeaponChanged reads m_curArmorType for the operator's armor
	/// index.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		InitAnimationController();
		UpdateArmor();
		UpdateWeapon();
		UpdateStats(true);
	}
	
	protected override void OnEnable()
	{
		if( !m_instantiated )
			m_facingRestoreTime = Time.time;

		base.OnEnable();
	}

	protected override void FixedUpdate()
	{
		if(null != m_vehicle)
		{
			UpdateVehicleDriving();
		}
		else
		{
			base.FixedUpdate();
		}
	}

	public override void Show(bool show)
	{
		base.Show(show);

		// Restarts the facing hold timer, and makes the controller's enabled state follow
		// visibility.
		m_facingRestoreTime = Time.time;
		if( null != m_controller )
			m_controller.enabled = show;
	}

	/// <summary>
	/// When the given facing is zero, the last non-zero facing is held for 2 seconds, then movement
	/// direction is used. Example: facing becomes zero at t=10, so the timer is set to 10 and the
	/// latest facing is returned; at t=11.5 it is still returned; at t=12.1 m_movementDirection is
	/// returned. Any non-zero facing clears the flag and is remembered.
	/// </summary>
	protected override Vector3 CalculateFacingDirection(Vector3 facingDirection, Vector3 movementDirection)
	{
		Vector3 result = facingDirection;

		if( Vector3.zero == result )
		{
			if( false == m_facingAdjust )
			{
				m_facingAdjust = true;
				m_facingRestoreTime = Time.time;
				result = m_latestFacingDirection;
			}
			else
			{
				if( Time.time - m_facingRestoreTime < 2.0f)
					result = m_latestFacingDirection;
				else
				result = m_movementDirection;
			}
		}
		else
		{
			m_facingAdjust = false;
			m_latestFacingDirection = result;
		}

		return result;
	}

	public override Transform GetMountTransform(Creature.Mount mount)
	{
		// Rejects values beyond the 7 mount slots instead of indexing past m_mounts.
		if(7 <= (int)mount)
			return null;

		return m_mounts[(int)mount];
	}
	
	protected virtual void UpdateArmor()
	{
	}

	protected virtual void UpdateWeapon()
	{
	}

	/// <summary>
	/// Empties the existing shared mesh in place so CombineMeshes rebuilds into the same Mesh
	/// object.
	/// </summary>
	private void ClearSkinnedMeshRenderer()
	{
		if(null != m_skinnedMeshRenderer && null != m_skinnedMeshRenderer.sharedMesh)
			m_skinnedMeshRenderer.sharedMesh.Clear();
	}

	/// <summary>
	/// Destroys the attached non-skin parts and clears every division slot before new prefabs are
	/// set.
	/// </summary>
	public void ResetDivisionPrefab()
	{
		foreach(GameObject part in m_nonSkinDivision)
		{
			Destroy(part);
		}
		m_nonSkinDivision.Clear();

		for( int i = 0; i < (int)Divisions._COUNT; ++i )
			m_skinDivisionPrefabs[i] = null;
	}
	
	/// <summary>
	/// Out-of-range divisions are ignored. A prefab with a MeshAttachHelper but no
	/// SkinnedMeshRenderer is instantiated as a separate part, and its slot gets the default armor
	/// for its m_armorType, or null if that is _INVALID. A null HEAD prefab becomes the default
	/// head. Any other prefab is stored as is.
	/// </summary>
	public void SetDivisionPrefab(Divisions division, GameObject prefab)
	{
		if((int)division < (int)Divisions._COUNT)
		{
			if( null != prefab )
			{
				SkinnedMeshRenderer smr = prefab.GetComponent<SkinnedMeshRenderer>();
				MeshAttachHelper mah = prefab.GetComponent<MeshAttachHelper>();

				if(null == smr && null != mah)
				{
					GameObject trimmedPart = (GameObject)GameObject.Instantiate(prefab);
					if(null != trimmedPart)
					{
						m_nonSkinDivision.Add(trimmedPart);
					}
					
					if(ArmorInfo.Type._INVALID == mah.m_armorType)
					{
						prefab = null;
					}
					else
					{
						prefab = m_defaultArmor[(int)mah.m_armorType];
					}
				}
			}
			else if((int)division == (int)Divisions.HEAD)
			{
				prefab = m_defaultArmor[(int)Divisions.HEAD];
			}

			m_skinDivisionPrefabs[(int)division] = prefab;
		}
	}

	/// <summary>
	/// Appends the object's materials and one CombineInstance per submesh. Bones come from the
	/// '|'-separated names in the helper, matched by name against transforms; the first match wins
	/// and unmatched names are skipped. Returns false and adds nothing if either component is
	/// missing.
	/// </summary>
	private bool CombineMesh(GameObject tempObject, List<Material> materials, List<CombineInstance> combineInstances, List<Transform> bones, Transform[] transforms)
	{
		SkinnedMeshRenderer smr = tempObject.GetComponent<SkinnedMeshRenderer>();
		SkinnedMeshRendererHelper smrHelper = tempObject.GetComponent<SkinnedMeshRendererHelper>();
		
		if(null != smr && null != smrHelper)
		{
			materials.AddRange(smr.materials);

			char[] boneSeperator = {'|'};
			for(int i = 0; i < smr.sharedMesh.subMeshCount; ++i)
			{
				CombineInstance ci = new CombineInstance();
				ci.mesh = smr.sharedMesh;
				ci.subMeshIndex = i;
				combineInstances.Add(ci);
				
				//bones
				foreach(string boneName in smrHelper.m_bones.Split(boneSeperator))
				{
					foreach(Transform tr in transforms)
					{
						if(tr.name != boneName)
							continue;
						
						bones.Add(tr);
						break;
					}
				}
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Rebuilds the body from the division slots in HEAD, UPPER, LOWER order, which sets the
	/// submesh and material order. Each prefab is instantiated only long enough to read its mesh,
	/// then destroyed.
	/// </summary>
	protected virtual void UpdateSkinnedMeshRendererWithDivisions()
	{
		ClearSkinnedMeshRenderer();

		List<CombineInstance> combineInstances = new List<CombineInstance>();
		List<Material> materials = new List<Material>();
		List<Transform> bones = new List<Transform>();
		Transform[] transforms = GetComponentsInChildren<Transform>();
		
		foreach(GameObject part in m_skinDivisionPrefabs)
		{
			if(null == part)
				continue;

			GameObject tempObject = (GameObject)GameObject.Instantiate(part);
			if(null != tempObject)
			{
				CombineMesh(tempObject, materials, combineInstances, bones, transforms);

				Destroy(tempObject);
			}
		}

		m_materials = materials.ToArray();
		
		if(null == m_skinnedMeshRenderer.sharedMesh)
			m_skinnedMeshRenderer.sharedMesh = new Mesh();
		// With mergeSubMeshes false, each submesh stays separate and lines up with its entry in
		// m_materials.
		m_skinnedMeshRenderer.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
		m_skinnedMeshRenderer.bones = bones.ToArray();
		m_skinnedMeshRenderer.materials = m_materials;
		m_skinnedMeshRenderer.useLightProbes = true;

		// Non-skin parts are snapped to their mount with a zeroed local transform and take this
		// object's layer.
		foreach(GameObject part in m_nonSkinDivision)
		{
			MeshAttachHelper mah = part.GetComponent<MeshAttachHelper>();
			Transform mount = GetMountTransform(mah.m_mount);
			if(null != mount)
			{
				mah.transform.parent = mount;
				mah.transform.localPosition = Vector3.zero;
				mah.transform.localScale = Vector3.one;
				mah.transform.localRotation = Quaternion.identity;
			}

			part.layer = gameObject.layer;
		}

		// The attach offset is 1 for FULL armor and 0 otherwise, so armor changes must come before
		// this runs.
		if( null != m_weaponOperator )
			m_weaponOperator.SetAttachOffsetInfo( (m_curArmorType == ArmorType.FULL)? 1: 0 );
	}
	
	/// <summary>
	/// Locks movement and facing even when no weapon is held. OnStartDriving passes false, which
	/// leaves the controller's attack flag unchanged.
	/// </summary>
	protected void HideWeapon(bool applyToController)
	{
		LockMovementAndFacing(true);
		
		if(null != m_curWeapon)
		{
			m_curWeapon.Hide();
			OnStopAttack();

			if(true == applyToController && null != m_controller)
				m_controller.IsEnableAttackControl = false;
		}
	}

	protected void HideWeapon() { HideWeapon(true); }
	
	protected void ShowWeapon()
	{
		if(null != m_curWeapon)
		{
			m_curWeapon.Show();
			if(null != m_controller)
				m_controller.IsEnableAttackControl = true;
		}

		LockMovementAndFacing(false);
	}
	
	/// <summary>
	/// Waits for the old controller's Inactivate time and destroys the old weapon. It then waits
	/// for the new controller's activation delay from OnWeaponChanged before re-enabling attack
	/// control.
	/// </summary>
	private IEnumerator DelayedEquipWeapon()
	{
		if( null != m_reservedWeaponObject )
		{
			OnStartWeaponChange();
			
			if( null != m_animationController )
				yield return new WaitForSeconds( m_animationController.Inactivate() );
			
			DestroyWeaponObject();
			
			yield return new WaitForSeconds( OnWeaponChanged(m_reservedWeaponType, m_reservedWeaponObject, m_reservedWeaponGrade) );

			OnEndWeaponChange();
		}
	}

	protected bool SetWeaponObject(GameObject weaponPrefab, WeaponInfo.Type weaponType, int grade)
	{
		if(null != m_weaponObject && weaponPrefab.name.Equals(m_weaponObject.name))
			return true;
		
		m_reservedWeaponType = weaponType;
		m_reservedWeaponGrade = grade;
		if( null != m_reservedWeaponObject )
		{
			// Stopping by string only works because the coroutine is started by the same string
			// below.
			StopCoroutine( "DelayedEquipWeapon" );
			Destroy( m_reservedWeaponObject );
		}
		m_reservedWeaponObject = (GameObject)GameObject.Instantiate(weaponPrefab);
		m_reservedWeaponObject.transform.position = new Vector3(0, -100, 0);
		
		Renderer[] renderers = m_reservedWeaponObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer renderer in renderers)
			renderer.gameObject.layer = this.gameObject.layer;
		
		m_reservedWeaponObject.name = weaponPrefab.name;

		if( null == m_animationController )
		{
			DestroyWeaponObject();
			OnWeaponChanged(m_reservedWeaponType, m_reservedWeaponObject, m_reservedWeaponGrade);
			
			if( null != m_controller )
				m_controller.IsEnableAttackControl = true;
		}
		else
		{
			StartCoroutine( "DelayedEquipWeapon" );
		}

		return true;
	}

	/// <summary>
	/// Removes the weapon's launcher entry so the next OnWeaponChanged Add cannot collide, and
	/// calls PreDestroy on a MechOperator before destroying the object.
	/// </summary>
	private void DestroyWeaponObject()
	{
		if( null != m_weaponObject )
		{
			if( m_launcherDict.ContainsKey(m_weaponObject.name) )
			{
				m_launcherDict.Remove(m_weaponObject.name);
				m_curWeapon = null;
			}

			MechOperator wpOper = m_weaponObject.GetComponent<MechOperator>();
			if( null!=wpOper )
				wpOper.PreDestroy();

			Destroy( m_weaponObject );
			m_weaponObject = null;
		}
	}

	public Weapon GetCurrentWeapon()
	{
		return m_curWeapon;
	}

	/// <summary>
	/// OnStartAttackWithVehicle always returns true, so while driving only the vehicle receives the
	/// attack; animation and launchers are skipped.
	/// </summary>
	public override void OnStartAttack()
	{
		base.OnStartAttack();

		if( null!=m_vehicle && OnStartAttackWithVehicle() )
			return;

		if( null != m_animationController )
			m_animationController.OnStartAttack();

		foreach( KeyValuePair<string, WeaponOperator> pair in m_launcherDict )
			pair.Value.SwitchOn();
	}

	public override void OnStopAttack()
	{
		base.OnStopAttack();

		if( null!=m_vehicle && OnStopAttackVehicle() )
			return;

		if( null != m_animationController )
			m_animationController.OnStopAttack();

		foreach( KeyValuePair<string, WeaponOperator> pair in m_launcherDict )
			pair.Value.SwitchOff();
	}

	void DestroyOldAniController ()
	{
		if (null != m_befAniController) {
			Destroy (m_animationController.gameObject);
		}
	}
	
	/// <summary>
	/// Commits the weapon and returns the new controller's activation delay, or 0 when none is
	/// found. The operator gets the grade, an armor index (1 for FULL), and a scale of 1 for MALE
	/// or 0.94 otherwise. Its first mech becomes m_curWeapon. The reservation is then cleared.
	/// </summary>
	protected virtual float OnWeaponChanged(WeaponInfo.Type type, GameObject weaponObject, int grade)
	{
		float delay = 0;

		m_weaponObject = weaponObject;
		m_weaponType = type;
		m_weaponGrade = grade;

		HeroAnimationController newController = GetAnimationController(type);
		if(null != newController)
		{
			delay = newController.Activate(m_animationController);
			m_animationController = newController;
		}
		else
		{
			Debug.LogError( "INVALID ANIMATION CONTROLLER: " + type );
			m_animationController = null;
		}

		m_weaponOperator = m_weaponObject.GetComponent<WeaponOperator>();
		if(null != m_weaponOperator)
		{
			int armor = ( m_curArmorType == ArmorType.FULL ) ? 1 : 0;

			m_weaponOperator.SetGrade(grade);
			m_weaponOperator.SetDriver(this, armor, (m_gender == Gender.MALE)? Vector3.one: Vector3.one * 0.94f);

			m_launcherDict.Add(m_weaponObject.name, m_weaponOperator);

			m_curWeapon = (Weapon)m_weaponOperator.m_mechList[0];
		}

		if(null != m_audioEffect)
			m_audioEffect.Play(m_weaponEquipSoundClip);

		m_reservedWeaponObject = null;
		m_reservedWeaponType = WeaponInfo.Type._UNKNOWN;

		return delay;
	}

	protected virtual void OnStartWeaponChange()
	{
		if(null != m_controller)
			m_controller.IsEnableAttackControl = false;
	}

	protected virtual void OnEndWeaponChange()
	{
		if(null != m_controller)
			m_controller.IsEnableAttackControl = true;
	}

	/// <summary>
	/// Re-enables the controller that OnDie disabled.
	/// </summary>
	public override void Resurrection()
	{
		base.Resurrection();

		Invincible(20f);
		if(null != m_controller)
			m_controller.enabled = true;

		if(null != m_animationController)
		{
			m_animationController.Play( "resurrection", false );
		}
	}

	public override void AddHealthPoint(int point)
	{
		base.AddHealthPoint(point);

		// effect
		InstantEffectManager.Instance.Play( "RECOVERY_HEALTH", m_transform );
	}
	
	public override void OnDie(Creature killer, bool immediately)
	{
		base.OnDie(killer, immediately);

		if( null != m_controller )
			m_controller.enabled = false;

		if(null != m_animationController)
			m_animationController.Play("die");
	}

	public override bool IsChaseable()
	{
		if(false == base.IsChaseable())
			return false;

		if(null != m_vehicle)
			return false;

		return true;
	}

	public override void AddExp(int expPoint)
	{
		base.AddExp(expPoint);
	}

	/// <summary>
	/// Plays a random acquire clip when any exist; every path here returns false.
	/// </summary>
	public virtual bool OnAcquireDropItem(DropItem dropItem)
	{
		if(null == dropItem)
			return false;

		if(null != dropItem.m_acquireSoundClips && 0 < dropItem.m_acquireSoundClips.Length)
		{
			if(null != m_audioEffect)
				m_audioEffect.Play(dropItem.m_acquireSoundClips[Random.Range(0, dropItem.m_acquireSoundClips.Length)]);
		}

		return false;
	}

	/// <summary>
	/// Sleeps the rigidbody and locks movement; FixedUpdate then calls UpdateVehicleDriving instead
	/// of the base update.
	/// </summary>
	public virtual void OnStartDriving(Vehicle vehicle)
	{
		HideWeapon(false);
		m_rigidBody.Sleep();

		m_vehicle = vehicle;

		LockMovementAndFacing(true);

		if(null != m_animationController)
			m_animationController.Play("driving");
	}

	/// <summary>
	/// Clearing m_vehicle returns FixedUpdate, attacks and IsChaseable to on-foot behavior.
	/// </summary>
	public virtual void OnStopDriving()
	{
		ShowWeapon();
		LockMovementAndFacing(false);

		if(null != m_vehicle)
			m_vehicle = null;

		if(null != m_animationController)
			m_animationController.Stop("driving");
	}

	protected bool OnStartAttackWithVehicle()
	{
		m_vehicle.OnStartAttack();

		return true;
	}

	protected bool OnStopAttackVehicle()
	{
		m_vehicle.OnStopAttack();

		return true;
	}

	/// <summary>
	/// Zeroes the body's velocities so it stays put, and passes this creature's movement and facing
	/// directions to the vehicle each physics step.
	/// </summary>
	private void UpdateVehicleDriving()
	{
		if(null != m_vehicle)
		{
			if( null != m_rigidBody )
			{
				m_rigidBody.velocity = Vector3.zero;
				m_rigidBody.angularVelocity = Vector3.zero;
			}

			m_vehicle.MovementDirection = m_movementDirection;
			m_vehicle.FacingDirection = m_facingDirection;
		}
	}
}
