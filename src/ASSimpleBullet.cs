/*
 * Moves a pooled projectile straight along its forward axis at m_speed units per second and
 * returns it to ObjectPoolManager once its lifetime has elapsed or its remaining range is used up.
 */
using UnityEngine;

/// <summary>
/// A simple bullet.
/// </summary>
[AddComponentMenu( "[ElviRix]/Alien Shooter/Bullets/ASSimpleBullet" )]
public class ASSimpleBullet : MonoBehaviour
{
	/// <summary>
	/// The m_speed.
	/// </summary>
	public float m_speed = 10.0f;
	
	/// <summary>
	/// The m_life time.
	/// </summary>
	public float	m_lifeTime = 0.5f;
	
	/// <summary>
	/// The m_spawn time.
	/// </summary>
	private float	m_spawnTime;
	
	public float	m_distance = 10000.0f;
	
	/// <summary>
	/// The m_transform.
	/// </summary>
	private Transform m_transform;
	
	public float		Distance
	{
		set { m_distance = value; }
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void	OnEnable()
	{
		m_transform = transform;
		// Timed here rather than in Start because a pooled bullet is re-enabled on each spawn, not
		// recreated.
		m_spawnTime = Time.time;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void	Update()
	{
		float value = m_speed * Time.deltaTime;
		m_transform.position += ( m_transform.forward * value );
		m_distance -= value;
		// Example: speed 10 and lifetime 0.5 give about 5 units of travel, but a range of 3 ends
		// the bullet after about 0.3 s.
		if( Time.time > ( m_spawnTime + m_lifeTime ) || m_distance < 0.0f )
		{
			ObjectPoolManager.Destroy( gameObject );
		}
	}
}
