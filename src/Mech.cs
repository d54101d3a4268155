using UnityEngine;

/// <summary>
/// Base for switchable devices: tracks on/off state, plays on/off/operate sounds and forwards
/// operation to an optional MechOperator.
/// </summary>
public class Mech : MonoBehaviour {
    [System.Serializable]
    public class AttachOffset {
        public Vector3 m_position;
        public Vector3 m_rotation;
    }

    [HideInInspector]
    public MechOperator m_operator;

    [HideInInspector]
    public bool         m_ignoreSignal;

    [HideInInspector]
    public bool         m_switchOnAtStart;

    [HideInInspector] 
    public AudioClip    m_onSoundClip;
    [HideInInspector]
    public AudioClip    m_offSoundClip;
    [HideInInspector]
    public AudioClip    m_operSoundClip;

    [HideInInspector]
    public bool         m_operSoundLoop;

    public float        m_delay;

    public int m_attachOffsetIndex;
    public AttachOffset[] m_attachOffset;

    protected Creature      m_agent;
    protected bool          m_switchOn;

    protected AudioEffect   m_audioEffect;

    [HideInInspector]
    public Transform        m_transform;

    //=======================================================================
    /// <summary>
    /// Caches component.
    /// </summary>
    protected virtual void Awake() {
        m_transform = transform;
        m_audioEffect = GetComponent<AudioEffect>();

        // m_switchOn begins false either way; a mech switched on at start gets its on state
        // through SwitchOn in Start so sounds and overrides run.
        if (false == m_switchOnAtStart) {
            m_switchOn = false;
        }

        // Moved to the Trigger layer so colliders on the mech act as triggers for the player.
        gameObject.layer = LayerMask.NameToLayer("Trigger");
    }

    /// <summary>
    /// Initializes attributes.
    /// </summary>
    public virtual void Initialize() {
    }

    /// <summary>
    /// Do any processing that requires all Awake have been done.
    /// </summary>
    protected virtual void Start() {
        if (true == m_switchOnAtStart) {
            SwitchOn();
        }
    }

    /// <summary>
    /// Subscribes events.
    /// </summary>
    protected virtual void OnEnable() {
    }

    /// <summary>
    /// Unsubscribes events.
    /// </summary>
    protected virtual void OnDestroy() {
        // Nothing to do.
    }

    /// <summary>
    /// Processes operating.
    /// </summary>
    /// <returns>Remained time for next operation.</returns>
    public virtual float Operating() {
        if (null != m_operSoundClip) {
            if (true == m_operSoundLoop) {
                // A looping operate sound is restarted only when nothing or a different clip is
                // playing, so repeated calls don't reset the loop.
                if (false == m_audioEffect.IsPlaying() || false == m_audioEffect.IsPlaying(m_operSoundClip)) {
                    m_audioEffect.Play(m_operSoundClip, m_operSoundLoop);
                }
            } else {
                m_audioEffect.Play(m_operSoundClip);
            }
        }

        if (false == m_ignoreSignal && null != m_operator) {
            return m_operator.OnOperated();
        }

        return 0f;
    }

    /// <summary>
    /// Switch on this mech.
    /// </summary>
    /// <returns>Success or not.</returns>
    public virtual bool SwitchOn() {
        // Repeated SwitchOn is a no-op returning false, which subclasses use to skip their own on
        // work.
        if (true == m_switchOn) {
            return false;
        }

        m_switchOn = true;
        if (null != m_audioEffect && null != m_onSoundClip) {
            m_audioEffect.Play(m_onSoundClip);
        }

        return true;
    }

    /// <summary>
    /// Switch on this mech later.
    /// </summary>
    /// <param name="delay">Delay time.</param>
    /// <returns>Success or not.</returns>
    public bool SwitchOn(float delay) {
        // The delay is stored for the subclass SwitchOn to read; Mech itself does not apply it.
        m_delay = delay;
        return SwitchOn();
    }

    /// <summary>
    /// Switch off this mech.
    /// </summary>
    /// <returns>Success or not.</returns>
    public virtual bool SwitchOff() {
        if (false == m_switchOn) {
            return false;
        }

        m_switchOn = false;
        if (null != m_audioEffect) {
            // Only looping audio is stopped, so a one-shot on sound can finish under the off
            // sound.
            if (true == m_audioEffect.m_loop) {
                m_audioEffect.Stop();
            }

            if (null != m_offSoundClip) {
                m_audioEffect.Play(m_offSoundClip);
            }
        }

        return true;
    }

    /// <summary>
    /// Switch on this mech with agent.
    /// </summary>
    public bool SwitchOn(Creature agent) {
        m_agent = agent;
        return SwitchOn();
    }

    /// <summary>
    /// Switch off this mech with agent.
    /// </summary>
    public bool SwitchOff(Creature agent) {
        m_agent = agent;
        return SwitchOff();
    }
}
