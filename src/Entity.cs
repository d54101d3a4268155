/*
 * Base for pooled game objects. The m_instantiated flag makes OnEnable reset state only on the
 * first enable after a pool spawn, and ImmDestroy clears the flag when it returns the object to
 * the pool. Update drives the timed blinking. The class also keeps the holders that lock onto it
 * and one-shot checkers, and adds distance and facing searches over tagged objects or physics
 * layers.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity : MonoBehaviour, ISimpleTarget, ITarget
{
	public float			m_meshScale	= 1.0f;

	[HideInInspector]
	public Transform		m_transform;
	[HideInInspector]
	public Renderer			m_renderer;
	[HideInInspector]
	public Animation		m_animation;
	[HideInInspector]
	public EntityAnimationController	m_animationController;
	[HideInInspector]
	public AudioEffect		m_audioEffect;
	
	[HideInInspector]
	public List<IHolder>	m_holderList = new List<IHolder>();
	
	/// <summary>
	/// Each checker is held until its OnCheck returns true.
	/// </summary>
	private List<ISimpleChecker>	m_simpleChecker = new List<ISimpleChecker>();

	[HideInInspector]
	public bool				m_instantiated = false;

	private bool			m_visible = true;
	private bool			m_isControllable = false;

	private float			m_blinkLastToggleTime;
	private float			m_blinkDuration;
	private bool			m_blinkFlag;
	/// <summary>
	/// The number of toggles per second while blinking.
	/// </summary>
	private float			m_blinkFrequency = 10.0f;

	public bool		IsVisible
	{
		get { return m_visible; }
	}
	
	public bool		IsControllable
	{
		get { return m_isControllable; }
		set { m_isControllable = value; }
	}

	protected virtual void Awake()
	{
		m_transform = transform;
		m_audioEffect = GetComponent<AudioEffect>();
		m_animation = GetComponentInChildren<Animation>();
		if(null != m_animation)
			m_animation.gameObject.layer = LayerMask.NameToLayer("Default");
		m_animationController = GetComponentInChildren<EntityAnimationController>();
		if(null == m_renderer)
			m_renderer = GetComponent<Renderer>();
	}
	
	protected virtual void Start()
	{
	}

	protected virtual void OnEnable()
	{
		// Runs once per pooled lifetime, so a plain disable and re-enable does not reset blinking,
		// holders or animation.
		if(!m_instantiated)
		{
			StopBlinking();
			// Holders locked onto the previous life are told to let go before the object is
			// reused.
			InvalidateIHolder();
			
			if(null != m_animation)
				m_animation.transform.localScale = Vector3.one * m_meshScale;

			if(null != m_animationController)
				m_animationController.ResetController();

			m_instantiated = true;
		}

		if(null != m_animationController)
			m_animationController.enabled = true;
	}

	protected virtual void OnDisable()
	{
		if(null != m_animationController)
			m_animationController.enabled = false;
	}
	
	protected virtual void OnDestroy()
	{
	}
	
	protected virtual void Update()
	{
		if(0 < m_blinkDuration)
			BlinkUpdate();
	}

	protected virtual void FixedUpdate()
	{
	}

	public virtual void	SetMeshScale(float scale)
	{
		m_meshScale = scale;
		if(null != m_animation)
			m_animation.transform.localScale = Vector3.one * m_meshScale;
	}

	public virtual void	ImmDestroy()
	{
		m_instantiated = false;
		if(null != m_animationController)
			m_animationController.Stop();
		// Returns the object to the pool rather than destroying it, and the cleared flag makes the
		// next OnEnable reinitialize it.
		ObjectPoolManager.Destroy(gameObject);
	}

	public virtual void	Show(bool show)
	{
		// Disabling the component also stops Update, so any blinking pauses while hidden.
		enabled = show;
		m_visible = show;

		Renderer[] renderers;
		if(null != m_renderer)
			renderers = m_renderer.gameObject.GetComponentsInChildren<Renderer>();
		else renderers = GetComponentsInChildren<Renderer>();
		foreach(Renderer renderer in renderers)
		{
			// Renderers carrying a MeshEffect are left as they are; the same rule applies in
			// SetBlinkStatus.
			if(null == renderer.GetComponent<MeshEffect>())
				renderer.enabled = show;
		}
	}

	public	virtual Vector3	GetForward()
	{
		return m_transform.forward;
	}

	/// <summary>
	/// Returns the clip length so callers can wait for it to finish, or 0 when there is no
	/// Animation or no clip with that name.
	/// </summary>
	public float	PlayAnimation(string clipName)
	{
		if(null != m_animation)
		{
			AnimationClip clip = m_animation.GetClip(clipName);
			if(null != clip)
			{
				m_animation.CrossFade(clipName);
				return clip.length;
			}
		}
		return 0;
	}
	
	public void	PlaySound(AudioClip audioClip)
	{
		if(null != m_audioEffect && null != audioClip)
			m_audioEffect.Play(audioClip);
	}

	public void OnLockedByHolder(IHolder holder)
	{
		// Duplicates are kept, so a holder that locks twice must unlock twice before IsHolding
		// turns false.
		m_holderList.Add(holder);
	}
	
	public void OnUnlockedByHolder(IHolder holder)
	{
		m_holderList.Remove(holder);
	}
	
	public bool IsHolding()
	{
		return 0 < m_holderList.Count;
	}
			
	public bool IsHolding(IHolder holder)
	{
		foreach(IHolder h in m_holderList)
		{
			if(h == holder)
				return true;
		}
		return false;
	}

	protected void	InvalidateIHolder()
	{
		foreach(IHolder h in m_holderList)
			h.OnInvalidateTarget(this);
		m_holderList.Clear();
	}

	public void RegisterSimpleChecker(ISimpleChecker checker)
	{
		if(null == m_simpleChecker.Find((ISimpleChecker c) => {return c == checker;}))
			m_simpleChecker.Add(checker);
	}
	
	public void OnSimpleChecked(string tag)
	{
		// Removal waits until after the loop, because changing a List during foreach throws
		// InvalidOperationException.
		List<ISimpleChecker> removeList = new List<ISimpleChecker>();
		foreach(ISimpleChecker checker in m_simpleChecker)
		{
			if(checker.OnCheck(this, tag))
				removeList.Add(checker);
		}
		foreach(ISimpleChecker checker in removeList)
			m_simpleChecker.Remove(checker);
	}
	
	public virtual void	OnCameraFocus(Camera camera)
	{
	}
	
	public virtual bool	OnDamage(Creature assailant, int amount, Vector3 position, Vector3 fromDirection)
	{
		return true;
	}

	public virtual bool	IsChaseable()
	{
		return false;
	}

	public bool	IsFoundTargetWithTag(string tag, float distance)
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag(tag);
		foreach(GameObject obj in objs)
		{
			// The comparison is inclusive and uses full 3D distance; the first object in range
			// ends the search.
			if(Vector3.Distance(m_transform.position, obj.transform.position) <= distance)
				return true;
		}
		return false;
	}

	public GameObject	FindNearestTargetWithLayerMask(int layerMask, float maxDistance)
	{
		// A zero or negative maxDistance means no limit.
		if(0 >= maxDistance)
			maxDistance = float.MaxValue;
		
		// The sphere's radius is half of maxDistance.
		Collider[] colliders = Physics.OverlapSphere(m_transform.position, maxDistance*0.5f, layerMask);
		GameObject target = null;
		float nearest = float.MaxValue;
		foreach(Collider collider in colliders)
		{
			GameObject obj = collider.gameObject;
			if(null != obj)
			{
				Creature chaseable = obj.GetComponent<Creature>();
				// Non-chaseable Creatures are skipped, but colliders without a Creature are still
				// candidates.
				if(null != chaseable && !chaseable.IsChaseable())
					continue;
				
				float distance = Vector3.Distance(m_transform.position, obj.transform.position);
				if(distance < nearest)
				{
					nearest = distance;
					target = obj;
				}
			}
		}
		return target;
	}
	
	public GameObject	FindNearestTargetWithLayerMask(int layerMask)
	{
		return FindNearestTargetWithLayerMask(layerMask, float.MaxValue);
	}

	public bool IsFacingTarget(Transform target, float aof)
	{
		Vector3 direction = target.position - m_transform.position;
		// Only the direction to the target is flattened to the horizontal plane;
		// m_transform.forward keeps its own tilt.
		direction.y = 0;
		direction.Normalize();
		return Vector3.Angle(m_transform.forward, direction) <= aof;
	}
	
	public GameObject	FindNearestFacingTargetWithLayerMask(int layerMask, float maxDistance)
	{
		if(0 >= maxDistance)
			maxDistance = float.MaxValue;
		
		Collider[] colliders = Physics.OverlapSphere(m_transform.position, maxDistance*0.5f, layerMask);
		GameObject target = null;
		float nearest = float.MaxValue;
		foreach(Collider collider in colliders)
		{
			GameObject obj = collider.gameObject;
			if(null != obj)
			{
				Creature chaseable = obj.GetComponent<Creature>();
				// Unlike FindNearestTargetWithLayerMask, this requires a chaseable Creature that
				// lies within 50 degrees of forward.
				if(null == chaseable || !chaseable.IsChaseable())
					continue;

				if(IsFacingTarget(chaseable.m_transform, 50))
				{
					float distance = Vector3.Distance(m_transform.position, obj.transform.position);
					if(distance < nearest)
					{
						nearest = distance;
						target = obj;
					}
				}
			}
		}
		return target;
	}

	private void SetBlinkStatus(bool visible)
	{
		Renderer[] renderers;
		if(null != m_renderer)
			renderers = m_renderer.gameObject.GetComponentsInChildren<Renderer>();
		else renderers = GetComponentsInChildren<Renderer>();
		if(null != renderers)
		{
			foreach(Renderer renderer in renderers)
			{
				if(null == renderer.GetComponent<MeshEffect>())
					renderer.enabled = visible;
			}
		}
		m_blinkFlag = visible;
	}
	
	public virtual void Blink(float frequency, float duration)
	{
		m_blinkFlag = true;
		m_blinkFrequency = frequency;
		m_blinkDuration = duration;
		m_blinkLastToggleTime = Time.time;
		SetBlinkStatus(true);
	}

	public void StopBlinking()
	{
		m_blinkDuration = 0;
		SetBlinkStatus(true);
	}

	public bool IsBlinking()
	{
		return 0 < m_blinkDuration;
	}

	private void BlinkUpdate()
	{
		m_blinkDuration -= Time.deltaTime;
		if(0 < m_blinkDuration)
		{
			float currentTime = Time.time;
			// Toggles once per 1/frequency seconds. With frequency 10 and duration 1, that is
			// about ten flips 0.1 s apart. A frequency of 0 gives an infinite float interval, so
			// nothing toggles.
			if(m_blinkLastToggleTime + (1/m_blinkFrequency) < currentTime)
			{
				SetBlinkStatus(!m_blinkFlag);
				m_blinkLastToggleTime = currentTime;
			}
		}
		else
		{
			// Blinking always ends with the renderers shown.
			StopBlinking();
		}
	}

	public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
	{
		// Both directions are projected onto the plane normal to axis. The sign comes from their
		// cross product: forward to right about up gives (0,1,0)·up = 1, so the result is +90.
		dirA = dirA - Vector3.Project(dirA, axis);
		dirB = dirB - Vector3.Project(dirB, axis);
		
		float angle = Vector3.Angle(dirA, dirB);
		return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
	}
}
