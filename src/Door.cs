/*
 * Opening plays the open clip and turns the collider off halfway through it, or at once when there
 * is no clip; closing plays the close clip and turns the collider back on. Automatic doors open
 * when a Player-layer object collides; other doors can instead show a notification on the first
 * such collision. Sounds go through an optional AudioEffect.
 */
using UnityEngine;

public class Door : MonoBehaviour {
	public enum Control {
		OPEN,
		CLOSE
	};
	
	// public
	public bool			m_automatic	= false;
	public bool			m_openAtStart = false;
	
	public bool			m_enableMessage = false;
	public string		m_messageId		= null;

	public Animation		m_animation		= null;
	public AnimationClip 	m_openAniClip	= null;
	public AnimationClip 	m_closeAniClip	= null;
		
	public AudioClip		m_openSndClip		= null;
	public AudioClip		m_closeSndClip		= null;
	
	// private
	private AudioEffect		m_audioEffect 	= null;
	private Collider		m_collider 		= null;
	private bool			m_messageDisplayed = false;
	
	// Event
	////////////////////////////////////////////////////////
	private void Awake() {
		m_audioEffect = GetComponent<AudioEffect>();
		m_collider = GetComponent<Collider>();
		
		// Overwrites any inspector-assigned Animation with the component on this object.
		m_animation = animation;
		if (null != m_animation) {
			if (null != m_openAniClip) {
				// ClampForever holds the last frame so the door stays open or closed after the
				// clip ends.
				m_animation[m_openAniClip.name].wrapMode = WrapMode.ClampForever;
			}
			if (null != m_closeAniClip) {
				m_animation[m_closeAniClip.name].wrapMode = WrapMode.ClampForever;
			}
		}
	}
	private void Start() {
		
		if (this.m_openAtStart) { this.Open(); }
		
	}
	
	void OnCollisionEnter(Collision collision) {
		if (m_automatic){
			if (collision.gameObject.layer == LayerMask.NameToLayer("Player")) {
				this.Open();
			}
		} else {
			if (m_enableMessage && !m_messageDisplayed) {
				if (collision.gameObject.layer == LayerMask.NameToLayer("Player")) {
					if (!string.IsNullOrEmpty(m_messageId)){
						UIGenerator.Instance.ShowNotificationWithId (m_messageId, 2.0f);
					}
					m_messageDisplayed = true;
				}
			}
		}
	}

	private void _disableCollider() {
		m_collider.enabled = false;
	}
	
	// Public
	////////////////////////////////////////////////////////
	public void Open() {
		if (null != m_openAniClip) {
			m_animation.Play(m_openAniClip.name);
			// Example: a 2 s clip disables the collider 1 s in; Close cancels this pending call so
			// it cannot switch the collider off after closing.
			base.Invoke("_disableCollider", m_openAniClip.length * 0.5f);
		}
		else {
			m_collider.enabled = false;
		}
		
		if (null != m_audioEffect && null != m_openSndClip) {
			m_audioEffect.Play(m_openSndClip);
		}
	}
	public void Close() {
		if (null != m_audioEffect && null != m_closeSndClip) {
			m_audioEffect.Play(m_closeSndClip);
		}
		
		if (null != m_closeAniClip) {
			m_animation.Play(m_closeAniClip.name);
		}
		base.CancelInvoke("_disableCollider");
		m_collider.enabled = true;
	}
}
