/*
 * Mission mech that switches on after a Player-tagged collider stays inside its trigger long
 * enough. An entry while the switch is enabled and off opens a progress bar. Update then raises
 * m_progress by m_progressSpeed per second and calls SwitchOn at 1. Leaving first cancels the bar
 * and plays the cancel sound. Switching on activates the touched sub-objects and releases the bar.
 */
using UnityEngine;

public class ProgressiveMissionMech : MissionMech {
    public string m_progressTextId = string.Empty;
    public float m_progressSpeed = 1f;
    public Color m_progressBarColor = Color.white;

    public AudioClip m_progressStartSndClip;
    public AudioClip m_progressCancelSndClip;

    public GameObject[] m_subObjectsWhenTouched;

    /// <summary>
    /// Fill fraction from 0 to 1, reset to zero on each new entry, so an interrupted fill starts
    /// over.
    /// </summary>
    private float m_progress;

    /// <summary>
    /// True from trigger entry until exit; stays true after switching on, while m_switchOn stops
    /// further progress.
    /// </summary>
    private bool m_activated;

    private EntityProgressBar m_progressBar;

    //=======================================================================
    protected override void Awake() {
        base.Awake();

        // Any bar found here is replaced by the one UIGenerator shows on entry.
        if (null == m_progressBar) {
            m_progressBar = GetComponentInChildren<EntityProgressBar>();
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
    }

    private void OnTriggerEnter(Collider other) {
        if (false == m_enableSwitch || false == other.tag.Equals("Player")) {
            return;
        }

        // Ignores entries while a fill is in progress or after switch-on, so a second collider
        // cannot restart the bar.
        if (false == m_switchOn && false == m_activated) {
            m_activated = true;
            m_progress = 0.0f;
            m_progressBar = UIGenerator.Instance.ShowEntityProgressBar();
            if (null != m_progressBar) {
                m_progressBar.ActivateProgress(m_progressTextId);
                m_progressBar.SetProgress(0.0f, m_progressBarColor);
            }

            if (null != m_progressStartSndClip) {
                m_audioEffect.Play(m_progressStartSndClip);
            }
        }
    }

    private void OnTriggerExit(Collider other) {
        // Exits after switch-on change nothing; the bar was already released by SwitchOn.
        if (true == other.tag.Equals("Player") && false == m_switchOn && true == m_activated) {
            m_activated = false;
            if (null != m_progressBar) {
                m_progressBar.InactivateProgress();
                m_progressBar = null;
            }

            if (null != m_progressCancelSndClip) {
                m_audioEffect.Play(m_progressCancelSndClip);
            }
        }
    }

    public override float Operating() {
        return base.Operating();
    }

    public override bool SwitchOn() {
        if (false == base.SwitchOn()) {
            return false;
        }

        foreach (GameObject go in m_subObjectsWhenTouched) {
            go.SetActive(true);
        }

        if (null != m_progressBar) {
            m_progressBar.InactivateProgress();
            m_progressBar = null;
        }

        return true;
    }

    private void Update() {
        // Progress only advances between a valid entry and either exit or switch-on.
        if (false == m_activated || true == m_switchOn) {
            return;
        }

        // Clamped at 1; for example a speed of 0.5 fills in two seconds, and 0.9 plus a frame step
        // of 0.2 stops at 1 rather than 1.1.
        m_progress += Time.deltaTime * m_progressSpeed;
        if (1f <= m_progress) {
            m_progress = 1f;
        }

        if (null != m_progressBar) {
            m_progressBar.SetProgress(m_progress, m_progressBarColor);
        }

        if (1f <= m_progress) {
            // Called once, since SwitchOn sets m_switchOn and the next Update returns at the guard
            // above.
            SwitchOn();
        }
    }
}
