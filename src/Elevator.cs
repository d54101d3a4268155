/*
 * Carries a Player-layer creature from this elevator to m_targetElevator. Entering the trigger
 * while switched on locks the passenger, points the camera here and stops companion AI. The close
 * clip then the down clip play, with an optional fade-out, and the passenger is handed over
 * through Transfer. The target repositions passenger and companions, plays its up clip with an
 * optional fade-in, and restores visibility, control and camera in OnUpCompleted. Steps chain
 * through Invoke by method name, each delayed by the previous clip's length, or run directly when
 * that clip is missing. m_passenger is the state they share.
 */
using UnityEngine;

public class Elevator : MissionMech {
    /// <summary>
    /// Destination that receives the passenger in OnDownCompleted; when null, the ride ends without
    /// moving the passenger anywhere.
    /// </summary>
    public Elevator m_targetElevator;

    public bool m_useFading;

    public AnimationClip m_openAniClip;
    public AnimationClip m_closeAniClip;

    public AnimationClip m_downAniClip;
    public AnimationClip m_upAniClip;

    public TriggerActivator m_boardingTriggerActivator;

    public Transform m_cameraPosition;

    /// <summary>
    /// Set on boarding or by Transfer and cleared once that elevator's part of the trip is done;
    /// while it is set, further boarding is refused.
    /// </summary>
    private Creature m_passenger;
    private bool m_boardingCompleted;

    //=======================================================================
    protected override void Awake() {
        base.Awake();
    }

    protected override void OnEnable() {
        base.OnEnable();
    }

    private void OnTriggerEnter(Collider other) {
        // Boarding needs the elevator switched on and empty. Because OnDownCompleted switches it
        // off, a second rider cannot board until something switches it on again.
        if (m_switchOn == true && null == m_passenger && other.gameObject.layer == LayerMask.NameToLayer("Player")) {
            Creature creature = other.gameObject.GetComponent<Creature>();
            if (null != creature) {
                OnBoarding(creature);
            }
        }
    }

    private void OnBoarding(Creature passenger) {
        m_passenger = passenger;
        if (null != m_passenger) {
            m_passenger.IsControllable = false;

            // Only moves the camera if it was following the passenger, so another camera target is
            // left alone.
            if (m_passenger.gameObject == ASCamera.Instance.GetTarget()) {
                ASCamera.Instance.SetTarget(this.gameObject);
            }

            // Living supporters and all collectors lose AI and navigation for the ride; Transfer
            // turns their AI back on at the destination.
            Supporter[] supporters = FindObjectsOfType(typeof(Supporter)) as Supporter[];
            if (null != supporters && 0 < supporters.Length) {
                foreach (Supporter supporter in supporters) {
                    if (supporter.IsLive()) {
                        supporter.EnableAIController(false);
                        supporter.DisableNavigation();
                    }
                }
            }

            Collector[] collectors = FindObjectsOfType(typeof(Collector)) as Collector[];
            if (null != collectors && 0 < collectors.Length) {
                foreach (Collector collector in collectors) {
                    collector.EnableAIController(false);
                    collector.DisableNavigation();
                }
            }
        }

        if (null != m_closeAniClip) {
            m_audioEffect.Play(m_offSoundClip);
            m_animation.Play(m_closeAniClip.name);
            // The down phase waits for the close clip to finish, for example 1.2 seconds for a
            // 1.2-second clip.
            Invoke("OnDownMoving", m_closeAniClip.length);
        } else {
            OnDownMoving();
        }

        if (null != m_boardingTriggerActivator) {
            m_boardingTriggerActivator.Activate();
        }

        // Drops this elevator's minimap marker once it has been boarded, unless it has no minimap
        // category.
        if (Minimap.Category._UNKNOWN != m_minimapCategory) {
            Minimap.Remove(this.gameObject);
        }
    }

