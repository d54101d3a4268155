/*
 * Base for human-character controllers that share their owner's Animation component instead of
 * using their own. SetOwner must be called first: it binds the Human's animation and transform,
 * then runs InitAnimations, which registers m_clips and configures the shared idle and
 * weapon-change states. Activate and Inactivate play the weapon-change clips and return their
 * lengths as the time to wait. CopyFrom hands the idle clip's playback state from the outgoing
 * controller to this one.
 */
using UnityEngine;


public class HeroAnimationController : EntityAnimationController {
	protected Human			m_human;
	protected Transform		m_playerTransform;
	
	public enum CLIP : int {
		IDLE = 0,
		AIM,
		SHOOT,
		RUN_FORWARD,
		RUN_BACKWARD,
		RUN_LEFT,
		RUN_RIGHT,
		CHANGE_WEAPON_IN,
		CHANGE_WEAPON_OUT,
		DIE,
		RELOAD,
		RESURRECTION,
		THROW,
		DRIVING,
		PUT_DOWN,
		
		_COUNT,
		_UNKNOWN,
	};
	
	/// <summary>
	/// Indexed by CLIP; _COUNT sizes the array, so each enum value below _COUNT has a slot.
	/// </summary>
	[HideInInspector] public AnimationClip[]	m_clips = new AnimationClip[(int)CLIP._COUNT];
	
	protected override void Awake() {
		base.Awake();
		// Stays off until Activate, so Update does nothing before SetOwner has bound an Animation.
		enabled = false;
	}
	
	public void	SetOwner(Human owner) {
		m_human = owner;
		// Several controllers for the same Human can point at the same Animation, which is why
		// CopyClipInfo can move state between their clips.
		m_animation = owner.m_animation;
		m_playerTransform = owner.m_transform;
		transform.parent = m_playerTransform;
		
		InitAnimations();
	}
	
	protected virtual void InitAnimations() {
		foreach (AnimationClip clip in m_clips) {
			if (null == clip)
				continue;
			// Clips are registered under their own names and added only if that name is still
			// missing, so shared clips are not duplicated.
			if (null == m_animation.GetClip(clip.name))
				m_animation.AddClip(clip, clip.name);
		}
		m_animation[m_clips[(int)CLIP.IDLE].name].layer = 2;
		m_animation[m_clips[(int)CLIP.IDLE].name].weight = 1f;
		m_animation[m_clips[(int)CLIP.IDLE].name].wrapMode = WrapMode.Loop;
		
		m_animation[m_clips[(int)CLIP.CHANGE_WEAPON_IN].name].layer = 5;
		m_animation[m_clips[(int)CLIP.CHANGE_WEAPON_OUT].name].layer = 5;
		// The weapon-change clips are limited to the upper-body bone and its children, so the legs
		// keep their locomotion animation.
		m_animation[m_clips[(int)CLIP.CHANGE_WEAPON_IN].name].AddMixingTransform(m_human.m_upperBoneForMixing, true);
		m_animation[m_clips[(int)CLIP.CHANGE_WEAPON_OUT].name].AddMixingTransform(m_human.m_upperBoneForMixing, true);
	}
	
	public override float Activate(EntityAnimationController befAniController) {
		float reservedTime = base.Activate(befAniController);
		// Only a swap from another controller plays the change-out clip. With no previous
		// controller, 0 is returned.
		if (null != befAniController) {
			AnimationClip ai = m_clips[(int)CLIP.CHANGE_WEAPON_OUT];
			m_animation.Play(ai.name);
			reservedTime += ai.length;
			return reservedTime;
		}
		return 0f;
	}
	
	/// <summary>
	/// Returns the change-in clip length, so the caller knows how long the swap-out takes.
	/// </summary>
	public override float Inactivate () {
		float reservedTime = base.Inactivate();
		AnimationClip ai = m_clips[(int)CLIP.CHANGE_WEAPON_IN];
		m_animation.Play(ai.name);
		reservedTime += ai.length;
		return reservedTime;
	}
	
	/// <summary>
	/// Moves enabled, weight and time from the source's clip state to this controller's state for
	/// the same slot, then disables the source's state. Both lookups go through this controller's
	/// m_animation.
	/// </summary>
	protected void CopyClipInfo(HeroAnimationController src, CLIP clip) {
		if (null == m_clips[(int)clip] || null == src.m_clips[(int)clip]) 
			return;
		// When both names match, they are the same AnimationState, so nothing needs to move.
		if (!m_clips[(int)clip].name.Equals(src.m_clips[(int)clip].name)) {
			m_animation[m_clips[(int)clip].name].enabled = m_animation[src.m_clips[(int)clip].name].enabled;
			m_animation[m_clips[(int)clip].name].weight = m_animation[src.m_clips[(int)clip].name].weight;
			m_animation[m_clips[(int)clip].name].time = m_animation[src.m_clips[(int)clip].name].time;
			m_animation[src.m_clips[(int)clip].name].enabled = false;
		}
	}
	
	public override void CopyFrom(EntityAnimationController src) {
		base.CopyFrom(src);
		
		if (null != src && src is HeroAnimationController) {
			HeroAnimationController hac = (HeroAnimationController)src;
			CopyClipInfo(hac, CLIP.IDLE);
		}
		else {
			// With no hero controller to inherit from, idle starts enabled at full weight.
			m_animation[m_clips[(int)CLIP.IDLE].name].weight = 1f;
			m_animation[m_clips[(int)CLIP.IDLE].name].enabled = true;
		}
	}
}
