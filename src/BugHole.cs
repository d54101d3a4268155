/*
 * Spawn hole that starts at zero scale when taken from the pool. The first Activate pops it up
 * with a sound and effect. Every Activate call restarts a ten-second keep timer, after which the
 * hole fades out over two seconds and returns itself to the pool.
 */
using UnityEngine;
using System.Collections;

public class BugHole : Entity
{
	private const float	KEEP_TIME = 10.0f;
	private const float	FADE_TIME = 2.0f;

	public GameObject	m_effectPrefab = null;
	public AudioClip	m_activateSoundClip = null;
		
	private bool		m_activate = false;
	private float		m_activateTime;

	private Renderer[]	m_renderers;
	
	protected override void Awake()
	{
		base.Awake();
		m_renderers = GetComponentsInChildren<Renderer>();
	}

	protected override void OnEnable()
	{
		// Checked before base.OnEnable sets m_instantiated, so the reset happens only on a fresh
		// spawn. It also starts the timer, which means a hole that is never activated is removed
		// twelve seconds after spawning.
		if(!m_instantiated)
		{
			m_activate = false;
			m_activateTime = Time.time;
			
			m_transform.localScale = Vector3.zero;
			foreach(Renderer renderer in m_renderers)
			{
				renderer.materials[0].SetColor("_Color", Color.white);
			}
		}
		base.OnEnable();
	}

	public void Activate()
	{
		if(!m_activate)
		{
			// Pops from zero to a random size between 0.7 and 1 over 0.35 s, with a slight
			// overshoot.
			float scale = Random.Range(0.7f, 1.0f);
			Hashtable args = new Hashtable();
			args.Add("x", scale);
			args.Add("y", scale);
			args.Add("z", scale);
			args.Add("time", 0.35f);
			args.Add("easetype", "easeOutBack");
			iTween.ScaleTo(gameObject, args);

			if(null != m_activateSoundClip)
				AudioSystem.Instance.PlayEffect(m_activateSoundClip, m_transform.position);
						
			if(null != m_effectPrefab)
				ObjectPoolManager.PlayEffect(m_effectPrefab, m_transform.position, m_transform.rotation);

			m_activate = true;
		}
		
		float time = Time.time;
		// A hole that has already started fading is made opaque again, because this call restarts
		// the keep timer.
		if(0 < m_activateTime && KEEP_TIME <= time-m_activateTime)
		{
			foreach(Renderer renderer in m_renderers)
			{
				renderer.materials[0].SetColor("_Color", Color.white);
			}
		}
		m_activateTime = time;
	}

	protected override void Update()
	{
		base.Update();
		
		float time = Time.time;
		if(KEEP_TIME <= time-m_activateTime)
		{
			// The alpha falls linearly. If the last activation was at t=20, then at t=31 fadeTime
			// is 1 and alpha is 0.5, and at t=32 the hole returns to the pool.
			float fadeTime = time-m_activateTime-KEEP_TIME;
			
			if(FADE_TIME <= fadeTime)
			{
				m_activate = false;
				ImmDestroy();
			}
			else
			{
				foreach(Renderer renderer in m_renderers)
				{
					renderer.materials[0].SetColor("_Color", new Color(1, 1, 1, 1-(fadeTime/FADE_TIME)));
				}
			}
		}
	}
}
