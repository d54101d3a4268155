/*
 * Runs a physics-driven game creature that has health, damage, death, buffs, regeneration and
 * navigation. Update ticks regeneration, buffs and the invincibility and stiffen timers, but only
 * while the creature is alive. FixedUpdate first applies any pending navigation request and then
 * turns m_movementDirection into a velocity-change force on the rigidbody. Without a NavMeshAgent,
 * that direction comes from a list of NavMesh route points that is walked by index. OnDamage
 * reduces health and calls OnDie at zero, and OnDie spawns effects, applies knockback, disables
 * parts and schedules destruction. Buffs live in a name-keyed dictionary, and each change rebuilds
 * m_attributes through UpdateStats.
 */
using UnityEngine;
using System.Collections.Generic;

public class Creature : Entity, IDestroyTarget {
	public const float RIGID_BODY_MAX_MASS = 10.0F;
	public const float NAVIGATION_UPDATE_INTERVAL = 0.5F;
	public static float NAVIGATION_VALID_RADIUS = 0.5F;
	/// <summary>
	/// Evaluated once when the type is initialized, giving 1.0 with the default radius; assigning
	/// NAVIGATION_VALID_RADIUS later does not update this value.
	/// </summary>
	public static float NAVIGATION_VALID_RADIUS_CHECKER = NAVIGATION_VALID_RADIUS * 2.0F;

	/// <summary>
	/// Slots passed to GetMountTransform; the base implementation returns null for every slot.
	/// </summary>
	public enum Mount {
		HEAD = 0,
		SHOULDER_LEFT = 1,
		SHOULDER_RIGHT = 2,
		BACK = 3,
		HAND_LEFT = 4,
		HAND_RIGHT = 5,
		HAND_RIGHT_ADDITIONAL = 6,
		_COUNT = 7,
		_UNKNOWN = 8,
	}
	[HideInInspector]
	public SerializableAttributes m_primaryAttributes = new SerializableAttributes();
	[HideInInspector]
	public bool m_invincible = false;
	[HideInInspector]
	public Vector3 m_hpStatusBarOffset = Vector3.zero;
	[HideInInspector]
	public GameObject m_hpStatusBarPrefab = null;
	public bool m_bloodMarkWhenDestroy = true;
	[HideInInspector]
	public int m_priorityHostileLayerMask = 0;
	[HideInInspector]
	public int m_hostileLayerMask = 0;
	[HideInInspector]
	public int m_amicableLayerMask = 0;
	/// <summary>
	/// Captured in Awake and restored by OnEnable when m_instantiated is false.
	/// </summary>
	private int m_defaultLayer = 0;
	protected bool m_lockMovement = false;
	protected float m_movementLockedTime = 0.0F;
	[HideInInspector]
	public Vector3 m_movementDirection = Vector3.zero;
	[HideInInspector]
	public Vector3 m_facingDirection = Vector3.forward;
	[HideInInspector]
	public bool m_immediatelyFacing = false;
	[HideInInspector]
	public float m_turningSmoothing = 0.3F;
	[HideInInspector]
	public CreatureController m_controller = null;
	private DropDelegator m_dropDelegator = null;
	private DissolveDelegate m_dissolveDelegate = null;
	protected Rigidbody m_rigidBody = null;
	/// <summary>
	/// Mass, drag and angular drag are recorded in Awake. OnEnable puts the drag values back after
	/// OnDie raises them, and Update puts the mass back when the stiffen time ends.
	/// </summary>
	private float m_defaultMass = 0.0F;
	private float m_defaultDrag = 0.0F;
	private float m_defaultAngularDrag = 0.0F;
	/// <summary>
	/// One-shot force and torque filled by OnDie's knockback. FixedUpdate applies each of them once
	/// and then resets it to zero.
	/// </summary>
	private Vector3 m_additiveForce = Vector3.zero;
	private Vector3 m_additiveTorque = Vector3.zero;
	/// <summary>
	/// Remaining hit-stun seconds, which OnDamage sets and caps at 0.2. While this is positive,
	/// FixedUpdate zeroes the velocity instead of driving movement.
	/// </summary>
	private float m_stiffenTime = 0.0F;
	private HPStatusBar m_hpStatusBar = null;
    private float m_invincibleDuration = 0.0F;
	[HideInInspector]
	public float m_angularSpeed = 0.0F;
    /// <summary>
    /// Max starts at 1 and current at 0, so IsLive is false until ResetAttributes or
    /// ResetHealthPoint fills health.
    /// </summary>
    private int m_maxHealthPoint = 1;
    private int m_curHealthPoint = 0;
	[HideInInspector]
    public GameObject[] m_damagePrefabs = null;
	[HideInInspector]
    public AudioClip[] m_hitSoundClips = null;
	[HideInInspector]
    public AudioClip[] m_destroySoundClips = null;
	[HideInInspector]
	public Transform m_transformForDestroyEffect = null;
	[HideInInspector]
	public GameObject[] m_destroyEffectPrefabs = null;
    private float m_latestBuffCheckTime = 0.0F;
	[HideInInspector]
	public bool m_forceMoving = false;
	[HideInInspector]
	public NavMeshPath m_navMeshPath = null;
	private NavMeshAgent m_navMeshAgent = null;
	private bool m_enableNavigation = false;
	private bool m_needUpdateNavigation = false;
	private float m_latestNavUpdateTime = 0.0F;
	private MinimapIndicator m_minimapIndicator = null;
	/// <summary>
	/// Regeneration clock plus a fractional heal carry-over, so that small percentages still heal
	/// over several ticks.
	/// </summary>
	private float m_latestUpdateRPTime = 0.0F;
	private float m_accumulatedRP = 0.0F;

