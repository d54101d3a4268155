/*
 * Entity that, on enabling, shows its area mesh scaled to the radius, hides the default mesh and
 * plays its sound. Five seconds later it spawns the explosion prefab from the pool, sets it up as
 * an Explosive with no firer and destroys itself.
 */
using UnityEngine;

public class TimeBomb : Entity {
    public int m_power = 100;
    public float m_radius = 1f;

    public MeshRenderer m_defaultMesh;
    public MeshRenderer m_areaMesh;

    public GameObject m_explosionPrefab;

    [HideInInspector]
    public int m_hostileLayerMask;

    private bool m_activate;

    //=======================================================================
    protected override void OnEnable() {
        // Setup and the countdown run only while m_instantiated is false; base.OnEnable runs in
        // either case.
        if (false == m_instantiated) {
            m_activate = true;
            // The area mesh scales linearly with the radius, so a radius of 1 gives a uniform
            // scale of 2.91 and a radius of 2 gives 5.82.
            m_areaMesh.transform.localScale = Vector3.one * (m_radius * 2.91f);
            m_defaultMesh.transform.localScale = Vector3.zero;
            if (null != m_audioEffect) {
                m_audioEffect.Play();
            }
            Invoke("Explosion", 5f);
        }

        base.OnEnable();
    }

    private void Explosion() {
        GameObject go = ObjectPoolManager.Spawn(m_explosionPrefab, m_transform.position, Quaternion.identity);
        if (null != go) {
            Explosive bomb = go.GetComponent<Explosive>();
            if (null != bomb) {
                bomb.m_firer = null;
                bomb.m_radius = m_radius;
                // Damage is half the local player's maximum health, for example 100 for a player
                // with 200.
                bomb.m_power = LocalPlayer.Instance.MaxHealthPoint * 0.5f;
                bomb.m_targetLayerMask = m_hostileLayerMask;
            }
        }

        m_activate = false;

        ImmDestroy();
    }
}
