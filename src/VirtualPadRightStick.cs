/*
 * Right-thumb joystick. It mirrors the left stick: it accepts touches only in the lower-right
 * quarter, moves the pad under the touch, and places its button over the right half.
 */
using UnityEngine;

public class VirtualPadRightStick : VirtualPadStick
{
	protected override void Start()
	{
		base.Start();
		
		if(null != m_buttonController)
			m_buttonController.transform.position =
				new Vector3(m_screenHalfWidth*0.5f,
							m_buttonController.transform.position.y,
							m_buttonController.transform.position.z);
		
		Reposition(new Vector3(m_screenHalfWidth, m_screenHalfHeight*-1.0f, 0));
	}

	protected override void Reposition(Vector3 position)
	{
		// Mirrors the left stick, so the pad stays at least m_touchRadius inside the right and
		// bottom edges.
		position.x = Mathf.Min(position.x, m_screenHalfWidth - m_touchRadius);
		position.y = Mathf.Max(position.y, m_screenHalfHeight*-1.0f + m_touchRadius);
		base.Reposition(position);
	}
	
	protected override bool OnTouchStart(Vector3 touchPosition)
	{
		if(touchPosition.x > 0 && touchPosition.y < 0)
		{
			Reposition(touchPosition);
			return base.OnTouchStart(touchPosition);
		}
		return false;
	}
}
