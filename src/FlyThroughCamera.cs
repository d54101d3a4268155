/*
 * While the right mouse button is held, mouse motion turns this camera, with pitch clamped to ±90
 * degrees. The vertical and horizontal input axes move it along its facing and right directions
 * each frame.
 */
using UnityEngine;

public class FlyThroughCamera : MonoBehaviour
{
	public float	m_lookSpeed			= 1.0f;
	public float	m_moveSpeed			= 1.0f;

	private float	m_rotationX			= 0.0f;
	private float	m_rotationY			= 0.0f;

	private Transform m_transform;

	void Start()
	{
		m_transform = transform;
	}

	void Update()
	{
		if (Input.GetMouseButton( 1 ))
		{
			m_rotationX += Input.GetAxis( "Mouse X" ) * m_lookSpeed;
			m_rotationY += Input.GetAxis( "Mouse Y" ) * m_lookSpeed;
			m_rotationY = Mathf.Clamp( m_rotationY, -90, 90 );
	
			// Yaw is rebuilt first, then pitch is applied about the local left axis, so the camera
			// never rolls.
			m_transform.localRotation = Quaternion.AngleAxis( m_rotationX, Vector3.up );
			m_transform.localRotation *= Quaternion.AngleAxis( m_rotationY, Vector3.left );
		}
			
		// Movement is per frame, not scaled by deltaTime, so speed follows frame rate.
		m_transform.position += m_transform.forward * m_moveSpeed * Input.GetAxis( "Vertical" );
		m_transform.position += m_transform.right * m_moveSpeed * Input.GetAxis( "Horizontal" );
	}

}
