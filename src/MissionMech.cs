/*
 * Interactive mission object built on Mech. Switching on plays the on clip and schedules Operating
 * after the delay plus the on-clip and on-sound lengths. Operating applies the switched-on look
 * and fires any TriggerActivator, DropDelegator and AchievementDelegator on the same object, plus
 * the on effect. SwitchOff reverses the look and plays the off clip and effect. EnableSwitch,
 * applied in Start, sets the idle look from m_switchOnAtStart. An AudioListener on the object is
 * enabled only while switched on.
 */
using UnityEngine;

public class MissionMech : Mech {
    /// <summary>
    /// Applied through EnableSwitch in Start. Subclasses such as ProgressiveMissionMech check it
    /// before reacting to the player.
    /// </summary>
    public bool m_enableSwitch = true;

    public GameObject m_indicator;

    public Animation m_animation;
    /// <summary>
    /// _UNKNOWN means no minimap marker; every Minimap call below is guarded by it.
    /// </summary>
    public Minimap.Category m_minimapCategory = Minimap.Category._UNKNOWN;

    /// <summary>
    /// When set, Operating runs at once on switch-on, however long the on clip, on sound and delay
    /// are.
    /// </summary>
    public bool m_immediatelyOperate;

    public AnimationClip m_onAniClip;
    public AnimationClip m_offAniClip;
    public AnimationClip m_oprAniClip;

    public GameObject m_onEffect;
    public GameObject m_offEffect;
    public Transform m_effectTransform;

    public GameObject[] m_subObjectsWhenSwitchOn;
    public GameObject[] m_subObjectsWhenSwitchOff;

    public Renderer m_defaultRenderer;
    public Material m_materialForSwitchOn;
    public Material m_materialForSwitchOff;

    /// <summary>
    /// Selects when the marker is visible: from enabling until switch-on when true, otherwise only
    /// while switched on.
    /// </summary>
    public bool m_minimapShowAtEnabled;

    private TriggerActivator m_triggerActivator;
    private DropDelegator m_dropDelegator;
    private AchievementDelegator m_achievementDelegator;

    private AudioListener m_audioListener;

    //=======================================================================
    protected override void Awake() {
        base.Awake();

        // Effects spawn at this object's own transform unless another transform was assigned.
        if (null == m_effectTransform) {
            m_effectTransform = transform;
        }

        m_triggerActivator = GetComponent<TriggerActivator>();
        m_dropDelegator = GetComponent<DropDelegator>();
        m_achievementDelegator = GetComponent<AchievementDelegator>();
        m_audioListener = GetComponent<AudioListener>();
        if (null != m_audioListener) {
            // Starts disabled so the listener only takes part while the mech is on.
            m_audioListener.enabled = false;
        }
    }

    protected override void Start() {
        base.Start();

        EnableSwitch(m_enableSwitch);
    }

    /// <summary>
    /// Processes mech operating.
    /// </summary>
    /// <returns>Remained time for next operating.</returns>
    public override float Operating() {
        // Keeps the longer of the base wait and the operate clip length; base.Operating also calls
        // the operator's OnOperated unless signals are ignored.
        float remained = base.Operating();
        if (null != m_oprAniClip) {
            m_animation.Play(m_oprAniClip.name);
            if (remained < m_oprAniClip.length) {
                remained = m_oprAniClip.length;
            }
        }

        // Same state SwitchOff reverses: "on" objects active, "off" objects inactive, switch-on
        // material applied.
        foreach (GameObject go in m_subObjectsWhenSwitchOn) {
            go.SetActive(true);
        }
        foreach (GameObject go in m_subObjectsWhenSwitchOff) {
            go.SetActive(false);
        }
        if (null != m_defaultRenderer && null != m_materialForSwitchOn) {
            m_defaultRenderer.material = m_materialForSwitchOn;
        }

        // The indicator is hidden once operated; EnableSwitch(true) is the only code here that
        // shows it again.
        if (null != m_indicator) {
            m_indicator.SetActive(false);
        }

        if (null != m_triggerActivator) {
            m_triggerActivator.Activate();
        }

        if (null != m_dropDelegator) {
            m_dropDelegator.Execute();
        }

        if (null != m_achievementDelegator) {
            m_achievementDelegator.Activate();
        }

        // The on effect is spawned from the pool, while SwitchOff uses
        // ObjectPoolManager.PlayEffect for the off effect.
        if (null != m_onEffect) {
            ObjectPoolManager.Spawn(m_onEffect, m_effectTransform.position, m_effectTransform.rotation);
        }

        return remained;
    }

