/*
 * Shared touch joystick for both thumbs. Show plays an intro animation once, and only after it
 * ends does Update start reading touches. When the button is active, Update claims one finger
 * through the subclass's OnTouchStart, then follows it, turning its offset from the pad centre
 * into Direction and Intensity. When the finger lifts, the touch state is reset and the sprites
 * fade out.
 */
using UnityEngine;

[RequireComponent(typeof(exSprite))]
[AddComponentMenu("[ElviRix]/Alien Shooter - EX/Controller/VirtualPadStick")]
public abstract class VirtualPadStick : MonoBehaviour
{
	public Transform	m_sitckGroup;
	public string		m_name;
	public float		m_boundaryRadius = 74;
	public float		m_touchRadius = 100;

	public exSprite		m_background;
	public exSprite		m_stick;
	
	private Camera				m_uiCamera;
	
	protected UIButton			m_buttonController;
	
	protected Vector2			m_stickPosition = Vector2.zero;
	protected Vector2			m_direction = Vector2.zero;
	protected float				m_intensity = 0.0f;

	protected float				m_screenHalfWidth;
	protected float				m_screenHalfHeight;
	
	/// <summary>
	/// The fingerId being tracked; -1 means no finger is held.
	/// </summary>
	private int					m_finger = -1;
	
	private Vector2				m_lastTouchPosition = Vector2.zero;

	private float				m_activateTime;
	private float				m_alpha = 0;
	private bool				m_visible = false;
	
	private Color				m_stickColor = Color.white;
	private exSprite[]			m_stickImages;
	
	private Animation			m_animation;
	private bool				m_initialized = false;

	public Camera uiCamera
	{
		set { m_uiCamera = value; }
	}

	private void	Awake()
	{
		// Starts disabled and fully transparent, so nothing is read or drawn before Show.
		enabled = false;
		m_animation = animation;
		m_stickColor.a = 0;
		m_stickImages = GetComponentsInChildren<exSprite>();
		foreach(exSprite sprite in m_stickImages)
			sprite.color = m_stickColor;
	}

	protected virtual void	Start()
	{
		m_uiCamera = UIGenerator.Instance.m_uiCamera;
		// Half-extents in UI world units, taken from the viewport's right and top edges.
		// Subclasses treat negative x and y as the left and bottom halves.
		m_screenHalfWidth = m_uiCamera.ViewportToWorldPoint(Vector3.right).x;
		m_screenHalfHeight = m_uiCamera.ViewportToWorldPoint(Vector3.up).y;

		m_buttonController = GetComponent<UIButton>();
		if(null != m_buttonController)
		{
			// The button is only an invisible hit area, half the screen wide and the full screen
			// tall.
			m_buttonController.renderer.enabled = false;
			m_buttonController.width = m_screenHalfWidth;
			m_buttonController.height = m_screenHalfHeight*2.0f;
			m_buttonController.UpdateCamera();
		}
		m_activateTime = 1.0f;
	}
	
	protected virtual void	Reposition(Vector3 position)
	{
		m_sitckGroup.position = position;
		m_stick.transform.localPosition = Vector3.zero;
	}

	private void	Disable()
	{
		gameObject.SetActive(false);
	}
	
	protected virtual void	Reset()
	{
		m_finger = -1;
		m_intensity = 0.0f;
		m_direction = Vector2.zero;
		m_stickPosition = Vector2.zero;
		m_lastTouchPosition = Vector2.zero;
	}

	public bool	IsPressed()
	{
		return -1 < m_finger;
	}
	
	protected virtual bool	OnTouchStart(Vector3 touchPosition)
	{
		m_stickPosition = Vector2.zero;
		// Zeroing this forces the next UpdateStickPosition to recompute, unless the touch lies
		// exactly at world zero.
		m_lastTouchPosition = Vector2.zero;
		m_stick.transform.localPosition = Vector2.zero;
		return true;
	}

