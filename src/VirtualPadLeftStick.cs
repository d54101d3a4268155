/*
 * Left-thumb joystick. It accepts touches only in the lower-left quarter of the screen, moves the
 * pad under the touch, and sizes its invisible button to cover the left half.
 */
using UnityEngine;

public class VirtualPadLeftStick : VirtualPadStick
{
	protected override void Start()
	{
		base.Start();
		
		if(null != m_buttonController)
			m_buttonController.transform.position =
				new Vector3(m_screenHalfWidth*-0.5f,
							m_buttonController.transform.position.y,
							m_buttonController.transform.position.z);
		
		Reposition(new Vector3(m_screenHalfWidth*-1.0f, m_screenHalfHeight*-1.0f, 0));
	}

	protected override void Reposition(Vector3 position)
	{
		// Keeps the pad centre at least m_touchRadius from the left and bottom edges. For example,
		// with half width 480, half height 320 and radius 100, a touch at (-450,-300) places the
		// pad at (-380,-220).
		position.x = Mathf.Max(position.x, m_screenHalfWidth*-1.0f + m_touchRadius);
		position.y = Mathf.Max(position.y, m_screenHalfHeight*-1.0f + m_touchRadius);
		base.Reposition(position);
	}
	
	protected override bool OnTouchStart(Vector3 touchPosition)
	{
		if(touchPosition.x < 0 && touchPosition.y < 0)
		{
			Reposition(touchPosition);
			return base.OnTouchStart(touchPosition);
		}
		return false;
	}

}