    /// <summary>
    /// Switch on this mech.
    /// </summary>
    /// <returns>Success or not.</returns>
    public override bool SwitchOn() {
        if (false == base.SwitchOn()) {
            return false;
        }

        float reserveTime = m_delay;

        if (null != m_onAniClip) {
            m_animation.Play(m_onAniClip.name);
            reserveTime += m_onAniClip.length;
        }

        if (null != m_onSoundClip) {
            // Worked example: m_delay 0.5, on clip 1.0 and on sound 0.8 give a reserveTime of 2.3,
            // so Operating runs 2.3 seconds after switch-on.
            reserveTime += m_onSoundClip.length;
        }

        // A total of zero, or m_immediatelyOperate, takes the direct call and still returns the
        // same result from SwitchOn.
        if (false == m_immediatelyOperate && 0f < reserveTime) {
            Invoke("Operating", reserveTime);
        } else {
            Operating();
        }

        if (null != m_audioListener) {
            m_audioListener.enabled = true;
        }

        // With m_minimapShowAtEnabled the marker EnableSwitch added is removed on switch-on;
        // otherwise switch-on is when the marker first appears.
        if (Minimap.Category._UNKNOWN != m_minimapCategory) {
            if (true == m_minimapShowAtEnabled) {
                Minimap.Remove(this.gameObject);
            } else {
                Minimap.Add(this.gameObject, m_minimapCategory);
            }
        }

        return true;
    }

    /// <summary>
    /// Switch off this mech.
    /// </summary>
    /// <returns>Success or not.</returns>
    public override bool SwitchOff() {
        if (false == base.SwitchOff()) {
            return false;
        }

        if (null != m_audioListener) {
            m_audioListener.enabled = false;
        }

        // Unlike switch-on, switching off is not delayed: clip, effect, sub-objects and material
        // all change in the same call.
        if (null != m_offAniClip) {
            m_animation.Play(m_offAniClip.name);
        }

        if (null != m_offEffect) {
            ObjectPoolManager.PlayEffect(m_offEffect, m_effectTransform.position, m_effectTransform.rotation);
        }

        foreach (GameObject go in m_subObjectsWhenSwitchOn) {
            go.SetActive(false);
        }
        foreach (GameObject go in m_subObjectsWhenSwitchOff) {
            go.SetActive(true);
        }
        if (null != m_defaultRenderer && null != m_materialForSwitchOff) {
            m_defaultRenderer.material = m_materialForSwitchOff;
        }

        // Removes the marker in both minimap modes; the show-at-enabled marker is only added back
        // by a later EnableSwitch(true).
        if (Minimap.Category._UNKNOWN != m_minimapCategory) {
            Minimap.Remove(this.gameObject);
        }

        return true;
    }

    /// <summary>
    /// Sets only the idle presentation and never calls SwitchOn or SwitchOff, so m_switchOn is
    /// unchanged.
    /// </summary>
    public void EnableSwitch(bool enable) {
        m_enableSwitch = enable;
        if (true == m_enableSwitch) {
            // The material is swapped only when all three are set, choosing the on or off material
            // by m_switchOnAtStart.
            if (null != m_defaultRenderer && null != m_materialForSwitchOn && null != m_materialForSwitchOff) {
                m_defaultRenderer.material = (m_switchOnAtStart == true) ? m_materialForSwitchOn : m_materialForSwitchOff;
            }
            foreach (GameObject go in m_subObjectsWhenSwitchOn) {
                go.SetActive(m_switchOnAtStart);
            }
            foreach (GameObject go in m_subObjectsWhenSwitchOff) {
                go.SetActive(!m_switchOnAtStart);
            }
            if (null != m_indicator) {
                m_indicator.SetActive(true);
            }
            if (null != m_triggerActivator) {
                m_triggerActivator.enabled = true;
            }

            if (true == m_minimapShowAtEnabled && Minimap.Category._UNKNOWN != m_minimapCategory) {
                Minimap.Add(this.gameObject, m_minimapCategory);
            }
        } else {
            // The disabled look shows the switch-on material and inverts the sub-object states
            // used when enabled. It hides the indicator and disables the trigger activator, but
            // leaves any minimap marker in place.
            if (null != m_defaultRenderer && null != m_materialForSwitchOn) {
                m_defaultRenderer.material = m_materialForSwitchOn;
            }
            foreach (GameObject go in m_subObjectsWhenSwitchOn) {
                go.SetActive(!m_switchOnAtStart);
            }
            foreach (GameObject go in m_subObjectsWhenSwitchOff) {
                go.SetActive(m_switchOnAtStart);
            }
            if (null != m_indicator) {
                m_indicator.SetActive(false);
            }
            if (null != m_triggerActivator) {
                m_triggerActivator.enabled = false;
            }
        }
    }
}
