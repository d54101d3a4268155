/*
 * Rotates its object about m_rotationAxis. By default LateUpdate accumulates axis times speed
 * degrees per second and sets the local rotation to that total, which overwrites any starting
 * rotation. With m_initRandom set, Start adds one random turn of 0 to 359 degrees and disables the
 * component.
 */
using UnityEngine;

public class SimpleRotation : MonoBehaviour
{
	public Vector3 m_rotationAxis = Vector3.up;
	public float m_rotationSpeed = 1.0f;
	public bool m_initRandom = false;
	
	private Transform m_transform;    // Cache transform
	private Vector3 m_rotation = Vector3.zero;
	void Awake()
	{
		m_transform = transform;
	}

	void Start ()
	{
		if (m_initRandom)
		{
			m_rotation = m_rotationAxis * Random.Range(0, 360);
			m_transform.localRotation = Quaternion.Euler(m_transform.localEulerAngles + m_rotation);
			enabled = false;
		}
	}

	void LateUpdate ()
	{
		if (!m_initRandom)
		{
			m_rotation += m_rotationAxis * m_rotationSpeed * Time.deltaTime;
			m_transform.localRotation = Quaternion.Euler(m_rotation);
		}
	}

	public void Reset()
	{
		m_rotation = Vector3.zero;
		transform.localRotation = Quaternion.Euler(m_rotation);
	}
}
