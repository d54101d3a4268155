/*
 * Extends the muzzle flash with a LaserBeam on the same object that switches on and off with the
 * flash, and adds Activate, which enables the effect and schedules its own disabling.
 */
using UnityEngine;

public class MuzzleFlashEffectWithLineRenderer : MuzzleFlashEffect
{
	/// <summary>
	/// The m_laser beam.
	/// </summary>
	private LaserBeam m_laserBeam;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_laserBeam = GetComponent<LaserBeam>();
		if( null != m_laserBeam )
		{
			m_laserBeam.enabled = false;
		}
	}
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		
		if( null != m_laserBeam )
		{
			m_laserBeam.enabled = true;
		}
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();
		
		if( null != m_laserBeam )
		{
			m_laserBeam.enabled = false;
		}
	}
	
	public void		Activate( float time )
	{
		enabled = true;
		// Invoke looks the method up by name, so renaming Inactivate stops the flash from ending.
		Invoke( "Inactivate", time );
	}
	
	private void	Inactivate()
	{
		enabled = false;
	}
}
