/*
 * Mech variant that drives an exSpriteAnimation on itself or a child. The on and off clips play
 * when switching. The operate clip plays each time Operating runs, which follows switch-on either
 * at once or after m_delay. Operating reports the larger of the base wait and the operate clip
 * length.
 */
using UnityEngine;

public class Mission2dMech : Mech {
    private exSpriteAnimation m_animation;

    public exSpriteAnimClip m_onAniClip;
    public exSpriteAnimClip m_offAniClip;
    public exSpriteAnimClip m_oprAniClip;

    //=======================================================================
    /// <summary>
    /// Caches componenet.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        // Must find an animation whenever any clip is assigned, since the clip branches call Play
        // without checking for null.
        m_animation = GetComponentInChildren<exSpriteAnimation>();
    }

    /// <summary>
    /// Processes mech operating.
    /// </summary>
    /// <returns>Remained time for next operating.</returns>
    public override float Operating() {
        float remained = base.Operating();
        if (null != m_oprAniClip) {
            m_animation.Play(m_oprAniClip.name);
            // Keeps the longer wait, so a base result of 0.2 seconds with a 0.5-second clip
            // returns 0.5.
            if (remained < m_oprAniClip.length) {
                remained = m_oprAniClip.length;
            }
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

        this.enabled = false;

        if (null != m_onAniClip) {
            m_animation.Play(m_onAniClip.name);
        }

        // m_delay may come from Mech.SwitchOn(float). The delayed path calls Operating by name
        // through Invoke, and its return value is then discarded.
        if (0f < m_delay) {
            Invoke("Operating", m_delay);
        } else {
            Operating();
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

        if (null != m_offAniClip) {
            m_animation.Play(m_offAniClip.name);
        }

        return true;
    }
}
