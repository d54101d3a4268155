/*
 * Base controller that wraps a legacy Animation component for an entity. Subclasses override
 * Activate, Inactivate, CopyFrom and the attack and reload hooks, whose base versions return zero
 * or the passed-in time. Disable plays the optional destroy clip on top of everything else and
 * reports how long it lasts. ResetController rewinds that clip and clears the pending state for
 * reuse. OnEnable and OnDisable keep the Animation component's enabled flag matched to this
 * component's.
 */
using UnityEngine;

public class EntityAnimationController : MonoBehaviour {
	[HideInInspector] public Animation m_animation;
	public Transform m_transform;
	public AnimationClip	m_destroyAnimationClip = null;
	
	/// <summary>
	/// Holds the destroy clip length once Disable runs. Nothing here counts it down, so
	/// IsReservedDisable stays true until ResetController sets it back to zero.
	/// </summary>
	float m_reservedDisable = 0f; 
	public bool	IsReservedDisable { get { return 0f < m_reservedDisable; } }
	
	protected virtual void Awake() {
		// Legacy shortcut to the Animation component on this GameObject, or null if there is none.
		m_animation = animation;
		if (null != m_animation) {
			m_animation.gameObject.layer = LayerMask.NameToLayer("Default");
			
			if (null != m_destroyAnimationClip) {
				// Layer 99 puts the destroy clip above every other layer used by these
				// controllers. ClampForever holds its last frame after it ends, so the entity
				// stays in its final pose.
				m_animation[m_destroyAnimationClip.name].layer = 99 ;
				m_animation[m_destroyAnimationClip.name].weight = 1f ;
				m_animation[m_destroyAnimationClip.name].wrapMode = WrapMode.ClampForever ;
			}
		}
	}
	
	/// <summary>
	/// Prepares a reused entity. It clears the pending disable, turns animation back on, and
	/// rewinds the destroy clip so it starts from the beginning when Disable next plays it.
	/// </summary>
	public virtual void	ResetController() {
		m_reservedDisable = 0f;
		if (null != m_animation) {
			if (!m_animation.enabled)
				m_animation.enabled = true;
			if (null != m_destroyAnimationClip)
				m_animation[m_destroyAnimationClip.name].time = 0f;
		}
	}
	
	protected virtual void OnEnable() {
		if (null != m_animation)
			m_animation.enabled = true;
	}
	
	protected virtual void OnDisable() {
		if (null != m_animation)
			m_animation.enabled = false;
	}
	
	/// <summary>
	/// Activate this the specified befAniController.
	/// </summary>
	/// <returns>It returns second of animation time.</returns>
	/// <param name='befAniController'>
	/// Bef animation controller.
	/// </param>
	public virtual float Activate(EntityAnimationController befAniController) {
		// Enabling this component triggers OnEnable, which also enables the Animation component.
		// State is then copied from the outgoing controller, which may be null.
		enabled = true;
		CopyFrom(befAniController);
		return 0f;
	}
	
	public virtual float Inactivate() {
		enabled = false;
		return 0f;
	}
	
	public virtual void	CopyFrom(EntityAnimationController src) {
	}
	
	public virtual void	OnStartAttack() {
		
	}
	
	public virtual float OnTrigger() {
		return 0f;
	}
	
	public virtual void OnStopAttack() {
		
	}
	
	public virtual float OnStartReload(float defaultReloadingTime) {		
		return defaultReloadingTime;
	}

	public virtual void OnEndReload() {
		
	}
	
	/// <summary>
	/// Enabling first makes sure the Animation component runs through OnEnable. The clip is then
	/// played, or restarted, by name.
	/// </summary>
	public void Play(string name, bool crossFade) {
		if (!enabled)
			enabled = true;
		
		if (null != m_animation)
			m_animation.Play(name);
	}
	
	public void Play(string name) {
		Play(name, true);
	}
	
	public void Stop(string name) {
		if (null != m_animation)
			m_animation.Stop(name);
	}
	
	public void Stop() {
		if (null != m_animation)
			m_animation.Stop();
		if (null != m_destroyAnimationClip)
			m_animation.Stop(m_destroyAnimationClip.name);
	}
	
	public void	PlayEffect(GameObject effectPrefab) {
		ObjectPoolManager.Spawn(effectPrefab, transform.position, transform.rotation);
	}
	
	public void	PlayEffect(Transform tr, GameObject effectPrefab) {
		ObjectPoolManager.Spawn(effectPrefab, tr.position, tr.rotation);
	}
	
	protected virtual void Update() {
		
	}
	
	/// <summary>
	/// Disable this instance.
	/// </summary>
	/// <returns>reserved seconds</returns>
	public float Disable() {
		// Without a destroy clip, this returns 0 and nothing is reserved.
		if(null != m_destroyAnimationClip) {
			m_animation.Play(m_destroyAnimationClip.name);
			
			// The returned seconds tell the caller how long to wait before deactivating. For
			// example, a 1.5 s destroy clip returns 1.5.
			m_reservedDisable = m_destroyAnimationClip.length;
			return m_destroyAnimationClip.length;
		}
		return 0f;
	}
}
