/*
 * Casts a ray from the object's position along its forward axis every frame and keeps the latest
 * result, which other code reads through GetHitInfo.
 */
using UnityEngine;

/// <summary>
/// A per frame raycast.
/// </summary>
public class ASPerFrameRaycast : MonoBehaviour {
	
	/// <summary>
	/// The m_transform.
	/// </summary>
	private Transform m_transform;
	
	/// <summary>
	/// The m_hit info.
	/// </summary>
	private RaycastHit m_hitInfo = new RaycastHit();
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		m_transform = transform;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// With no length or mask given, the ray uses Unity's default infinite distance and default
		// layers.
		Physics.Raycast( m_transform.position, m_transform.forward, out m_hitInfo );
	}
	
	/// <summary>
	/// Gets the hit info.
	/// </summary>
	/// <returns>
	/// The hit info.
	/// </returns>
	public RaycastHit GetHitInfo()
	{
		// RaycastHit is a struct, so callers get a copy of this frame's result.
		return m_hitInfo;
	}
}