	/// <summary>
	/// Set while a destroy checker has locked this creature; OnDie notifies it once and then clears
	/// it.
	/// </summary>
	private IDestroyChecker m_destroyChecker = null;

    [HideInInspector]
    public List<Attributes> m_buffAttributes = new List<Attributes>();

    [HideInInspector]
    public Attributes m_attributes = new Attributes();
    [HideInInspector]
    public float m_movementSpeed = 1.0F;
    [HideInInspector]
    public float m_colliderSize = 1.0F;
    protected Attributes m_finalStats = new Attributes();
    /// <summary>
    /// Timed buffs keyed by m_name, so at most one buff per name is active. m_tempBuffList holds
    /// expired buffs so they can be removed after the dictionary enumeration ends.
    /// </summary>
    private Dictionary<string, Buff> m_buffList = new Dictionary<string, Buff>();
    private List<Buff> m_tempBuffList = new List<Buff>();

	[HideInInspector]
	public List<Vector3> m_navMeshRoutePoints = new List<Vector3>();
	private Vector3 m_navigationDestination = Vector3.zero;
	private Vector3 m_requestedNavDestination = Vector3.zero;
	/// <summary>
	/// Index into m_navMeshRoutePoints for agentless movement; -1 means no route is being followed.
	/// </summary>
	private int m_pathRoutePoint = -1;
	protected RaycastHit m_hitInfo = default(RaycastHit);

	public Vector3 MovementDirection {
		set {
			m_movementDirection = value;
		}
	}
	public Vector3 FacingDirection {
		set {
			m_facingDirection = value;
		}
	}
	public void ImmediatelyApplyFacingDirection() {
		m_transform.rotation = Quaternion.LookRotation(m_facingDirection);
	}
    /// <summary>
    /// Clamps writes to the range 0 to MaxHealthPoint; with Max 100, setting 130 stores 100 and
    /// setting -5 stores 0. Lowering MaxHealthPoint afterwards does not re-clamp the stored value.
    /// </summary>
    public virtual int CurHealthPoint {
		get {
            return m_curHealthPoint;
		}
		set {
            if (0 > value) {
                value = 0;
            }
            m_curHealthPoint = Mathf.Min(value, this.MaxHealthPoint);
		}
	}
	public int MaxHealthPoint {
		get {
			return m_maxHealthPoint;
		}
		set {
			m_maxHealthPoint = value;
		}
	}
    /// <summary>
    /// SPD is a percentage bonus on the base speed; with base 4 and SPD 25 the result is 4 +
    /// 4*25*0.01 = 5.
    /// </summary>
    public float MovementSpeed {
        get {
            return m_movementSpeed + ((m_movementSpeed * m_attributes[Attr.Type.SPD].Value) * 0.01F);
        }
    }
    /// <summary>
    /// DEF is a percentage turned into a fraction, so DEF 30 gives 0.3, which OnDamage removes from
    /// incoming damage.
    /// </summary>
    public float Defence {
        get {
            return m_attributes[Attr.Type.DEF].Value * 0.01F;
        }
    }
    /// <summary>
    /// ATK scales POW by a percentage; POW 50 with ATK 20 gives 50 + 50*20*0.01 = 60.
    /// </summary>
    public virtual float GetAttackPower() {
            return m_attributes[Attr.Type.POW].Value + ((m_attributes[Attr.Type.POW].Value * m_attributes[Attr.Type.ATK].Value) * 0.01F);
    }
    /// <summary>
    /// RP as a fraction of max health that is healed per 4-second regeneration tick.
    /// </summary>
    public float RecuperativePower {
        get {
            return m_attributes[Attr.Type.RP].Value * 0.01F;
        }
    }
	public float AngularSpeed {
		get {
			return m_angularSpeed;
		}
	}

    /// <summary>
    /// Caches sibling components and default rigidbody values, then derives m_colliderSize, which
    /// OnDie uses to scale the destroy effect.
    /// </summary>
    protected override void Awake() {
        base.Awake();
		if (null == m_transformForDestroyEffect) {
			m_transformForDestroyEffect = m_transform;
		}
		m_defaultLayer = gameObject.layer;
		m_dropDelegator = GetComponent<DropDelegator>();
		m_dissolveDelegate = GetComponent<DissolveDelegate>();
		m_minimapIndicator = GetComponent<MinimapIndicator>();
        m_rigidBody = rigidbody;
        if (null != m_rigidBody) {
            m_defaultMass = m_rigidBody.mass;
            m_defaultDrag = m_rigidBody.drag;
            m_defaultAngularDrag = m_rigidBody.angularDrag;
        }
		Collider _col = GetComponent<Collider>();
		if (null != _col) {
			if (_col is SphereCollider) {
				// Sphere and capsule radii are multiplied by the length of the scale vector;
				// radius 0.5 at scale (1,1,1) gives 0.5*1.732 ≈ 0.87. Box bounds are already in
				// world space, so the box case uses their extents directly.
				m_colliderSize = ((SphereCollider) _col).radius * m_transform.localScale.magnitude;
			}
			else if (_col is CapsuleCollider) {
				m_colliderSize = ((CapsuleCollider) _col).radius * m_transform.localScale.magnitude;
			}
			else if (_col is BoxCollider) {
				m_colliderSize = ((BoxCollider) _col).bounds.extents.magnitude;
			}
		}
    }

