/*
 * Floats a health bar over a creature on screen. Each LateUpdate refreshes the fill when health
 * changes and moves the bar to the creature's projected screen position plus an offset.
 */
using UnityEngine;

public class HPStatusBar : MonoBehaviour
{
	public UIProgressBar	m_progressBar;
	
	private Creature		m_creature;
	private Transform		m_transform;

	private int				m_curValue;

	private Vector3			m_offset = Vector3.zero;
	
	private void Awake()
	{
		m_transform	= transform;

		m_progressBar = GetComponent<UIProgressBar>();
	}

	public void SetCreature( Creature creature, Vector3 offset )
	{
		m_creature	= creature;
		m_offset	= offset;
	}

	private void OnEnable()
	{
		// Resetting on enable makes the next LateUpdate refresh the fill, unless health is also
		// zero.
		m_curValue	= 0;
	}

	private void LateUpdate()
	{
		if ( null == UIGenerator.Instance )
			return;

		if ( null == m_creature )
			return;

		if ( m_curValue != m_creature.CurHealthPoint )
		{
			m_curValue = m_creature.CurHealthPoint;
			m_progressBar.Value = (float)m_curValue / (float)m_creature.MaxHealthPoint;
		}

		if ( m_offset.Equals( Vector3.zero ) && null != m_creature.m_renderer )
		{
			// A zero offset is replaced by 1.5 times the renderer's height, so a creature 2 units
			// tall gets the bar 3 units above its pivot. The offset stays zero until a renderer is
			// present.
			m_offset = new Vector3( 0f, ( m_creature.m_renderer.bounds.max.y - m_creature.m_renderer.bounds.min.y ), 0f ) * 1.5f;
		}

		Vector3 position = UIGenerator.Instance.WorldToScreenPosition( m_creature.m_transform.position + m_offset );

		position.z = 50f;
		
		m_transform.position = position;
		m_transform.rotation = Quaternion.identity;
	}
}
