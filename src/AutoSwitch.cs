/*
 * Switches the target mech on, passing the creature as agent, when a collider tagged Player that
 * also carries a Player component enters.
 */
using UnityEngine;

public class AutoSwitch : Switch {
    //=======================================================================
    private void OnTriggerEnter(Collider other) {
        if ("Player" != other.tag) {
            return;
        }

        Player creature = other.gameObject.GetComponent<Player>();
        if (null == creature) {
            return;
        }

        SwitchOn(creature);
    }
}
