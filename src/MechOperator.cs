/*
 * Collects every Mech component under this object, inactive ones included, and fans switch calls
 * out to them; Awake gives each mech a back-reference so Mech.Operating can call OnOperated.
 * SetDriver attaches the operator to a creature's right hand, or detaches and switches everything
 * off when given null, then stores the attach offset index and applies scale. Power reads from the
 * driver when there is one. The reload and bullet members are virtual hooks with default results.
 */
using UnityEngine;

public class MechOperator : MonoBehaviour {
    [HideInInspector]
    public Mech[] m_mechList;

    [HideInInspector]
    public Creature m_driver;
    [HideInInspector]
    public float m_power;

    [HideInInspector]
    public EntityAnimationController m_animationController;

    [HideInInspector]
    public int m_attachOffsetIndex;

    protected Transform m_transform;

    //=======================================================================
    public float Power {
        // With a driver, Power is the driver's attack power and m_power is ignored; without one,
        // it falls back to m_power, which SetDriver resets to zero.
        get {
            if (null != m_driver) {
                return m_driver.GetAttackPower();
            }

            return m_power;
        }
    }

    /// <summary>
    /// Caches components.
    /// </summary>
    protected virtual void Awake() {
        gameObject.layer = LayerMask.NameToLayer("Trigger");
        m_transform = transform;
        // The true argument includes inactive children, so mechs on disabled objects are also
        // controlled and get m_operator.
        m_mechList = GetComponentsInChildren<Mech>(true);
        foreach (Mech mech in m_mechList) {
            mech.m_operator = this;
        }
    }

    /// <summary>
    /// Prepare for use
    /// </summary>
    protected virtual void Start() {
        // Starts disabled, so Unity stops calling this component's per-frame methods until it is
        // enabled again.
        this.enabled = false;
    }

    /// <summary>
    /// Frees memory.
    /// </summary>
    protected virtual void OnDestroy() {
        // Nothing to do.
    }

    /// <summary>
    /// Disables event hooking.
    /// </summary>
    protected virtual void OnDisable() {
        // Nothing to do.
    }

    /// <summary>
    /// Destroys operator and mech.
    /// </summary>
    public virtual void PreDestroy() {
        // Destroys each mech's whole GameObject, not just the component; if a mech sits on this
        // object, this object goes with it.
        foreach (Mech mech in m_mechList) {
            Destroy(mech.gameObject);
        }
    }

    /// <summary>
    /// Sets driver.
    /// </summary>
    public virtual void SetDriver(Creature creature, int offsetIndex, Vector3 scale) {
        m_power = 0f;
        m_driver = creature;

        if (null != creature) {
            m_animationController = creature.m_animationController;
            foreach (Mech mech in m_mechList) {
                mech.Initialize();
            }

            // Snaps to the hand mount at zero local position; if the creature has no such mount
            // the operator keeps its current parent.
            Transform rightHand = creature.GetMountTransform(Creature.Mount.HAND_RIGHT);
            if (null != rightHand) {
                m_transform.parent = rightHand;
                m_transform.localPosition = Vector3.zero;
            }
        } else {
            m_animationController = null;
            m_transform.parent = null;

            // Detaching switches every mech off; attaching does not switch any on.
            SwitchOff();
        }

        // Runs after parenting in both branches, and the scale is then applied as local scale
        // relative to the new parent, the hand or the scene root.
        SetAttachOffsetInfo(offsetIndex);

        m_transform.localScale = scale;

        if (null != creature) {
            // Children move to the driver's layer, overriding the Trigger layer set in Awake;
            // GetComponentsInChildren without true skips inactive children.
            Transform[] transforms = GetComponentsInChildren<Transform>();
            foreach (Transform trasnform in transforms) {
                trasnform.gameObject.layer = creature.gameObject.layer;
            }
        }
    }

    /// <summary>
    /// Sets driver.
    /// </summary>
    public void SetDriver(Creature creature) {
        // Defaults to offset index 0 and unit scale through the overload below.
        SetDriver(creature, 0);
    }

    /// <summary>
    /// Sets driver.
    /// </summary>
    public void SetDriver(Creature creature, int offsetIndex) {
        SetDriver(creature, offsetIndex, Vector3.one);
    }

    /// <summary>
    /// Sets attach offset position and rotation.
    /// </summary>
    public virtual void SetAttachOffsetInfo(int offsetIndex) {
        m_attachOffsetIndex = offsetIndex;
    }

    /// <summary>
    /// Switches-on.
    /// </summary>
    public virtual void SwitchOn() {
        // Mech.SwitchOn returns false for mechs already on; that result is ignored here.
        foreach (Mech mech in m_mechList) {
            mech.SwitchOn();
        }
    }

    /// <summary>
    /// Switches-off.
    /// </summary>
    public virtual void SwitchOff() {
        foreach (Mech mech in m_mechList) {
            mech.SwitchOff();
        }
    }

	#region reloading operation
	/// <summary>
	/// Processes operation.
	/// </summary>
	/// <returns>Remained time for waiting next request</returns>
	public virtual float OnOperated() {
        // Default of zero means no wait before the next operation; Mech.Operating returns this
        // unless the mech has m_ignoreSignal set.
        return 0f;
    }

    public virtual float OnStartReload(float defaultReloadingTime) {
        return 0f;
    }

    public virtual bool Reload() {
        return true;
    }

    public virtual void OnEndReload() {

    }
	#endregion

	#region  bullet operation
    /// <summary>
    /// Gets the number of bullet to be used. (DEVELOPMENT ONLY)
    /// </summary>
    /// <returns>amount of consumed bullet</returns>
    public virtual int ConsumeBullet() {
        // Logs a warning and always returns the fixed count 1000, whatever the state.
        Debug.LogWarning("DO NOT CALL THIS METHOD. BECAUSE THIS METHOD IS FOR DEVELOPMENT");
        return 1000;
    }

    public virtual int GetBulletsCount() {
        Debug.LogWarning("DO NOT CALL THIS METHOD. BECAUSE THIS METHOD IS FOR DEVELOPMENT");
        return 1000;
    }
	#endregion
}
