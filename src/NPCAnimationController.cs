using UnityEngine;
using System.Collections;


/// <summary>
/// Drives an NPC's legacy animation. FixedUpdate measures horizontal speed from the transform's
/// movement, Update cross-fades among idle, walk and run based on that speed, and OnTrigger plays a
/// one-shot shoot clip on a higher layer together with a brief muzzle-light flash. OnEnable
/// configures every clip state and resets the speed sample before the first physics step. The
/// owning NPC and the child MuzzleFlashLight are looked up once in Awake.
/// </summary>
public class NPCAnimationController : EntityAnimationController {
	public NPC				m_owner;
	
	public AnimationClip m_idleAniClip	= null;
	public AnimationClip m_walkAniClip	= null;
	public AnimationClip m_runAniClip	= null;
	public AnimationClip m_aghastAniClip = null;
	public AnimationClip m_shootAniClip	= null;
	
	/// <summary>
	/// When true, a moving NPC uses the run clip if one is assigned. Otherwise it falls back to
	/// walk.
	/// </summary>
	public bool		m_run = true;
	
	private Vector3 m_velocity = Vector3.zero;
	private Vector3 m_befPosition = Vector3.zero;
	private float m_speed;
	private MuzzleFlashLight m_muzzleFlashLight;

	protected override void Awake() {
		base.Awake();
		
		if (null != m_transform)
			m_owner = m_transform.GetComponent<NPC>();
		
		m_muzzleFlashLight = GetComponentInChildren<MuzzleFlashLight>();
	}
	
	protected override void OnEnable () {
		base.OnEnable();
		
		if (null != m_animation) {
			if (null != m_walkAniClip) {
				// Locomotion clips start disabled at zero weight on layer 1, so CrossFade in
				// Update is what brings them in.
				m_animation[ m_walkAniClip.name ].layer = 1 ;
				m_animation[ m_walkAniClip.name ].enabled = false;
				m_animation[ m_walkAniClip.name ].weight = 0f ;
				m_animation[ m_walkAniClip.name ].wrapMode = WrapMode.Loop ;
			}
			
			if (null != m_runAniClip) {
				m_animation[ m_runAniClip.name ].layer = 1 ;
				m_animation[ m_runAniClip.name ].enabled = false;
				m_animation[ m_runAniClip.name ].weight = 0f ;
				m_animation[ m_runAniClip.name ].wrapMode = WrapMode.Loop ;
			}
			
			if (null != m_idleAniClip) {
				m_animation[ m_idleAniClip.name ].layer = 1 ;
				m_animation[ m_idleAniClip.name ].weight = 0f ;
				m_animation[ m_idleAniClip.name ].enabled = false;
				m_animation[ m_idleAniClip.name ].wrapMode = WrapMode.Loop ;
			}
			
			if(null != m_shootAniClip) {
                m_animation[ m_shootAniClip.name ].enabled = false;
				// Layer 10 with Blend mode lets the shot play over locomotion. WrapMode.Once makes
				// it stop after one pass.
				m_animation[ m_shootAniClip.name ].layer = 10 ;
				m_animation[ m_shootAniClip.name ].weight = 1f ;
				m_animation[ m_shootAniClip.name ].speed = 1f ;
                m_animation[ m_shootAniClip.name ].wrapMode = WrapMode.Once ;
				m_animation[ m_shootAniClip.name ].blendMode = AnimationBlendMode.Blend ;
			}
		}
		
		// Resetting the speed and the previous position keeps the first FixedUpdate after enabling
		// from measuring a jump from an old position.
		m_speed = 0f;
		m_befPosition = m_transform.position;
	}
	
	protected override void Update() {
		base.Update();
				
		if (null != m_animation) {
			// Speeds below 0.1 units per second count as standing. For example, 0.05 selects idle
			// and 0.2 selects run or walk.
			if (m_speed >= 0.1f) {
				if (m_run && null != m_runAniClip)
					m_animation.CrossFade(m_runAniClip.name);
				else if (null != m_walkAniClip)
					m_animation.CrossFade(m_walkAniClip.name);
			}
			else {
				if (null != m_idleAniClip)
					m_animation.CrossFade(m_idleAniClip.name);
			}
		}
		
	}
	
	/// <summary>
	/// Time.deltaTime here is the fixed timestep, so the result is units per second over one
	/// physics step.
	/// </summary>
	void FixedUpdate() {
		m_velocity = (m_transform.position - m_befPosition) / Time.deltaTime;
		// Vertical motion such as falling is dropped, so only ground movement affects the clip
		// choice.
		m_velocity.y = 0f;
		m_speed = m_velocity.magnitude;
		m_befPosition = m_transform.position;
	}
	
	private float HorizontalAngle(Vector3 direction) {
		return Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
	}
	
	private IEnumerator ShowMuzzleEffect() {
		m_muzzleFlashLight.enabled = true;
		// The light stays on for 0.05 s of scaled time.
		yield return new WaitForSeconds(0.05f);
		m_muzzleFlashLight.enabled = false;
	}
	
	public override float OnTrigger() {
		// The flash starts even when no shoot clip is assigned.
		if (null != m_muzzleFlashLight)
			StartCoroutine(ShowMuzzleEffect());

        if (null == m_animation || null == m_shootAniClip)
            return 0f;
        
        float taken = base.OnTrigger();
        
        string clipName = m_shootAniClip.name;
        // Rewinding a clip that is already playing restarts the shot without stacking a second
        // play.
        if (m_animation.IsPlaying(clipName))
			m_animation.Rewind(clipName);
		else
			m_animation.Play(clipName);
		
		// The result is at least the shoot clip's length. For example, the base returns 0, so a
		// 0.4 s clip gives 0.4.
		if (taken < m_shootAniClip.length)
			taken = m_shootAniClip.length;
		
		return taken;
	}
}
