/*
 * Ties a level number and a callback to one list row; when the child radio button becomes
 * selected, it passes the level and itself to the callback. Deselection, a missing callback and a
 * missing button are ignored.
 */
using UnityEngine;

public class LevelListItem : MonoBehaviour
{
	private int m_level;
	private MissionLevelSelectedDelegate m_delegate;
	private UIRadioBtn m_radioButton;
	
	void Start()
	{
		m_radioButton = this.GetComponentInChildren<UIRadioBtn>();
		if (null != m_radioButton)
		{
			m_radioButton.SetValueChangedDelegate(OnChanged);
		}
	}
	
	public void Initialize(int level, MissionLevelSelectedDelegate del)
	{
		m_level = level;
		m_delegate = del;
	}
	
	public void OnChanged(IUIObject obj)
	{
		if (null != m_delegate && null != m_radioButton)
		{
			if (true == m_radioButton.Value)
				m_delegate(m_level, this);
		}
	}
}