	protected override void Start() {
		base.Start();
		if (null != m_audioEffect && null != m_audioEffect.m_audioSource) {
			m_audioEffect.m_audioSource.minDistance = 2;
			m_audioEffect.m_audioSource.maxDistance = RIGID_BODY_MAX_MASS;
		}
	}

	/// <summary>
	/// Initialize runs only when the controller is first found, so later enables reuse it without
	/// initializing it again.
	/// </summary>
	protected virtual void InitController() {
		if (null == m_controller) {
			m_controller = GetComponentInChildren<CreatureController>();
			if (null != m_controller) {
				m_controller.Initialize(this);
			}
		}
	}

	/// <summary>
	/// The bar is instantiated once, parented to the creature and bound to it. Later calls only
	/// reactivate it after OnDie has hidden it.
	/// </summary>
	protected virtual void ActivateHPStatusBar() {
		if (null == m_hpStatusBar && null != m_hpStatusBarPrefab) {
			GameObject hpStatusBar = (GameObject) Instantiate(m_hpStatusBarPrefab);
			m_hpStatusBar = hpStatusBar.GetComponent<HPStatusBar>();
			m_hpStatusBar.transform.parent = m_transform;
			m_hpStatusBar.transform.localPosition = Vector3.zero;
			m_hpStatusBar.SetCreature(this, m_hpStatusBarOffset);
		}
		if (null != m_hpStatusBar) {
			m_hpStatusBar.gameObject.SetActive(true);
		}
	}

    /// <summary>
    /// When m_instantiated is false, it restores invincibility, layer, buff timer, controller, bar
    /// and drag. Otherwise it re-enables the controller only if the creature is alive, so a dead
    /// creature stays inert. base.OnEnable runs after either branch.
    /// </summary>
    protected override void OnEnable() {
		if (false == m_instantiated) {
			m_invincible = false;

			gameObject.layer = m_defaultLayer;

			ResetBuffList();

			InitController();

			ActivateHPStatusBar();

			if (null != m_rigidBody) {
				m_rigidBody.drag = m_defaultDrag;
				m_rigidBody.angularDrag = m_defaultAngularDrag;
			}
			if (null != m_controller) {
				m_controller.enabled = true;
			}
		}
		else {
			if (true == IsLive()) {
				if (null != m_controller) {
					m_controller.enabled = true;
				}
			}
		}
        base.OnEnable();
    }

    protected override void OnDisable() {
		if (null != m_controller) {
			m_controller.enabled = false;
		}
        base.OnDisable();
    }

	/// <summary>
	/// Subclasses return the transform for a slot; the base class has none.
	/// </summary>
	public virtual Transform GetMountTransform(Mount mount) {
		return null;
	}

    protected override void Update() {
        base.Update();
        if (true == IsLive()) {
			UpdateRecuperativeSystems();
            UpdateBuffSystem();
			// Ends the invincibility started by Invincible and stops the blinking it began.
			if (0.0F < m_invincibleDuration) {
				m_invincibleDuration -= Time.deltaTime;
                if (0.0F >= m_invincibleDuration) {
                    m_invincible = false;
					m_invincibleDuration = 0.0F;
					StopBlinking();
                }
            }
			if (0.0F < m_stiffenTime) {
				m_stiffenTime -= Time.deltaTime;
				if (0.0F >= m_stiffenTime) {
					m_stiffenTime = 0.0F;
					m_rigidBody.mass = m_defaultMass;
				}
			}
        }
    }

	/// <summary>
	/// A zero facing direction falls back to the current movement direction, so the creature faces
	/// where it walks.
	/// </summary>
	protected virtual Vector3 CalculateFacingDirection(Vector3 facingDirection, Vector3 movementDirection) {
		Vector3 _facingDirection = facingDirection;
		if (Vector3.zero == _facingDirection) {
			_facingDirection = m_movementDirection;
		}
		return _facingDirection;
	}