    private void OnDownMoving() {
        m_audioEffect.Play(m_operSoundClip);
        
        if (null != m_passenger) {
            m_passenger.Show(false);
        }

        float waitTime = 0f;
        if (null != m_downAniClip) {
            m_animation.Play(m_downAniClip.name);
            waitTime = m_downAniClip.length;
        }

        // A missing down clip gives zero wait, so there is no fade and the hand-off happens in the
        // same frame.
        if (0f < waitTime) {
            if (true == m_useFading) {
                FadeController.Instance.FadeOut(waitTime);
            }
            Invoke("OnDownCompleted", waitTime);
        } else {
            OnDownCompleted();
        }
    }

    private void OnDownCompleted() {
        if (null != m_passenger) {
            if (null != m_targetElevator) {
                // Transfer runs on the target before m_passenger is cleared here, so the target
                // starts its own ride with the same creature.
                m_targetElevator.Transfer(m_passenger);
            }

            m_passenger = null;
        }

        // The guard avoids the off sound when the mech was already off, since SwitchOff would
        // refuse anyway.
        if (true == m_switchOn) {
            SwitchOff();
        }
    }

    /// <summary>
    /// Runs on the destination elevator and undoes what OnBoarding did on the source: passenger
    /// shown and controllable, companions shown, camera back on the passenger.
    /// </summary>
    private void OnUpCompleted() {
        if (null != m_passenger) {
            m_passenger.Show(true);
            m_passenger.IsControllable = true;

            if (m_passenger.gameObject != ASCamera.Instance.GetTarget()) {
                ASCamera.Instance.SetTarget(m_passenger.gameObject);
            }

            Supporter[] supporters = FindObjectsOfType(typeof(Supporter)) as Supporter[];
            if (null != supporters && 0 < supporters.Length) {
                foreach (Supporter supporter in supporters) {
                    if (true == supporter.IsLive()) {
                        supporter.Show(true);
                    }
                }
            }

            Collector[] collectors = FindObjectsOfType(typeof(Collector)) as Collector[];
            if (null != collectors && 0 < collectors.Length) {
                foreach (Collector collector in collectors) {
                    collector.Show(true);
                }
            }

            ASCamera.Instance.SetTarget(m_passenger.gameObject);

            m_passenger = null;
        }

        m_audioEffect.Play(m_onSoundClip);
        if (null != m_openAniClip) {
            m_animation.Play(m_openAniClip.name);
        }
    }

    /// <summary>
    /// Overrides MissionMech.Operating and returns zero wait, so switching an elevator on runs none
    /// of the base operate effects.
    /// </summary>
    public override float Operating() {
        // Empty processing.
        return 0f;
    }

    /// <summary>
    /// Called by the source elevator; places the passenger and every living companion at this
    /// elevator's position, hidden, with AI re-enabled.
    /// </summary>
    public void Transfer(Creature passenger) {
        m_passenger = passenger;
        m_passenger.m_transform.position = m_transform.position;

        Supporter[] supporters = FindObjectsOfType(typeof(Supporter)) as Supporter[];
        if (null != supporters && 0 < supporters.Length) {
            foreach (Supporter supporter in supporters) {
                if (supporter.IsLive()) {
                    supporter.Show(false);
                    supporter.m_transform.position = m_transform.position;
                    supporter.EnableAIController(true);
                }
            }
        }

        Collector[] collectors = FindObjectsOfType(typeof(Collector)) as Collector[];
        if (null != collectors && 0 < collectors.Length) {
            foreach (Collector collector in collectors) {
                collector.Show(false);
                collector.m_transform.position = m_transform.position;
                collector.EnableAIController(true);
            }
        }

        // Camera normally targets the source elevator at this point, so it jumps to this one for
        // the ride up.
        if (passenger.gameObject != ASCamera.Instance.GetTarget()) {
            ASCamera.Instance.SetTarget(this.gameObject);
        }

        float waitTime = 0f;
        if (null != m_upAniClip) {
            m_audioEffect.Play(m_operSoundClip);
            m_animation.Play(m_upAniClip.name);
            waitTime = m_upAniClip.length;
        }

        if (0f < waitTime) {
            if (true == m_useFading) {
                FadeController.Instance.FadeIn(waitTime);
            }
            // Same delay as waitTime; a fade-in of equal length ends as the up clip does.
            Invoke("OnUpCompleted", m_upAniClip.length);
        } else {
            OnUpCompleted();
        }
    }
}
