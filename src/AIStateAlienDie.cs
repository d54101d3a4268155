/*
 * Runs a creature's death sequence. On entry it measures the body's largest bounds extent and sets
 * a keep time of one second plus the current animation clip's length. It also spawns a blood mark
 * lasting that same time. Each update counts the keep time down; when it expires, the rigid body
 * is put to sleep and fading begins. Fading either lowers a dissolve material's power until it
 * drops below 0.2, or, with no such material, sinks the body for one second. Either way, it then
 * destroys the creature immediately.
 */
using UnityEngine;

public class AIStateAlienDie : AIStateDestroy
{
	private const float FADE_TIME = 1.0f;
	private const float DISSOLVE_SPEED = 0.25f;

	private float m_keepTime;
	private float m_fadeTime;
	private bool m_fading;
	private float m_entitySize = 1.0f;
	private Transform m_entityTransform;
	private Alien m_alien;
	private Renderer m_renderer;
	private Material m_dissolveMaterial;
	private float m_dissolveSliceAmount;
	protected Collider m_collider;

	public AIStateAlienDie()
	{
	}

	public override void Initialize(AIController controller)
	{
		base.Initialize(controller);

		m_collider = m_creature.GetComponent<Collider>();
	}

	public override void OnEnterState()
	{
		base.OnEnterState();

		m_fading = false;
		m_fadeTime = FADE_TIME;

		m_entityTransform = m_creature.m_transform;

		m_renderer = m_creature.m_renderer;
		if( m_renderer && m_creature is Alien ) {
			m_alien = (Alien) m_creature;
		} else {
			m_dissolveMaterial = null;
		}

		// 엔티티의 크기 정보를 알아온다. 시체를 얼마나 떨어뜨릴지 이 값에 사용된다.
		Vector3 entitySize = new Vector3( 1.0f, 0.0f, 0.0f );
		if( null != m_renderer ) {
			entitySize = m_renderer.bounds.size;
		}
		// Takes the largest of the three bounds dimensions: bounds of (2, 3, 1) give 3, and with
		// no renderer the default (1, 0, 0) gives 1.
		m_entitySize = entitySize.x;
		m_entitySize = Mathf.Max( m_entitySize, entitySize.y );
		m_entitySize = Mathf.Max( m_entitySize, entitySize.z );

		// Keep time covers the death clip plus one second: a 2.5 s clip gives 3.5 s, and the blood
		// mark is given the same lifetime.
		m_keepTime = FADE_TIME;
        if (null != m_curAnimationClip)
        {
            m_keepTime += m_curAnimationClip.length;
        }
		BloodMarkManager.Generate( m_entityTransform.position, m_keepTime );
	}

	protected override bool _Update()
	{
		if( base._Update() ) {
			return true;
		}

		// Keep...
		if( 0 < m_keepTime ) {
			m_keepTime -= Time.deltaTime;
			if( 0 >= m_keepTime ) {
				m_fading = true;
				// Clamping to zero closes the keep branch, so the fading branch runs from the next
				// frame on.
				m_keepTime = 0.0f;
				if( null != m_dissolveMaterial ) {
					m_renderer.material = m_dissolveMaterial;
					m_dissolveSliceAmount = 0.0f;
				}
				if( null != m_rigidBody ) {
					m_rigidBody.Sleep();
				}
			}
		}
	// Fading...
	else if( m_fading ) {
			if( null != m_dissolveMaterial ) {
				m_dissolveSliceAmount -= Time.deltaTime * DISSOLVE_SPEED;
				// The slice amount goes negative at 0.25 per second and sin(0.9) is about 0.78.
				// Power therefore falls from 0.65 and crosses 0.2 once the slice passes about
				// -0.57, roughly 2.3 seconds into the fade.
				m_renderer.material.SetFloat( "_DissolvePower", 0.65f + Mathf.Sin( 0.9f ) * m_dissolveSliceAmount );
				if( m_renderer.material.GetFloat( "_DissolvePower" ) < 0.2f ) {
					m_creature.ImmDestroy();
				}
			} else {
				m_fadeTime -= Time.deltaTime;

				if( 0 >= m_fadeTime ) {
					m_creature.ImmDestroy();
					m_fadeTime = 0.0f;
				} else {
					// The body sinks by its size per second, so over the one-second fade it drops
					// about its full largest extent.
					m_entityTransform.position += new Vector3( 0.0f, Time.deltaTime * -m_entitySize, 0.0f );
				}
			}
		}
	return	true;
	}
}