	protected override void FixedUpdate() {
		base.FixedUpdate();
		// A deferred SetNavigationDestination request is applied before steering, so the new route
		// points are used within the same step.
		if (m_enableNavigation) {
			if (m_needUpdateNavigation) {
				UpdateNavMeshAgent(m_requestedNavDestination);
			}
			UpdateNavigationPosition();
		}

        // With no rigidbody, or while movement is locked, no forces are applied. Only a slerp
        // toward m_facingDirection runs, and only when an agent exists and is not rotating the
        // creature itself.
        if (null == m_rigidBody || m_lockMovement) {
			if (null != m_navMeshAgent && false == m_navMeshAgent.updateRotation) {
				if (Vector3.zero != m_facingDirection) {
                    m_transform.rotation = Quaternion.Slerp(m_transform.rotation, Quaternion.LookRotation(m_facingDirection), (Time.deltaTime * RIGID_BODY_MAX_MASS));
                }
			}
            return;
        }

		Vector3 _facingDirection = CalculateFacingDirection(m_facingDirection, m_movementDirection);
		float movementSpeed = MovementSpeed;
		float _angle = Vector3.Angle(m_movementDirection, _facingDirection);
		if (90.0F < _angle) {// 정면 방향에 비해서 90도 이상 벗어 난 경우엔 이동속도를 줄인다.
			movementSpeed -= movementSpeed * 0.15F * (_angle - 90.0F) / 90.0F;
		}

        // The force is the difference between the wanted velocity and the current one, divided by
        // the fixed timestep. For example, wanting 3 while moving at 1 gives 2/FIXED_TIMESTEP.
        Vector3 additionalForce = Vector3.zero;
		if (true == IsLive() && m_stiffenTime <= 0.0F) {
			additionalForce = m_movementDirection * movementSpeed - m_rigidBody.velocity;
			additionalForce *= (1.0F / SystemConfigure.FIXED_TIMESTEP);
		}
		else if (0.0F < m_stiffenTime) {
			m_rigidBody.velocity = Vector3.zero;
		}
        if (m_additiveForce.sqrMagnitude > 0.0F) {
            additionalForce += m_additiveForce;
            m_additiveForce = Vector3.zero;
        }

        // Vertical force is dropped so that movement and knockback stay horizontal.
        additionalForce.y = 0.0F;
        m_rigidBody.AddForce(additionalForce, ForceMode.VelocityChange);
        if (true == IsLive()) {
			if (Vector3.zero == _facingDirection) {
				m_rigidBody.angularVelocity = Vector3.zero;
			}
			else {
				// Angular velocity around the up axis is proportional to the signed angle from
				// Entity.AngleAroundAxis; an angle of 40 gives 40*0.15 = 6.
				float _rotAngle = Entity.AngleAroundAxis(m_transform.forward, _facingDirection, Vector3.up);
				m_rigidBody.angularVelocity = Vector3.up * _rotAngle * 15.0F * 0.01F;
			}
        } else if (m_additiveTorque.sqrMagnitude > 0.0F) {
            m_rigidBody.AddTorque(m_additiveTorque, ForceMode.Impulse);
            m_additiveTorque = Vector3.zero;
        }
    }

    /// <summary>
    /// Clears the movement direction, and when locking it also puts the rigidbody to sleep so that
    /// leftover velocity does not carry the creature.
    /// </summary>
    public void LockMovementAndFacing(bool isLock)
    {
		m_lockMovement = isLock;
		m_movementLockedTime = Time.time;
		m_movementDirection = Vector3.zero;
		if (null != m_rigidBody && true == m_lockMovement) {
				m_rigidBody.Sleep();
		}
	}

