/*
 * Shows a muzzle flash only while the component is enabled. Awake caches the transform and a child
 * light, hides the light and disables the component. OnEnable shows the renderer and light at unit
 * scale, OnDisable hides them and shrinks the transform to zero, and Update flickers the light
 * each frame. Callers flash it by toggling enabled, and subclasses must call each base method.
 */
using UnityEngine;

/// <summary>
/// Muzzle flash effect.
/// </summary>
public class MuzzleFlashEffect : MeshEffect
{
	/// <summary>
	/// The m_transform.
	/// </summary>
	protected Transform m_transform;
	
	/// <summary>
	/// The m_renderer.
	/// </summary>
	protected Renderer m_renderer;
	
	/// <summary>
	/// The m_light.
	/// </summary>
	protected Light m_light;
	
	/// <summary>
	/// The m_def light intensity.
	/// </summary>
	public float	m_defLightIntensity = 2.0f;
	
	/// <summary>
	/// The min light intensity.
	/// </summary>
	public float	m_minLightIntensity = 1.0f;
	
	/// <summary>
	/// The max light intensity.
	/// </summary>
	public float	m_maxLightIntensity = 2.0f;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected virtual void Awake()
	{
		m_transform	= transform;
		m_light = GetComponentInChildren<Light>();
		if( null != m_light )
		{
			m_light.enabled = false;
		}
		
		enabled = false;
	}
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	protected virtual void OnEnable()
	{
		// Fetched on enable, so m_renderer stays null until the first flash.
		m_renderer = renderer;
		m_transform.localScale = Vector3.one;
		
		if( null != m_renderer )
		{
			m_renderer.enabled = true;
		}
		
		if( null != m_light )
		{
			m_light.enabled = true;
		}
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	protected virtual void OnDisable()
	{
		// Zero scale also hides child meshes whose renderers are not switched here.
		m_transform.localScale = Vector3.zero;
		
		if( null != m_renderer )
		{
			m_renderer.enabled = false;
		}
		
		if( null != m_light )
		{
			m_light.enabled = false;
		}
	}	
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	protected virtual void Update()
	{
		if( null != m_light )
		{
			// Example: the defaults 2 plus a value in [1, 2] give an intensity of 3–4.
			m_light.intensity = m_defLightIntensity + Random.Range( m_minLightIntensity, m_maxLightIntensity );
		}
	}
}
