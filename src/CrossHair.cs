using UnityEngine;

[AddComponentMenu("[ElviRix]/Alien Shooter/GUI/CrossHair")]
public class CrossHair : MonoBehaviour
{
	public float m_moveSpeed = 1.0f;		// Speed of position shift
	
	private Transform m_transform = null;	// Reference of transform component
	private float m_zPos = 0.0f;			// Z position
	private Vector3 m_dstPosition = Vector3.zero;	// Destination position
	private bool m_moving = false;			// Whether it is shifting position
	
	void Awake()
	{
		// Reference transform component
		m_transform = transform;
		// Store Z position
		m_zPos = m_transform.localPosition.z;
		// Initialize destination position
		m_dstPosition = m_transform.localPosition;
	}
	
	// Update is called once per frame
	void Update()
	{
		// Update position if it is moving
		if(true == m_moving)
		{
			m_transform.localPosition = Vector3.Lerp(m_transform.localPosition, m_dstPosition, m_moveSpeed * Time.deltaTime);
			// If position is reached the target, stop shifting
			if((m_transform.localPosition - m_dstPosition).magnitude <= 0.5f)
			{
				m_transform.localPosition = m_dstPosition;
				m_moving = false;
			}
		}
	}
	
	// Method to set crosshair position
	public void MoveTo(Vector3 position)
	{
		m_moving = true;
		
		m_dstPosition = position;
		m_dstPosition.z = m_zPos;
	}
	
	public void UpdatePosition(float position, float mapWidth)
	{
		// Update position
		Vector3 newPosition = m_transform.localPosition + new Vector3(position, 0.0f, 0.0f);
		// Correct position
		if(newPosition.x <= mapWidth * -0.5f)
		{
			newPosition.x += mapWidth;
		}
		else if(newPosition.x >= mapWidth * 0.5f)
		{
			newPosition.x -= mapWidth;
		}
		
		// Adjust crosshair if it is moving
		Vector3 moveAmount = newPosition - m_transform.localPosition;
		if(true == m_moving)
		{
			m_dstPosition += moveAmount;
		}
		
		// Adjust current position
		m_transform.localPosition += moveAmount;
	}
}
