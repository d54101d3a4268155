/*
 * Base for components that forward on and off requests, with or without an acting creature, to a
 * target Mech; calls do nothing when no mech is set or found.
 */
using UnityEngine;

public class Switch : MonoBehaviour {
    public Mech m_targetMech;

    //=======================================================================
    protected virtual void Awake() {
        // Looks for a Mech on the same object only when none was assigned in the inspector.
        if (null == m_targetMech) {
            m_targetMech = GetComponent<Mech>();
        }
    }

    protected void SwitchOn() {
        if (null != m_targetMech) {
            m_targetMech.SwitchOn();
        }
    }

    protected void SwitchOff() {
        if (null != m_targetMech) {
            m_targetMech.SwitchOff();
        }
    }

    protected void SwitchOn(Creature agent) {
        if (null != m_targetMech) {
            m_targetMech.SwitchOn(agent);
        }
    }

    protected void SwitchOff(Creature agent) {
        if (null != m_targetMech) {
            m_targetMech.SwitchOff(agent);
        }
    }
}
