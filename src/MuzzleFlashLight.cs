/*
 * Shows a mesh only while the component is enabled, starting disabled, and scales it to a random
 * 75–125% of its authored size each frame.
 */
using UnityEngine;

public class MuzzleFlashLight : MeshEffect
{
	private Transform	m_transform;
	private Vector3		m_baseScale	= Vector3.zero;
	
	void Awake()
	{
		m_transform = transform;
		m_baseScale = m_transform.localScale;
		enabled = false;
	}

	void OnEnable()
	{
		renderer.enabled = true;
	}
	
	void OnDisable()
	{
		renderer.enabled = false;
	}
	
	void Update()
	{
		m_transform.localScale = m_baseScale * Random.Range( 0.75f, 1.25f );
	}
}
