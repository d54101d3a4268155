/*
 * Pickup that lives for 20 seconds, plays appear, idle and acquire animations, and blinks before
 * it expires. The player collects it by touching it or by damaging it. The item hands itself to
 * Player.OnAcquireDropItem, and once accepted it plays the acquire clip and destroys itself.
 */
using UnityEngine;

[RequireComponent (typeof(Collider))]
public class DropItem : Entity
{
	public enum Type
	{
		MAGAZINE,
		COIN,
		BUFF,
		SHIELD,
		ORGAN,
		IDENTIFICATION_TAG,
		MINERAL,
		_COUNT,
		_UNKNOWN
	};
	
	/// <summary>
	/// Lifetime in seconds. Blinking starts 6 seconds before it ends.
	/// </summary>
	private const float	SUSTAINMENT_TIME	= 20.0f;

	public AnimationClip	m_appearAnimationClip;
	public AnimationClip	m_defaultAnimationClip;
	public AnimationClip	m_acquireAnimationClip;
	public AudioClip[]		m_acquireSoundClips;
	public GameObject		m_buffInfoPrefab;
	
	public Type		m_type = Type._UNKNOWN;
	public int		m_value = 1;

	private Collider	m_collider;
	private float		m_latestCheckTime;
	private float		m_activatedTime;
	private bool		m_isAcquired;

	protected override void Awake()
	{
		base.Awake();

		m_collider = GetComponent<Collider>();
		m_collider.isTrigger = true;
	}

	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Timers and the acquired flag reset only when m_instantiated is false.
	/// </summary>
	protected override void OnEnable()
	{
		if(!m_instantiated)
		{
			if(null != m_animation && m_appearAnimationClip)
			{
				m_animation.Play(m_appearAnimationClip.name);
				Invoke("SetDefaultAnimation", m_appearAnimationClip.length);
			}

			m_isAcquired		= false;
			m_activatedTime	= 0.0f;
		}
		if(null != m_animation)
		{
			m_animation.enabled	= true;	
		}
		
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		if(null != m_animation)
		{
			m_animation.enabled	= false;	
		}

		base.OnDisable();
	}

	void SetDefaultAnimation()
	{
		if(null != m_animation && m_defaultAnimationClip)
		{
			m_animation.Play(m_defaultAnimationClip.name);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// Once acquired, further touches are ignored while the acquire animation plays.
		if(m_isAcquired)
		{
			return;
		}

		if(!other.tag.Equals("Player"))
		{
			return;
		}
		
		// At most one pickup attempt per second per item. CancelInvoke stops every pending Invoke
		// on this component, including SetDefaultAnimation.
		if(1.0f < Time.time - m_latestCheckTime)
		{
			
			m_latestCheckTime = Time.time;
			CancelInvoke();
			
			Player player = other.gameObject.GetComponent<Player>();
			if(null != player)
			{
				OnAcquiredByPlayer(player);
			}
		}
	}
	
	/// <summary>
	/// Any hit collects the item for the local player, and the method reports true either way.
	/// </summary>
	public override bool OnDamage(Creature assailant, int amount, Vector3 position, Vector3 fromDirection)
	{
		if(!m_isAcquired)
		{
			OnAcquiredByPlayer(LocalPlayer.Instance);
		}
		return true;
	}

	public override bool IsChaseable()
	{
		return !m_isAcquired;
	}

	/// <summary>
	/// The item is marked acquired only if the player accepts it. The item is destroyed after the
	/// acquire clip's length, or at once when there is no clip.
	/// </summary>
	protected virtual void OnAcquiredByPlayer(Player player)
	{
		if(player.OnAcquireDropItem(this))
		{
			m_isAcquired = true;
			if(null != m_animation && m_acquireAnimationClip)
			{
				m_animation.Play(m_acquireAnimationClip.name);
				Invoke("ImmDestroy", m_acquireAnimationClip.length);
			}
			else
			{
				ImmDestroy();
			}
		}
	}
	
	protected override void Update()
	{
		base.Update();

		m_activatedTime += Time.deltaTime;
		// Example: blinking starts at 14 seconds and the item is destroyed at 20 seconds, whether
		// or not anyone collected it.
		if(SUSTAINMENT_TIME <= m_activatedTime)
		{
			ImmDestroy();
		}
		else if(SUSTAINMENT_TIME - 6.0f <= m_activatedTime && !IsBlinking())
		{
			Blink(5.0f, 10.0f);
		}
	}
};