	private void	UpdateStickAlpha(float alpha)
	{
		m_stickColor.a = alpha;
		foreach(exSprite sprite in m_stickImages)
		{
			sprite.enabled = 0 < alpha;
			sprite.color = m_stickColor;
		}
	}
	
	private void	UpdateStickPosition(Vector2 touchPosition)
	{
		// Skips the work when the finger has not moved since the last frame.
		if(!m_lastTouchPosition.Equals(touchPosition))
		{
			// Find Stick Position
			float length = Vector2.Distance(m_sitckGroup.position, touchPosition);
			// The knob travel is capped at m_boundaryRadius. With radius 74, a touch 37 units
			// right gives direction (1,0), knob at (37,0) and intensity 0.5. A touch 200 units
			// away gives knob 74 and intensity 1.
			if(m_boundaryRadius < length)
				length = m_boundaryRadius;
			m_stickPosition.x = touchPosition.x - m_sitckGroup.position.x;
			m_stickPosition.y = touchPosition.y - m_sitckGroup.position.y;
			m_stickPosition.Normalize();
			m_direction = m_stickPosition;
			m_stickPosition *= length;
			m_intensity = length / m_boundaryRadius;
			
			// Update Stick Position
			m_stick.transform.localPosition = new Vector3(m_stickPosition.x, m_stickPosition.y, -1.0f);
			
			// Save Last Position
			m_lastTouchPosition = touchPosition;
		}
	}

	protected virtual void Update()
	{
		if(!m_initialized)
			return;
		
		bool outside = true;
		Vector2 touchPosition = Vector3.zero;

		// Touches are read only while the button reports ACTIVE; otherwise the stick counts as
		// released.
		if(m_buttonController.controlState == UIButton.CONTROL_STATE.ACTIVE)
		{
			int finger;
			TouchPhase phase;
			for(int i=0; i<Input.touchCount; ++i)
			{
				Touch touch = Input.GetTouch(i);
				finger = touch.fingerId;
				phase = touch.phase;
				Vector3 touchPos = m_uiCamera.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y));
				touchPosition.x = touchPos.x;
				touchPosition.y = touchPos.y;

				// The loop stops at the tracked finger, so touchPosition holds that finger's
				// position. An ended or canceled phase lets the release path run.
				if(m_finger == finger)
				{
					if(phase != TouchPhase.Ended && phase != TouchPhase.Canceled)
						outside = false;
					break;
				}
				else if(!IsPressed() && OnTouchStart(touchPosition))
				{
					m_finger = finger;
					outside = false;
					break;
				}
			}
		}
		
		if(outside)
		{
			if(IsPressed())
				Reset();

			if(0 < m_alpha)
			{
				// Fades at 3 per second, so full opacity reaches zero in about a third of a
				// second.
				m_alpha -= Time.deltaTime*3;
				if(m_alpha < 0)
					m_alpha = 0;
			}
		}
		else
		{
			m_alpha = 1;
			UpdateStickPosition(touchPosition);
		}
		
		if(m_stickColor.a != m_alpha)
			UpdateStickAlpha(m_alpha);
	}

	private void OnEndInitAnimation()
	{
		m_initialized = true;
		m_sitckGroup.localScale = Vector3.one;
		m_animation.enabled = false;
		UpdateStickAlpha(m_alpha);
	}

	public void	Show()
	{
		enabled = true;
		if(!m_initialized)
		{
			m_animation.Play();
			// Waits for the clip length before enabling input, so touches are ignored during the
			// intro.
			Invoke("OnEndInitAnimation", m_animation.clip.length);
		}
	}
	
	public void	Hide()
	{
		m_alpha = 0;
		UpdateStickAlpha(m_alpha);
		enabled = false;
		// Clears the finger, so a later Show starts with no touch held.
		Reset();
	}
	
	public Vector3	Direction
	{
		get { return m_direction; }
	}

	public float	Intensity
	{
		get { return m_intensity; }
	}
}
