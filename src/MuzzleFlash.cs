/*
 * Adds size jitter to a muzzle-flash mesh: each enabled frame it runs the base light flicker, then
 * scales the mesh to a random 75–125% of the scale captured in Awake.
 */
using UnityEngine;

/// <summary>
/// Muzzle flash.
/// </summary>
public class MuzzleFlash : MuzzleFlashEffect
{
	/// <summary>
	/// is use billboard.
	/// </summary>
	public bool		m_useBillboard;
	
	/// <summary>
	/// The euler angle.
	/// </summary>
	private Vector3 m_eulerAngle = Vector3.zero;
	
	/// <summary>
	/// The base scale.
	/// </summary>
	private Vector3 m_baseScale = Vector3.zero;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// Captured before any OnEnable, which forces the scale to one, so this keeps the authored
		// size.
		m_baseScale		= m_transform.localScale;
		m_eulerAngle	= m_transform.localEulerAngles;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		
		if( !m_useBillboard )
		{
			m_eulerAngle.z = Random.Range( 0.0f, 90.0f );
		}
		
		// Example: a base scale of (2,2,2) gives sizes between 1.5 and 2.5 each frame.
		m_transform.localScale = m_baseScale * Random.Range( 0.75f, 1.25f );
	}
}
