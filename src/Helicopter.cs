/*
 * Plays a helicopter's take-off and landing clips, both clamped to hold their last frame. With
 * m_landingAtStart it begins already landed; otherwise the component starts disabled until Landing
 * activates and enables it.
 */
using UnityEngine;

public class Helicopter : MonoBehaviour {
	private enum State {
		TAKEOFF,
		LANDING,
		STANDBY
	};
	
	public bool				m_landingAtStart	= false;
	public Animation		m_animation			= null;
	public AnimationClip	m_takeOffAniClip	= null;
	public AnimationClip	m_landingAniClip	= null;
	
	private State 			m_state;
	
	private Transform		m_transform;
	
	// Event
	///////////////////////////////////
	private void Awake() {
		m_transform = this.transform;
		
		base.enabled = m_landingAtStart;
		m_state = State.STANDBY;
		
		this.m_animation[m_takeOffAniClip.name].wrapMode = WrapMode.ClampForever;
		this.m_animation[m_landingAniClip.name].wrapMode = WrapMode.ClampForever;
	}
	
	private void Start() {
		if (m_landingAtStart) {
			m_animation.Play(m_landingAniClip.name);
			// Setting time to the clip length shows the landed pose at once instead of playing the
			// descent.
			m_animation[m_landingAniClip.name].time = m_landingAniClip.length;
		}
	}
	
	// Public
	/////////////////////////////////////
	public void TakeOff() {
		this.m_state = State.TAKEOFF;
		this.m_animation.Play(m_takeOffAniClip.name);
	}
	
	public void Landing() {
		if (!this.gameObject.activeSelf) {
			this.gameObject.SetActive(true);
		}
		this.enabled = true;
		this.m_state = State.LANDING;
		this.m_animation.Play(m_landingAniClip.name);
	}
}
