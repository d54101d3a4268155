/*
 * Drives a dialog through open, normal and close phases using legacy Animation clips, a per-frame
 * countdown in Update and optional one-shot sounds. Awake caches components, applies m_initScale
 * and subscribes to pause and resume messages, which OnDestroy unsubscribes. Start plays the open
 * clip and arms the countdown with that clip's length. Each time the countdown runs out, Update
 * advances the state. Reaching the close phase calls Close, which plays the close clip, or the
 * open clip backwards, and destroys the object once that clip ends.
 */
using UnityEngine;

public class AnimatedDialog : MonoBehaviour
{
	public AnimationClip	m_openClip;
	/// <summary>
	/// Seconds to stay in the normal phase before closing by itself. Zero or less keeps the dialog
	/// open until Close is called.
	/// </summary>
	public float			m_normalTime;
	public AnimationClip	m_normalClip;
	public AnimationClip	m_closeClip;
	public Vector3			m_initScale = new Vector3( 1f, 0f, 1f );
	
	public AudioClip		m_openSoundClip;
	public AudioClip		m_closeSoundClip;

	[HideInInspector]
	public Transform		m_transform;
	[HideInInspector]
	public AudioSource		m_audioSource;

	private Animation		m_animation;
	
	private enum DlgState
	{
		OPEN = 0,
		NORMAL,
		CLOSE,
		END,
	};

	private DlgState		m_state;
	private float			m_stateTime;
	
	protected virtual void Awake()
	{
		m_transform		= transform;
		m_animation		= animation;
		m_audioSource	= audio;
		
		m_transform.localScale = m_initScale;
		
		Messenger.AddListener( "MESSAGE_PAUSE", OnPaused );
		Messenger.AddListener( "MESSAGE_RESUME", OnResume );
	}

	protected virtual void Start()
	{
		if( null != m_openSoundClip )
		{
			AudioSystem.Instance.PlayEffect(m_openSoundClip);
		}
		
		m_state = DlgState.OPEN;
		
		if ( null != m_openClip )
		{
			// With no open clip, m_stateTime stays zero, so the first Update moves straight to the
			// normal phase.
			m_stateTime = m_openClip.length;
			
			m_animation.Play(m_openClip.name);
		}
	}

	protected virtual void OnDestroy()
	{
		Messenger.RemoveListener( "MESSAGE_PAUSE", OnPaused );
		Messenger.RemoveListener( "MESSAGE_RESUME", OnResume );
	}

	void OnPaused()
	{
		// Disabling the component stops Update, which freezes the phase countdown together with
		// the animation.
		enabled = false;
		m_animation.enabled = false;
	}

	void OnResume()
	{
		enabled = true;
		m_animation.enabled = true;
	}
	
	public virtual void Close()
	{
		m_state = DlgState.END;

		if ( null != m_closeSoundClip )
		{
			AudioSystem.Instance.PlayEffect(m_closeSoundClip);
		}

		if ( null != m_closeClip )
		{
			m_animation.Play(m_closeClip.name);
			
			// Destruction waits for the clip length so the close animation can finish.
			Invoke( "DestroyThis", m_closeClip.length );
		}
		else if( null != m_openClip )
		{
			m_animation.Play(m_openClip.name);
			
			// Speed -1, starting from the clip's end time, plays the open animation in reverse so
			// it can serve as the close animation.
			m_animation[m_openClip.name].speed = -1f;
			m_animation[m_openClip.name].time = m_openClip.length;

			Invoke( "DestroyThis", m_openClip.length );
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private void DestroyThis()
	{
		Destroy( gameObject );
	}

	protected virtual void Update()
	{
		m_stateTime -= Time.deltaTime;

		if ( 0f >= m_stateTime )
		{
			if ( m_state == DlgState.OPEN )
			{
				m_state = DlgState.NORMAL;

				if ( null != m_normalClip )
				{
					m_stateTime = m_normalClip.length;

					m_animation.Play(m_normalClip.name);

					// A non-looping normal clip plays once. The state jumps to CLOSE here, and
					// Close runs when m_stateTime, now set to the clip length, expires.
					if ( m_normalClip.wrapMode != WrapMode.Loop )
					{
						m_state = DlgState.CLOSE;
					}
				}
			}
			else if( m_state == DlgState.NORMAL )
			{
				if ( 0f < m_normalTime )
				{
					// This runs only after m_stateTime has expired. From then on m_normalTime is
					// reduced every frame, so a value of 2 closes the dialog about two seconds
					// later.
					m_normalTime -= Time.deltaTime;

					if ( 0f >= m_normalTime )
					{
						m_state = DlgState.CLOSE;
						m_normalTime = 0f;
					}
				}
			}
			else if ( m_state == DlgState.CLOSE )
			{
				// Close sets END as well, so no branch handles this dialog again.
				m_state = DlgState.END;
				Close();
			}
		}
	}
}
