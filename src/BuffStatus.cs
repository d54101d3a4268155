/*
 * Shows a buff icon that pops onto a creature, fades as the buff nears expiry, then shrinks and
 * returns to the object pool. Activate parents the icon to the creature and scales it up with
 * iTween. LateUpdate keeps it upright and sets the material alpha from the buff's elapsed
 * fraction. Inactivate scales it down and pools it after the same 0.35 seconds.
 */
using UnityEngine;
using System.Collections;

public class BuffStatus : MonoBehaviour
{
	public string	m_name;
	
	private Creature		m_creature;
	private Buff			m_buff;

	private Transform		m_transform;
	private Animation		m_animation;

	private Material		m_material;
	private Color			m_defColor = Color.white;
		
	private Color			m_materialColor = Color.white;

	private void Awake()
	{
		m_transform = transform;
		
		m_animation = animation;

		Renderer renderer = GetComponentInChildren<Renderer>();
		
		if ( null != renderer )
		{
			// Reading renderer.material gives this object its own material instance, so alpha
			// changes affect only this icon.
			m_material = renderer.material;
			m_defColor = m_material.GetColor("_Color");
		}
	}

	private void OnEnable()
	{
		m_transform.localScale = Vector3.zero;
	}
	
	private void LateUpdate()
	{
		if ( null == m_creature )
			return;

		if ( null == m_buff )
			return;

		m_transform.rotation = Quaternion.identity;

		if ( null != m_material )
		{
			float currentTime	= Time.time;
			float progress		= Mathf.Min( 1f, ( currentTime - m_buff.ActivatedTime ) / m_buff.m_duration );

			if ( 0.7f >= progress )
			{
				m_materialColor.a = 1f;
			}
			else
			{
				// Alpha stays full until 70% of the duration, then falls linearly with a floor of
				// 0.5. For example, progress 0.8 gives about 0.667, and from 0.85 on the alpha
				// stays at 0.5.
				m_materialColor.a = Mathf.Max( 0.5f, 1f - (progress - 0.7f) / 0.3f );
			}
			
			m_material.SetColor( "_Color", m_materialColor );
		}
	}

	private void _Destroy()
	{
		// Detached from the creature before it goes back to the pool.
		m_transform.parent = null;

		ObjectPoolManager.Destroy( gameObject );
	}

	public void Activate( Creature creature, Buff buff )
	{
		m_creature	= creature;
		m_buff		= buff;
		
		m_transform.parent		= creature.m_transform;
		m_transform.localPosition	= new Vector3( 0f, 0.1f, 0f );
		m_transform.localScale	= Vector3.zero;
		
		m_materialColor			= m_defColor;

		Hashtable hash;
		
		// scaling
		hash = new Hashtable();
		hash.Add( "x", 1f );
		hash.Add( "y", 1f );
		hash.Add( "z", 1f );
		hash.Add( "time", 0.35f );
		hash.Add( "easetype", "easeOutBack" );

		iTween.ScaleTo( gameObject, hash );

		m_animation.Play();
	}
	
	public void Inactivate()
	{
		m_animation.Stop();
		
		Hashtable hash;
		
		// scaling
		hash = new Hashtable();
		hash.Add( "x", 0f );
		hash.Add( "y", 0f );
		hash.Add( "z", 0f );
		hash.Add( "time", 0.35f );
		hash.Add( "easetype", "easeInBack" );

		iTween.ScaleTo( gameObject, hash );
		
		Invoke( "_Destroy", 0.35f );
	}
}
