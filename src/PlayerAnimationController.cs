/*
 * Controls a player's legacy animation. Locomotion blends four directional run clips and an idle
 * or aim pose from the measured local velocity, while attacks, reloads and weapon actions play as
 * overlays. Awake creates four MoveClip samples, and InitAnimations (run by SetOwner) scales them
 * by m_dirVelocity and configures every clip layer. FixedUpdate samples the player transform's
 * velocity, and Update turns that sample into weights and a cross-faded run clip. OnStartAttack
 * and OnStopAttack switch the idle weight onto the aim pose. OnTrigger picks a random attack clip,
 * and CopyFrom passes velocity sampling and clip states across controller swaps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerAnimationController : HeroAnimationController
{
    /// <summary>
    /// One directional run clip and the velocity it represents. Update compares the player's speed
    /// and heading against these values.
    /// </summary>
    public class MoveClip
    {
        public AnimationClip m_clip;
        public Vector3 m_velocity;
        public float m_speed;
        public float m_angle;
        /// <summary>
        /// Call Init after setting m_velocity. It flattens the vector and caches its speed and
        /// heading angle, in degrees from +z toward +x.
        /// </summary>
        public void Init()
        {
            m_velocity.y = 0f;
            m_speed = m_velocity.magnitude;
            m_angle = PlayerAnimationController.HorizontalAngle(m_velocity);
        }
    }

#region MEMBER VAIABLE
    public AnimationClip[]		m_attackExtClips;
    /// <summary>
    /// Speed each directional run clip represents. At 5, forward gets angle 0, right 90, left -90
    /// and backward 180, each with speed 5.
    /// </summary>
    public float				m_dirVelocity = 5f;
    /// <summary>
    /// Pool OnTrigger picks attacks from. It holds SHOOT plus every entry of m_attackExtClips once
    /// InitAnimations has run.
    /// </summary>
    private System.Collections.ArrayList m_attackList = new System.Collections.ArrayList();
    private AnimationClip		m_latestAttackClip = null;
    private MuzzleFlashLight	m_muzzleFlashLight = null;
    /// <summary>
    /// Fixed order: forward, backward, left, right, matching the directions set in Awake and the
    /// clips assigned in InitAnimations.
    /// </summary>
    private MoveClip[] m_moveClips = new MoveClip[4];
    private MoveClip m_bestAnimation;
    private float m_speed;
    private float m_angle;
    /// <summary>
    /// Together with m_minWalkSpeed, this bounds the idle blend: speeds at or below 0.5 give full
    /// idle, and at or above 2 give none.
    /// </summary>
    private float m_maxIdleSpeed = 0.5f;
    private float m_minWalkSpeed = 2f;
    /// <summary>
    /// Eased toward its target each frame rather than set directly, so idle and aim fade instead of
    /// popping.
    /// </summary>
    private float m_idleWeight = 0f;
    private bool m_shooting = false;
    private Vector3 m_lastPosition = Vector3.zero;
    private float m_latestFixedUpdateTime = 0f;
    private Vector3 m_velocity = Vector3.zero;
    private Vector3 m_localVelocity = Vector3.zero;
#endregion

#region ENGINE FUNCTION
    protected override void Awake()
    {
        base.Awake();

        m_muzzleFlashLight = GetComponentInChildren<MuzzleFlashLight>();
        // The MoveClips must exist before SetOwner runs InitAnimations, which fills them in.
        for (int i = 0; i < 4; ++i)
        {
            m_moveClips[i] = new MoveClip();
        }
        m_moveClips[0].m_velocity = new Vector3(0f, 0f, 1f);
        m_moveClips[1].m_velocity = new Vector3(0f, 0f, -1f);
        m_moveClips[2].m_velocity = new Vector3(-1f, 0f, 0f);
        m_moveClips[3].m_velocity = new Vector3(1f, 0f, 0f);
    }

    /// <summary>
    /// Depends on m_human and m_animation, which SetOwner sets before calling this.
    /// </summary>
    protected override void InitAnimations()
    {
        base.InitAnimations();

        m_animation[m_clips[(int)CLIP.DIE].name].layer = 99;
        m_animation[m_clips[(int)CLIP.DIE].name].wrapMode = WrapMode.ClampForever;
        // DIE becomes the clip that the inherited Disable plays, so death holds its final pose on
        // layer 99.
        m_destroyAnimationClip = m_clips[(int)CLIP.DIE];
        if (null != m_destroyAnimationClip)
        {
            // Resurrection shares the death layer so it can replace the held death pose.
            m_animation[m_clips[(int)CLIP.RESURRECTION].name].layer = m_animation[m_destroyAnimationClip.name].layer;
        }
        m_animation[m_clips[(int)CLIP.RESURRECTION].name].wrapMode = WrapMode.Once;

        m_animation[m_clips[(int)CLIP.RUN_FORWARD].name].layer = 1;
        m_animation[m_clips[(int)CLIP.RUN_BACKWARD].name].layer = 1;
        m_animation[m_clips[(int)CLIP.RUN_LEFT].name].layer = 1;
        m_animation[m_clips[(int)CLIP.RUN_RIGHT].name].layer = 1;

        m_animation[m_clips[(int)CLIP.RUN_FORWARD].name].wrapMode = WrapMode.Loop;
        m_animation[m_clips[(int)CLIP.RUN_BACKWARD].name].wrapMode = WrapMode.Loop;
        m_animation[m_clips[(int)CLIP.RUN_LEFT].name].wrapMode = WrapMode.Loop;
        m_animation[m_clips[(int)CLIP.RUN_RIGHT].name].wrapMode = WrapMode.Loop;

        m_moveClips[0].m_clip = m_clips[(int)CLIP.RUN_FORWARD];
        // Only the clip's own axis is scaled; the other axes are already zero from Awake. Init
        // then recomputes speed and angle.
        m_moveClips[0].m_velocity.z = 1f * m_dirVelocity;
        m_moveClips[0].Init();

        m_moveClips[1].m_clip = m_clips[(int)CLIP.RUN_BACKWARD];
        m_moveClips[1].m_velocity.z = -1f * m_dirVelocity;
        m_moveClips[1].Init();

        m_moveClips[2].m_clip = m_clips[(int)CLIP.RUN_LEFT];
        m_moveClips[2].m_velocity.x = -1f * m_dirVelocity;
        m_moveClips[2].Init();

        m_moveClips[3].m_clip = m_clips[(int)CLIP.RUN_RIGHT];
        m_moveClips[3].m_velocity.x = 1f * m_dirVelocity;
        m_moveClips[3].Init();
        foreach (MoveClip mc in m_moveClips)
        {
            m_animation[mc.m_clip.name].layer = 1;
        }

        // Aim sits on layer 3 at zero weight. Update raises it in place of idle while shooting.
        m_animation[m_clips[(int)CLIP.AIM].name].layer = 3;
        m_animation[m_clips[(int)CLIP.AIM].name].weight = 0f;
        m_animation[m_clips[(int)CLIP.AIM].name].wrapMode = WrapMode.Loop;

        m_animation[m_clips[(int)CLIP.CHANGE_WEAPON_IN].name].layer = 5;
        m_animation[m_clips[(int)CLIP.CHANGE_WEAPON_OUT].name].layer = 5;
        m_animation[m_clips[(int)CLIP.CHANGE_WEAPON_IN].name].AddMixingTransform(m_human.m_upperBoneForMixing, true);
        m_animation[m_clips[(int)CLIP.CHANGE_WEAPON_OUT].name].AddMixingTransform(m_human.m_upperBoneForMixing, true);

        // Attack clips share layer 11, Once and Blend, so each plays one shot over the body
        // animation.
        m_attackList.Add(m_clips[(int)CLIP.SHOOT]);
        m_animation[m_clips[(int)CLIP.SHOOT].name].layer = 11;
        m_animation[m_clips[(int)CLIP.SHOOT].name].weight = 1f;
        m_animation[m_clips[(int)CLIP.SHOOT].name].speed = 1f;
        m_animation[m_clips[(int)CLIP.SHOOT].name].wrapMode = WrapMode.Once;
        m_animation[m_clips[(int)CLIP.SHOOT].name].blendMode = AnimationBlendMode.Blend;

        // Extra attack clips are added to the Animation if missing, then given the same settings
        // as SHOOT and added to the random pool.
        foreach (AnimationClip ae in m_attackExtClips)
        {
            if (null == m_animation.GetClip(ae.name))
                m_animation.AddClip(ae, ae.name);
            m_animation[ae.name].layer = 11;
            m_animation[ae.name].weight = 1f;
            m_animation[ae.name].speed = 1f;
            m_animation[ae.name].wrapMode = WrapMode.Once;
            m_animation[ae.name].blendMode = AnimationBlendMode.Blend;

            m_attackList.Add(ae);
        }

        // Reload is optional. OnStartReload falls back to the default time without it.
        if (null != m_clips[(int)CLIP.RELOAD])
        {
            m_animation[m_clips[(int)CLIP.RELOAD].name].layer = 11;
            m_animation[m_clips[(int)CLIP.RELOAD].name].weight = 1f;
            m_animation[m_clips[(int)CLIP.RELOAD].name].speed = 1f;
            m_animation[m_clips[(int)CLIP.RELOAD].name].wrapMode = WrapMode.Once;
            m_animation[m_clips[(int)CLIP.RELOAD].name].blendMode = AnimationBlendMode.Blend;
        }

        m_animation[m_clips[(int)CLIP.THROW].name].layer = 5;
        m_animation[m_clips[(int)CLIP.THROW].name].weight = 1f;
        m_animation[m_clips[(int)CLIP.THROW].name].speed = 1f;
        m_animation[m_clips[(int)CLIP.THROW].name].wrapMode = WrapMode.Once;
        // Throwing moves only the upper body, so the legs can keep running.
        m_animation[m_clips[(int)CLIP.THROW].name].AddMixingTransform(m_human.m_upperBoneForMixing, true);

        m_animation[m_clips[(int)CLIP.DRIVING].name].layer = 5;
        m_animation[m_clips[(int)CLIP.DRIVING].name].weight = 1f;
        m_animation[m_clips[(int)CLIP.DRIVING].name].speed = 1f;
        // ClampForever keeps the driving pose after the clip ends until another clip replaces it.
        m_animation[m_clips[(int)CLIP.DRIVING].name].wrapMode = WrapMode.ClampForever;

        m_animation[m_clips[(int)CLIP.PUT_DOWN].name].layer = 5;
        m_animation[m_clips[(int)CLIP.PUT_DOWN].name].weight = 1f;
        m_animation[m_clips[(int)CLIP.PUT_DOWN].name].speed = 1f;
        m_animation[m_clips[(int)CLIP.PUT_DOWN].name].wrapMode = WrapMode.Once;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }
#endregion

    /// <summary>
    /// After the base plays the change-out clip, Update runs at once when swapping in, so
    /// locomotion weights from the copied state apply without waiting a frame.
    /// </summary>
    public override float Activate(EntityAnimationController befAniController)
    {
        float reservedTime = base.Activate(befAniController);
        if (null != befAniController)
        {
            Update();
        }
        return reservedTime;
    }
    /// <summary>
    /// From another player controller, the velocity sample, including last position and time, is
    /// carried over, so the next FixedUpdate measures from where the old one left off. Aim and the
    /// run clips take over the old controller's playback state.
    /// </summary>
    public override void CopyFrom(EntityAnimationController src)
    {
        base.CopyFrom(src);

        if (null != src && src is PlayerAnimationController)
        {
            PlayerAnimationController pac = (PlayerAnimationController)src;
            m_velocity = pac.m_velocity;
            m_localVelocity = pac.m_localVelocity;
            m_speed = pac.m_speed;
            m_angle = pac.m_angle;
            m_lastPosition = pac.m_lastPosition;
            m_latestFixedUpdateTime = pac.m_latestFixedUpdateTime;

            CopyClipInfo(pac, CLIP.AIM);
            CopyClipInfo(pac, CLIP.RUN_FORWARD);
            CopyClipInfo(pac, CLIP.RUN_BACKWARD);
            CopyClipInfo(pac, CLIP.RUN_LEFT);
            CopyClipInfo(pac, CLIP.RUN_RIGHT);
        }
        else
        {
            // Otherwise all run clips are enabled and aim starts at zero weight, leaving Update to
            // set their weights.
            foreach (MoveClip mc in m_moveClips)
            {
                m_animation[mc.m_clip.name].enabled = true;
            }
            m_animation[m_clips[(int)CLIP.AIM].name].weight = 0f;
            m_animation[m_clips[(int)CLIP.AIM].name].enabled = true;
        }
    }
    /// <summary>
    /// Lights the muzzle flash for 0.05 s of scaled time.
    /// </summary>
    private IEnumerator ShowMuzzleEffect()
    {
        m_muzzleFlashLight.enabled = true;
        yield return new WaitForSeconds(0.05f);
        m_muzzleFlashLight.enabled = false;
    }

    protected override void Update()
    {
        base.Update();

        // The target is 1 at 0.5 speed or less and 0 at 2 or more; at 1.25 it is 0.5. At 60 fps,
        // deltaTime*10 closes about one sixth of the remaining gap each frame.
        m_idleWeight = Mathf.Lerp(m_idleWeight, Mathf.InverseLerp(m_minWalkSpeed, m_maxIdleSpeed, m_speed), Time.deltaTime * 10f);

        // Weights are only written while m_idleWeight is above zero.
        if (m_idleWeight > 0f)
        {
            // While shooting, the same weight goes to the aim pose and idle is muted.
            if (m_shooting)
            {
                m_animation[m_clips[(int)CLIP.IDLE].name].weight = 0f;
                m_animation[m_clips[(int)CLIP.AIM].name].weight = m_idleWeight;
            }
            else
            {
                m_animation[m_clips[(int)CLIP.IDLE].name].weight = m_idleWeight;
                m_animation[m_clips[(int)CLIP.AIM].name].weight = 0f;
            }
        }

        if (m_speed > 0f)
        {
            // Picks the run clip whose heading and speed are closest to the measured ones, using
            // degrees plus units per second as one score.
            float bestValue = Mathf.Infinity;
            foreach (MoveClip mc in m_moveClips)
            {
                float angleDiff = Mathf.Abs(Mathf.DeltaAngle(m_angle, mc.m_angle));
                float speedDiff = Mathf.Abs(m_speed - mc.m_speed);

                float v = angleDiff + speedDiff;
                // The current clip's score is cut by 10 percent to keep the choice from flipping.
                // For example, at speed 5 and angle 45, forward and right both score 45, so the
                // one already playing wins with 40.5.
                if (mc == m_bestAnimation)
                {
                    v *= 0.9f;
                }

                if (v < bestValue)
                {
                    m_bestAnimation = mc;
                    bestValue = v;
                }
            }
            if (null != m_bestAnimation)
            {
                m_animation.CrossFade(m_bestAnimation.m_clip.name);
            }
        }
        else
        {
            // When standing still, no run clip is chosen, and the next movement starts a fresh
            // comparison.
            m_bestAnimation = null;
        }
    }

    /// <summary>
    /// Samples the player's movement once per physics step. Update reads the results.
    /// </summary>
    void FixedUpdate()
    {
        float time = Time.time;
        // Divides by the Time.time elapsed since the previous sample, not by a fixed step.
        m_velocity = (m_playerTransform.position - m_lastPosition) / (time - m_latestFixedUpdateTime);
        m_velocity.y = 0f;
        // Converting to the player's local space makes the angle relative to its facing: 0 is
        // forward, 90 right, -90 left and 180 backward.
        m_localVelocity = m_playerTransform.InverseTransformDirection(m_velocity);
        m_localVelocity.y = 0f;
        m_speed = m_localVelocity.magnitude;
        m_angle = HorizontalAngle(m_localVelocity);
        m_lastPosition = m_playerTransform.position;
        m_latestFixedUpdateTime = time;
    }
	
	/// <summary>
	/// Sets the flag that makes Update route the idle weight to the aim pose.
	/// </summary>
	public override void OnStartAttack() {
		base.OnStartAttack();
		
		m_shooting = true;
	}
	
	/// <summary>
	/// Returns how long the shot occupies the character: at least the chosen clip's length.
	/// </summary>
	public override float OnTrigger() {
		float taken = base.OnTrigger();

        // Random.Range with ints excludes the upper bound, so each pooled clip is an equal
        // candidate. SHOOT is always in the pool after InitAnimations.
        AnimationClip nextAnimation = m_attackList[Random.Range(0, m_attackList.Count)] as AnimationClip;
        string clipName = nextAnimation.name;
        if (null != m_latestAttackClip)
        {
            // Repeating the previous clip rewinds it if it is still playing, restarting the shot
            // from frame zero.
            if (nextAnimation == m_latestAttackClip)
            {
                if (m_animation.IsPlaying(clipName))
                    m_animation.Rewind(clipName);
                else
                    m_animation.Play(clipName);
            }
            else
            {
                // A different clip first stops the previous one, so two attack clips do not blend
                // on layer 11.
                if (m_animation.IsPlaying(m_latestAttackClip.name))
                    m_animation.Stop(m_latestAttackClip.name);
                m_animation.Play(clipName);
            }
        }
        else
        {
            m_animation.Play(clipName);
        }

		m_latestAttackClip = nextAnimation;
		
		if (null != m_muzzleFlashLight)
			StartCoroutine(ShowMuzzleEffect());

		// For example, if the base returns 0 and the clip is 0.3 s, the result is 0.3.
		if (taken < m_latestAttackClip.length)
			taken = m_latestAttackClip.length;
		
		return taken;
	}
	
	public override void OnStopAttack() {
		base.OnStopAttack();

		m_shooting = false;
	}
	
	/// <summary>
	/// With a reload clip, its length replaces the default time. For example, a default of 2.0 with
	/// a 1.5 s clip returns 1.5.
	/// </summary>
	public override float OnStartReload(float defaultReloadingTime) {
		float taken = base.OnStartReload(defaultReloadingTime);
		
		if (null != m_clips[(int)CLIP.RELOAD]) {
			m_animation.Play(m_clips[(int)CLIP.RELOAD].name);
			taken = m_clips[(int)CLIP.RELOAD].length;
		}
		
		return taken;
	}
    /// <summary>
    /// Static, so MoveClip.Init can use it without an instance. Atan2(x, z) measures degrees from
    /// +z toward +x, in the range -180 to 180.
    /// </summary>
    public static float HorizontalAngle(Vector3 direction)
    {
        return Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
    }

}
