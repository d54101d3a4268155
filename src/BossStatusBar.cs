/*
 * Mirrors a target creature's health as a fraction on a child progress bar. The bar is refreshed
 * in LateUpdate only when the health value changes, and SetTarget resets the cached value.
 */
using UnityEngine;

public class BossStatusBar : InteractiveFrame
{
	public UIProgressBar	m_progressBar;
	
	private Creature		m_creature;
	
	private int				m_curValue;
	
	protected override void Awake()
	{
		base.Awake();
		
		m_progressBar = GetComponentInChildren<UIProgressBar>();
	}

	private void LateUpdate()
	{
		if ( null == m_creature )
			return;

		if ( m_curValue != m_creature.CurHealthPoint )
		{
			m_curValue = m_creature.CurHealthPoint;
			m_progressBar.Value = (float)m_curValue / (float)m_creature.MaxHealthPoint;
		}
	}

	public void SetTarget( Creature creature )
	{
		m_creature	= creature;
		m_curValue	= 0;
	}
}