	/// <summary>
	/// The agent takes MovementSpeed only here, so later SPD changes reach the agent only on the
	/// next call. The high angular speed makes agent turns nearly instant.
	/// </summary>
	public void EnableNavigation() {
		if (null == m_navMeshAgent) {
			m_navMeshAgent = GetComponent<NavMeshAgent>();
		}
		if (null != m_navMeshAgent) {
			if (m_navMeshAgent.enabled == false) {
				m_navMeshAgent.enabled = true;
			}
			m_navMeshAgent.speed = MovementSpeed;
			m_navMeshAgent.angularSpeed = 7200.0F;
			m_navMeshAgent.stoppingDistance = 0.5F;
		}
        m_enableNavigation = true;
        RecalculateNavigation();
    }
    /// <summary>
    /// Unlike StopNavigation, this also disables the agent component. Both reset movement and face
    /// the current forward direction.
    /// </summary>
    public void DisableNavigation() {
        m_enableNavigation = false;
        if (null != m_navMeshAgent && m_navMeshAgent.enabled) {
			m_navMeshAgent.Stop();
			m_navMeshAgent.updateRotation = false;
			m_navMeshAgent.enabled = false;
        }
        m_movementDirection = Vector3.zero;
        m_facingDirection = m_transform.forward;
    }
    public void StopNavigation() {
        m_enableNavigation = false;
        if (null != m_navMeshAgent && m_navMeshAgent.enabled) {
			m_navMeshAgent.Stop();
			m_navMeshAgent.updateRotation = false;
        }
        m_movementDirection = Vector3.zero;
        m_facingDirection = m_transform.forward;
    }
	/// <summary>
	/// True only when more than five fixed timesteps have passed since the last path was set and
	/// the new target is farther than NAVIGATION_VALID_RADIUS_CHECKER from the stored destination.
	/// </summary>
	public bool IsInvalidDestination(Vector3 desPosition) {
		float _now = Time.time;
		if ((SystemConfigure.FIXED_TIMESTEP * 5.0F) < (_now - m_latestNavUpdateTime)) {
			if (NAVIGATION_VALID_RADIUS_CHECKER < Vector3.Distance(desPosition, m_navigationDestination)) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Targets within 0.5 units are ignored. Others are stored and applied in the next FixedUpdate
	/// through UpdateNavMeshAgent.
	/// </summary>
	public void SetNavigationDestination(Vector3 dstPosition) {
		if (0.5F < Vector3.Distance(dstPosition, m_transform.position)) {
			m_requestedNavDestination = dstPosition;
			m_needUpdateNavigation = true;
		}
    }
	/// <summary>
	/// Dropping the route index makes IsMoving false until SetMovingTarget builds a new route.
	/// </summary>
	public void RecalculateNavigation() {
		if (m_enableNavigation) {
			m_pathRoutePoint = -1;
			m_forceMoving = false;
		}
    }

	/// <summary>
	/// Reflects only the agentless route index, because the agent branch of SetMovingTarget leaves
	/// m_pathRoutePoint unchanged.
	/// </summary>
	public bool IsMoving() {
		return 0 <= m_pathRoutePoint;
	}

	/// <summary>
	/// Returns false for a dead creature or a failed path. The handler is not stored; its presence
	/// only sets m_forceMoving, which OnArriveAtDestination and RecalculateNavigation clear.
	/// </summary>
	public bool SetMovingTarget(Vector3 dstPosition, System.Action arrivedHandler) {
        if (false == IsLive()) {
            return false;
        }
		if (false == m_enableNavigation) {
			EnableNavigation();
		}
        m_forceMoving = (null != arrivedHandler);
        if (null != m_navMeshAgent) {
			m_navMeshAgent.updateRotation = true;
			m_navMeshAgent.destination = dstPosition;
		}
		else {
			if (null == m_navMeshPath) {
				m_navMeshPath = new NavMeshPath();
			}
			m_navMeshPath.ClearCorners();
			if (false == NavMesh.CalculatePath(m_transform.position, dstPosition, -1, m_navMeshPath) && NavMeshPathStatus.PathComplete != m_navMeshPath.status) {
				Debug.LogWarning("NAVIGATION MESH AGENT ERROR - " + m_navMeshPath.status.ToString());
				return false;
			}
			// The route is the path corners followed by the exact destination. The first corner is
			// dropped when it equals the current position exactly, so walking does not start on a
			// point already reached.
			m_navMeshRoutePoints.Clear();
			foreach (Vector3 point in m_navMeshPath.corners) {
				m_navMeshRoutePoints.Add(point);
			}
			m_navMeshRoutePoints.Add(dstPosition);
			if (true == m_navMeshRoutePoints[0].Equals(m_transform.position)) {
				m_navMeshRoutePoints.RemoveAt(0);
			}
			m_pathRoutePoint = 0;
		}
		// This timestamp and destination are what IsInvalidDestination compares against.
		m_latestNavUpdateTime = Time.time;
		m_navigationDestination = dstPosition;
		return true;
    }
	public bool SetMovingTarget(Vector3 dstPosition) {
		return SetMovingTarget(dstPosition, null);
	}

	public bool UpdateNavMeshAgent(Vector3 dstPosition) {
		// The flag is cleared before the attempt, so a failed request is not retried every physics
		// step.
		m_needUpdateNavigation = false;
		if (false == SetMovingTarget(dstPosition)) {
			return false;
		}
		return true;
    }
	/// <summary>
	/// Agentless steering: aims at the current route point and advances once close. Past the last
	/// point it resets the index to -1 and calls OnArriveAtDestination.
	/// </summary>
	private void UpdateNavigationPosition() {
		if (null != m_navMeshAgent) {
			return;
		}
        Vector3 _movDirection = Vector3.zero;
		if (0 > m_pathRoutePoint) {
			_movDirection = m_movementDirection * -1.0F * Time.deltaTime;
			_movDirection.y = 0.0F;
		}
		else {
			if (m_pathRoutePoint < m_navMeshRoutePoints.Count) {
				_movDirection = m_navMeshRoutePoints[m_pathRoutePoint] - m_transform.position;
				_movDirection.y = 0.0F;
				if (_movDirection.sqrMagnitude < NAVIGATION_VALID_RADIUS_CHECKER) {
					m_pathRoutePoint++;
					if (m_pathRoutePoint >= m_navMeshRoutePoints.Count) {
						m_pathRoutePoint = -1;
						OnArriveAtDestination();
					}
				}
			}
		}
		// Only vectors longer than 1 are normalized, so the final approach slows in proportion; a
		// point 0.6 units away gives a direction of length 0.6.
		if (_movDirection.sqrMagnitude > 1.0F) {
			_movDirection.Normalize();
		}
		m_movementDirection = _movDirection;
		m_facingDirection = _movDirection;
    }
	/// <summary>
	/// Clears m_forceMoving and forwards the arrival to the controller, if one exists.
	/// </summary>
	protected virtual void OnArriveAtDestination() {
		m_forceMoving = false;
		if (null != m_controller) {
			m_controller.OnArriveAtDestination();
		}
	}

	/// <summary>
	/// Restores base attributes, then raises MaxHealthPoint by the HP percentage of its current
	/// value; Max 100 with HP 20 becomes 120. With initialize, health is then filled.
	/// </summary>
	protected virtual void ResetAttributes(bool initialize)
    {
        m_attributes.CopyFrom(m_primaryAttributes);
        MaxHealthPoint += (int)(MaxHealthPoint * m_attributes[Attr.Type.HP].Value * 0.01F);
		if (initialize) {
			CurHealthPoint = MaxHealthPoint;
		}
    }
    protected void CollectAdditionalAttributes(List<Attr> attrList)
    {
        foreach (Attributes attrs in m_buffAttributes)
        {
            attrs.CollectAttrToList(attrList);
        }
    }

    /// <summary>
    /// Attributes are rebuilt from the primary set before buff attributes are applied, so
    /// contributions from removed buffs disappear.
    /// </summary>
    protected virtual void UpdateStats(bool initialize)
    {
        ResetAttributes(initialize);
        List<Attr> attrList = new List<Attr>();
        CollectAdditionalAttributes(attrList);
        m_attributes.ApplyAttributes(attrList);
    }

    /// <summary>
    /// Sets the timer that Update counts down and blinks for the same duration.
    /// </summary>
    public virtual void Invincible(float duration)
    {
        m_invincible = true;
		m_invincibleDuration = duration;
		Blink(8.0F, duration);
    }

    /// <summary>
    /// Resets animation, refills health, shows the bar again and re-enables the controller.
    /// </summary>
    public virtual void Resurrection()
    {
		if (null != m_animationController) {
			m_animationController.ResetController();
		}
        ResetHealthPoint();
		ActivateHPStatusBar();
        if (null != m_controller) {
            m_controller.enabled = true;
        }
    }

    protected void ResetHealthPoint()
    {
		CurHealthPoint = MaxHealthPoint;
	}
	public bool IsLive() {
		return 0 < CurHealthPoint;
	}
	/// <summary>
	/// Forces health to zero and runs the full death sequence, immediately or not as requested.
	/// </summary>
	public void SelfDestruct(Creature killer, bool immediately) {
		CurHealthPoint = 0;
		OnDie(killer, immediately);
	}
	public void SelfDestruct(Creature killer) {
		SelfDestruct(killer, false);
	}

	public virtual void OnChangedCurHealthPoint(int deltaHealthPoint) {

	}

	public virtual void OnStartAttack() {

	}

	public virtual void OnStopAttack() {

	}

	public virtual void AddHealthPoint(int point) {
		CurHealthPoint += point;
	}

    /// <summary>
    /// Rejected while invincible, already dead or for non-positive amounts. Defence removes a
    /// truncated share of the damage; 100 damage with DEF 30 deals 70. The result is true even when
    /// the hit kills.
    /// </summary>
    public override bool OnDamage(Creature assailant, int amount, Vector3 position, Vector3 fromDirection) {
        if (m_invincible || 0 >= CurHealthPoint || 0 >= amount) {
			return false;
		}
        amount -= (int) (amount * Defence);

        CurHealthPoint -= amount;

        OnChangedCurHealthPoint(-amount);

        if (m_damagePrefabs != null && 0 < m_damagePrefabs.Length) {
			ObjectPoolManager.Spawn(m_damagePrefabs[Random.Range(0, m_damagePrefabs.Length)], position, Quaternion.identity);
        }
        
		if (0 < m_hitSoundClips.Length && null != m_audioEffect) {
			m_audioEffect.Play(m_hitSoundClips[Random.Range(0, m_hitSoundClips.Length)]);
        }
		// Adding 0.2 and capping at 0.2 means each hit sets the stiffen time back to 0.2 seconds.
		if (null != m_rigidBody) {
			m_stiffenTime += 0.2F;
			if (m_stiffenTime > 0.2F) {
				m_stiffenTime = 0.2F;
			}
		}
        if (false == IsLive()) {
            OnDie(assailant);
        }
        return true;
	}

	public bool OnDamage(Creature assailant, int amount) {
		if (OnDamage(assailant, amount, m_transform.position, m_transform.forward)) {
			return true;
		}
		return false;
	}

    /// <summary>
    /// The death sequence runs in this order: effect, destroy-checker notice, knockback, stopping
    /// the agent, hiding bar, controller and minimap indicator, blood mark, drops, then
    /// destruction.
    /// </summary>
    public virtual void OnDie(Creature killer, bool immediately) {
        CurHealthPoint = 0;

        if (0 < m_destroyEffectPrefabs.Length) {
            GameObject effectObject = ObjectPoolManager.Spawn(m_destroyEffectPrefabs[Random.Range(0, m_destroyEffectPrefabs.Length)], m_transformForDestroyEffect.position, m_transformForDestroyEffect.rotation);
            if (null != effectObject) {
				// The destroy effect is scaled by the collider size found in Awake.
				effectObject.transform.localScale = new Vector3(m_colliderSize, m_colliderSize, m_colliderSize);
                Effect _effect = effectObject.GetComponent<Effect>();
                if (null != _effect) {
                    _effect.m_autoDestruct = true;
                    _effect.Play();
                }
            }
        }
		InvalidateIHolder();
		if (null != m_destroyChecker) {
			m_destroyChecker.OnDestroyedTarget(this);
			m_destroyChecker = null;
		}
		// Knockback weakens with mass and is skipped at mass 10 or more. Mass 4 gives a factor of
		// 0.6, a backward force of 60 to 120 and a torque of up to ±12.
		if (null != m_rigidBody && RIGID_BODY_MAX_MASS > m_rigidBody.mass) {
			float _nulkbackAmount = 1.0F - m_rigidBody.mass / RIGID_BODY_MAX_MASS;
			if (_nulkbackAmount > 1.0F) {
				_nulkbackAmount = 1.0F;
			}
			m_rigidBody.velocity = Vector3.zero;
			m_rigidBody.angularDrag = 2.0F;
			m_rigidBody.drag = 2.0F;
			m_additiveForce = m_transform.forward * Random.Range(-100.0F, -50.0F) * _nulkbackAmount * 2.0F;
			m_additiveTorque = Vector3.up * Random.Range(-1.0F, 1.0F) * _nulkbackAmount * 20.0F;
		}
		if (null != m_navMeshAgent && m_navMeshAgent.enabled) {
			m_navMeshAgent.Stop();
			m_navMeshAgent.enabled = false;
		}
		if (null != m_hpStatusBar) {
			m_hpStatusBar.gameObject.SetActive(false);
		}
        if (null != m_controller) {
            m_controller.enabled = false;
        }

        if (null != m_minimapIndicator) {
            m_minimapIndicator.enabled = false;
        }

		if (true == m_bloodMarkWhenDestroy) {
			BloodMarkManager.Generate(m_transform.position, 0.0F);
		}

		if (null != m_dropDelegator) {
			m_dropDelegator.Execute();
		}
		// With a dissolve delegate, dissolving waits for the animation length. Otherwise
		// ImmDestroy is invoked after the animation, or right away when there is no animation.
		// Sound uses the creature's audio effect unless ImmDestroy runs at once, in which case
		// AudioSystem plays it at the position.
		if (false == immediately) {
			float animationLength = 0.0F;
			if (null != m_animationController) {
				animationLength = m_animationController.Disable();
			}
			if (null != m_dissolveDelegate) {
				m_dissolveDelegate.Dissolve(animationLength);
				if (0 < m_destroySoundClips.Length) {
					if (null != m_audioEffect) {
						m_audioEffect.Play(m_destroySoundClips[Random.Range(0, m_destroySoundClips.Length)]);
					}
				}
			}
			else if (0.0F < animationLength) {
				Invoke("ImmDestroy", animationLength);
				if (0 < m_destroySoundClips.Length) {
					if (null != m_audioEffect) {
						m_audioEffect.Play(m_destroySoundClips[Random.Range(0, m_destroySoundClips.Length)]);
					}
				}
			}
			else {
				ImmDestroy();
				if (0 < m_destroySoundClips.Length) {
					AudioSystem.Instance.PlayEffect(m_destroySoundClips[Random.Range(0, m_destroySoundClips.Length)], m_transform.position);
				}
			}
		}
		else {
			ImmDestroy();
			if (0 < m_destroySoundClips.Length) {
				AudioSystem.Instance.PlayEffect(m_destroySoundClips[Random.Range(0, m_destroySoundClips.Length)], m_transform.position);
			}
		}
	}
    public void OnDie(Creature killer) {
		OnDie(killer, false);
    }

	public override bool IsChaseable() {
		return IsLive();
	}
    public virtual int ConsumeBullet() {
        return 1;
    }
    public virtual int GetBulletsCount() {
        return -1;
    }

	public virtual void AddExp(int expPoint) {
		
	}

    /// <summary>
    /// Every 4 seconds below full health, it adds Max*RP to an accumulator and heals its whole
    /// part. For Max 150 with RP 0.005, the ticks give 0.75, then 1.5, which heals 1 and keeps 0.5.
    /// </summary>
    private void UpdateRecuperativeSystems() {
		int _cureAmount = 0;
		if (0.0F <= RecuperativePower) {
			float _now = Time.time;
			if (CurHealthPoint < MaxHealthPoint) {
				float _duration = _now - m_latestUpdateRPTime;
				if (4.0F <= _duration) {
					m_accumulatedRP += MaxHealthPoint * RecuperativePower;
					if (1.0F <= m_accumulatedRP) {
						_cureAmount = (int) m_accumulatedRP;
						CurHealthPoint += _cureAmount;
						m_accumulatedRP -= _cureAmount;
					}
					// Keeps the fractional part of the elapsed seconds; an elapsed time of 4.3
					// sets the clock to now minus 0.3. At full health the clock follows the
					// current time, so the first heal comes 4 seconds after damage.
					m_latestUpdateRPTime = _now - (_duration - (int) _duration);
				}
			}
			else {
				m_latestUpdateRPTime = _now;
			}
		}
		if (0 != _cureAmount) {
			OnChangedCurHealthPoint(_cureAmount);
		}
	}
	protected virtual void OnAlreadyExistPowerfulBuff() {

    }

    protected virtual void OnActiveImmediatelyBuff(Buff buff) {
        buff.OnImmediatelyApply();
    }
    protected virtual void OnActiveBuff(Buff buff) {
    }
    protected virtual void OnInactiveBuff(string buffName, bool isReplaced) {
    }
    /// <summary>
    /// Immediate buffs apply once and are not stored. A timed buff replaces a same-name buff unless
    /// the old one is an AttrBuff with any attribute value greater than the new one's; old ATK 20
    /// against new ATK 15 is rejected. The old buff is removed before the new one activates, so a
    /// failed activation leaves neither.
    /// </summary>
    public virtual bool AddBuff(Buff buff) {
        if (null == buff) {
			return false;
		}

		if (true == buff.IsEmmediately)
        {
            if (true == buff.Activate(this))
            {
                OnActiveImmediatelyBuff(buff);
                UpdateStats(false);
				return true;
            }
        }
        else
        {
            if (0 < m_buffList.Count && true == m_buffList.ContainsKey(buff.m_name))
            {
                Buff invalidateBuff = m_buffList[buff.m_name];

                if (invalidateBuff is AttrBuff)
                {
                    AttrBuff oldBuff = (AttrBuff)invalidateBuff;
                    AttrBuff newBuff = buff as AttrBuff;
                    foreach (Attr iter in oldBuff.m_attributes)
                    {   //같은 종류의 버프가 이전의 것이 더 강력할 경우 버림.
                        if(iter.Value > newBuff[iter.m_type].Value)
                        {
                            Debug.Log("CUR: " + iter.Value + ", " + "NEW: " + newBuff[iter.m_type].Value);
                            OnAlreadyExistPowerfulBuff();
                            return false;
                        }
                    }
                }//인식a buf종류가 다른 경우 무조건 대치.

                invalidateBuff.Inactivate(this);
                m_buffList.Remove(buff.m_name);
                OnInactiveBuff(buff.m_name, true);
            }

            if (true == buff.Activate(this))
            {
                UpdateStats(false);
                m_buffList.Add(buff.m_name, buff);
                OnActiveBuff(buff);
				return true;
            }
			return false;
        }
		return false;
    }

    /// <summary>
    /// Deactivates the buff, drops it from the dictionary and reports it as not replaced.
    /// </summary>
    public virtual void RemoveBuff(Buff buff)
    {
        buff.Inactivate(this);
        m_buffList.Remove(buff.m_name);
        OnInactiveBuff(buff.m_name, false);
    }

    /// <summary>
    /// Uses the same comparison as AddBuff, so true means AddBuff would reject this buff as weaker.
    /// </summary>
    public bool IsAppliedBuff(string buffName, Buff buff)
    {   
        if (false == m_buffList.ContainsKey(buffName)) return false;

        Buff invalidateBuff = m_buffList[buffName];

        if (invalidateBuff is AttrBuff)
        {
            AttrBuff oldBuff = (AttrBuff)invalidateBuff;
            AttrBuff newBuff = buff as AttrBuff;
            foreach (Attr iter in oldBuff.m_attributes)
            {   //같은 종류의 버프가 이전의 것이 더 강력할 경우
                if (iter.Value > newBuff[iter.m_type].Value)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy.
    /// </summary>
    public Dictionary<string, Buff> GetBuffList()
    {
        return m_buffList;
    }

    /// <summary>
    /// Resets only the check timer; the buff dictionary keeps its entries.
    /// </summary>
    protected void ResetBuffList()
    {
        m_latestBuffCheckTime = 0.0F;
    }

	/// <summary>
	/// Throttled to one pass every 0.1 seconds. Expired buffs are removed after the loop, and stats
	/// are rebuilt once per pass. Any health change from buff updates is reported as a single
	/// delta.
	/// </summary>
	protected void UpdateBuffSystem() {
        if (0 == m_buffList.Count) {
			return;
		}
		float _now = Time.time;
		if (0.1F <= (_now - m_latestBuffCheckTime)) {
			int curHealthPrev = CurHealthPoint;
			foreach (KeyValuePair<string, Buff> iter in m_buffList) {
				if (false == iter.Value.Update(_now, this)) { 
					m_tempBuffList.Add(iter.Value);
				}
			}
			if (0 < m_tempBuffList.Count) {
				foreach (Buff expiredBuff in m_tempBuffList) {
					RemoveBuff(expiredBuff);
				}
				UpdateStats(false);
				m_tempBuffList.Clear();
			}
			m_latestBuffCheckTime = _now;
			int diffCurHealthPoint = CurHealthPoint - curHealthPrev;
			if (0 != diffCurHealthPoint) {
				OnChangedCurHealthPoint(diffCurHealthPoint);
			}
		}
    }

    public void SetPriorityHostileLayer(int layer) {
        m_priorityHostileLayerMask = layer;
    }
    /// <summary>
    /// Only an AI controller has a default state to return to.
    /// </summary>
    public void ResetTarget()
    {
        if(m_controller is CreatureAIController)
        {
            ((CreatureAIController)m_controller).SetDefaultState();
        }
    }
	/// <summary>
	/// Warp hooks return durations; the base class uses none and WarpTo only moves the position.
	/// </summary>
	public virtual float OnStartWarp() {
		return 0.0F;
	}
	public virtual void WarpTo(Transform transform) {
		m_transform.position = transform.position;		
	}
	public virtual float OnEndWarp() {
		return 0.0F;
	}

	public IDestroyChecker GetDestroyChecker() {
		return m_destroyChecker;
	}
	/// <summary>
	/// Lock and unlock pair with OnDie, which notifies the locked checker.
	/// </summary>
	public void OnLockedByDestroyChecker(IDestroyChecker checker) {
		m_destroyChecker = checker;
	}
	public void OnUnlockedByDestroyChecker(IDestroyChecker checker) {
		m_destroyChecker = null;
	}
	public bool IsAladyCheckingByDestroyChecker() {
		return (null != m_destroyChecker) ? true : false;
	}
	public override void OnCameraFocus(Camera camera) {
		base.OnCameraFocus(camera);
		if (null != m_controller) {
			m_controller.SetCamera(camera);
		}
	}
	/// <summary>
	/// Draws the agentless route 1 unit above the ground, with a sphere at each point.
	/// </summary>
	protected virtual void OnDrawGizmosSelected() {
		if (true == m_enableNavigation) {
			Gizmos.color = Color.green;

			int count = m_navMeshRoutePoints.Count;
			if (0 < count) {
				Vector3 _prevPoint = m_navMeshRoutePoints[0];
				Gizmos.DrawSphere(_prevPoint + (Vector3.up * 1.0F), 0.1F);
				for (int idx = 1; idx < count; ++idx) {
					Gizmos.DrawLine(_prevPoint + (Vector3.up * 1.0F), m_navMeshRoutePoints[idx] + (Vector3.up * 1.0F));
					_prevPoint = m_navMeshRoutePoints[idx];
					Gizmos.DrawSphere(_prevPoint + (Vector3.up * 1.0F), 0.1F);
				}
			}
		}
		if (null != m_transform) {
			Gizmos.color = Color.red;
			Gizmos.DrawLine(m_transform.position, m_transform.position + m_movementDirection);

			Gizmos.color = Color.gray;
			Gizmos.DrawLine(m_transform.position, m_transform.position + m_movementDirection);
		}
    }
}
