/*
 * Base class for popups that anchor themselves to a screen edge or the centre, grow open
 * vertically with iTween, and shrink and destroy themselves on close. Start positions the dialog
 * and, when automatic show is on, calls Present after a quarter second. Present pushes closeable
 * dialogs onto a static stack, optionally raises the modal fade panel and plays the open tween,
 * then calls OnOpened when the tween ends. Close disables child controls, runs the close tween,
 * removes the dialog from the stack and schedules OnClosed, which destroys the object.
 * BackKeyProcessing uses that stack so the back key closes the most recently presented dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Dialog : MonoBehaviour
{
	public enum AnchorType
	{
        LeftTop,
        LeftMiddle,
        LeftBottom,
        RightTop,
        RightMiddle,
        RightBottom,
        MiddleTop,
        Center,
        MiddleBottom,
        Ignore,
    };

	public AudioClip	m_openSoundClip;
	public AudioClip	m_closeSoundClip;

	public AnchorType	m_type;

	/// <summary>
	/// Duration in seconds of both scale tweens, which is also the delay before OnOpened or
	/// OnClosed runs.
	/// </summary>
	public float	m_time = 0.35f;
	public bool		m_automaticShow = true;
	
	public Transform m_contentsFrame;
	
    public Vector2  m_offset = Vector2.zero;

	public bool		m_enableFadeObject;

	protected Rect	m_screenRect;
    protected Transform	m_transform;

    private bool	m_addToDialogList   = false;

    /// <summary>
    /// Set by Present and cleared on disable. Start skips its delayed Present when this is already
    /// set, for example after an earlier explicit Open.
    /// </summary>
    private	bool	m_present			= false;
    protected	bool	m_visible			= false;
    /// <summary>
    /// Checked both when the dialog is pushed onto the back-key stack and when the back key tries
    /// to close it.
    /// </summary>
    protected  bool  m_isColseable       = true;
    protected  Vector3 m_position = Vector3.zero;

    // backkey
    private static List<Dialog> s_dialogList = new List<Dialog>();
    // back
    public static bool BackKeyProcessing()
    {
        // While a system progress dialog exists, the back key is consumed without closing
        // anything.
        if (null != SystemProgressDialog.Instance)
        {
            return true;
        }

        if (s_dialogList.Count > 0)
        {
            Dialog dialog = s_dialogList[s_dialogList.Count - 1];
            // A top dialog that refuses to close stays on the stack and keeps consuming the back
            // key.
            if (dialog.IsColseable)
            {
                dialog.Close();
            }
            // Returns true whenever the stack is non-empty, even when nothing was closed.
            return true;
        }
        return false;
    }
    public bool IsColseable
    {
        get { return m_isColseable; }
    }
    /// <summary>
    /// visible
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return m_visible;
        }
    }

    protected virtual void Awake()
	{
		m_transform = transform;

		if ( null == m_contentsFrame )
		{
			m_contentsFrame = m_transform;
		}

        m_position = m_transform.position;
    }
	
	protected virtual void Start()
	{
        m_transform = transform;
        if (m_automaticShow)
        {
            RecalcPosition();
            if (!m_present)
            {
                m_visible = true;
                // m_visible becomes true now, although the dialog appears only after this delay
                // and the open tween.
                Invoke("Present", 0.25f);
            }
        }
    }
    protected virtual void OnEnable()
    {
    }
    protected virtual void OnDisable()
    {

        m_present = false;
        if (m_addToDialogList)
        {
            // Disabling removes the dialog from the back-key stack. It goes back on only when
            // Present runs again.
            s_dialogList.Remove(this);
            m_addToDialogList = false;
        }
    }

    protected virtual void OnDestroy()
    {
        if (m_addToDialogList)
        {
            s_dialogList.Remove(this);
            m_addToDialogList = false;
        }
    }

    protected virtual void RecalcPosition()
    {
        Camera uiCamera = UIManager.instance.uiCameras[0].camera;

        if (null == uiCamera)
        {
            uiCamera = Camera.main;
        }
        
		if ( null != uiCamera )
        {
            // The viewport's right edge in world units gives half the screen width. With x = 480,
            // for example, the rect runs from -480 with width 960, a top of 320 and a height of
            // 640.
            Vector3 screenSize = uiCamera.ViewportToWorldPoint(Vector3.right);
            
			m_screenRect = new Rect(screenSize.x * -1f, 320f, screenSize.x * 2f, 640f);
            UpdatePosition();
        }

		// The contents start flattened on Y, the state the open tween grows from.
		m_contentsFrame.localScale = new Vector3( 1f, 0f, 1f );
    }
	
	protected virtual void Present()
	{
        m_present = true;
        if (m_isColseable)
        {
            s_dialogList.Add(this);
            m_addToDialogList = true;
        }

		if ( m_enableFadeObject )
		{
			ModalDialogPanel.Activate(m_transform);
		}

		PlayShowAnimation();
    }

    protected virtual void UpdatePosition()
    {
        if (m_type == AnchorType.Ignore)
        {
            return;
        }
        switch (m_type)
        {
            case AnchorType.LeftTop:
                // position
                m_position.x = m_screenRect.xMin;
                // yMin holds the top value of 320, and the bottom anchors use yMin - height, which
                // is -320, so positions are centred on the origin.
                m_position.y = m_screenRect.yMin;
                break;
            case AnchorType.LeftMiddle:
                // position
                m_position.x = m_screenRect.xMin;
                m_position.y = 0f;
                break;
            case AnchorType.LeftBottom:
                // position
                m_position.x = m_screenRect.xMin;
                m_position.y = m_screenRect.yMin - m_screenRect.height;
                break;
            case AnchorType.RightTop:
                // position
                m_position.x = m_screenRect.xMin + m_screenRect.width;
                m_position.y = m_screenRect.yMin;
                break;
            case AnchorType.RightMiddle:
                // position
                m_position.x = m_screenRect.xMin + m_screenRect.width;
                m_position.y = 0f;
                break;
            case AnchorType.RightBottom:
                // position
                m_position.x = m_screenRect.xMin + m_screenRect.width;
                m_position.y = m_screenRect.yMin - m_screenRect.height;
                break;
            case AnchorType.MiddleTop:
                // position
                m_position.x = 0f;
                m_position.y = m_screenRect.yMin;
                break;
            case AnchorType.Center:
                // position
                m_position.x = 0f;
                m_position.y = 0f;
                break;
            case AnchorType.MiddleBottom:
                // position
                m_position.x = 0f;
                m_position.y = m_screenRect.yMin - m_screenRect.height;
                break;
        }

        // offset the target position
        m_position.x += m_offset.x;
        // Every anchor is shifted by m_offset. Ignore returns early, so in that case the offset is
        // never applied.
        m_position.y += m_offset.y;

        // set the position
        m_transform.position = m_position;
    }

	/*
	 *
	 * Open animation
	 * 
	 */
	protected virtual float OpenAnimation()
	{
		Hashtable hash;

		// scaling
		hash = new Hashtable();
		hash.Add( "y", 1f );
		hash.Add( "time", m_time );
		hash.Add( "easetype", "easeOutBack" );
		
		iTween.ScaleTo( m_contentsFrame.gameObject, hash );

		return m_time;
	}

	/*
	 *
	 * Open animation
	 * 
	 */
	private void PlayShowAnimation()
	{
		float completedTime = OpenAnimation();

		if ( null != m_openSoundClip )
		{
			AudioSystem.Instance.PlayEffect( m_openSoundClip );
		}
		
		// OnOpened waits for the time OpenAnimation returns, so overrides that change the tween
		// length must return the new time.
		Invoke( "OnOpened", completedTime );
	}
	
	protected virtual void OnOpened()
	{
	}

	public virtual void Open()
	{
        m_visible = true;
		Present();
	}

	/*
	 *
	 * Close animation
	 * 
	 */
	protected virtual float CloseAnimation()
	{
		Hashtable hash;
		
		// scaling
		hash = new Hashtable();
		hash.Add( "y", 0f );
		hash.Add( "time", m_time );
		hash.Add( "easetype", "easeInBack" );
		
		iTween.ScaleTo( m_contentsFrame.gameObject, hash );

		return m_time;
	}
	
	/*
	 * Close
	 */
	public virtual void Close()
	{
        m_visible = false;
        AutoSpriteControlBase[] controls = GetComponentsInChildren<AutoSpriteControlBase>();
        foreach (AutoSpriteControlBase child in controls)
        {
            // Child controls are disabled so they stay inactive while the close tween runs.
            child.controlIsEnabled = false;
        }
        float completedTime = CloseAnimation();
		
		if ( null != m_closeSoundClip )
		{
			AudioSystem.Instance.PlayEffect( m_closeSoundClip );
		}
		
		if ( m_enableFadeObject )
		{
			ModalDialogPanel.Inactivate();
		}

        if (m_addToDialogList)
        {
            s_dialogList.Remove(this);
            m_addToDialogList = false;
        }

		// The value CloseAnimation returns sets when OnClosed, and with it the destruction,
		// happens.
		Invoke( "OnClosed", completedTime );
	}

	protected virtual void OnClosed()
	{
		Destroy( gameObject );
	}
}
