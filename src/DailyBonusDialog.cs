/*
 * Shows daily visit bonuses. Every day is greyed out except the one matching the visit count,
 * which is highlighted. The situation room is asked to grant the reward when the dialog closes.
 */
using UnityEngine;

public class DailyBonusDialog : Dialog
{
	public UIRadioBtn[]		m_dayButtons;
	public exSprite[]		m_dayIcons;
	public TextMeshController[]	m_dayTextArray;

	private SituationRoom	m_situationRoom;

	public static bool IsAvailable()
	{
		// Available for the first five visits, as long as no visit reward has been recorded.
		if ( 5 >= Torlatra.Instance.VisitCount && 0 == Torlatra.Instance.VisitReward )
			return true;

		return false;
	}

	public void Initialize( SituationRoom situationRoom )
	{
		m_situationRoom = situationRoom;
	}
	
	protected override void Start()
	{
		base.Start();
		
		foreach ( exSprite icon in m_dayIcons )
		{
			icon.color = new Color( 0.3f, 0.3f, 0.3f );
		}
		
		foreach ( TextMeshController text in m_dayTextArray )
		{
			text.SetColor( Color.gray );
		}
		
		foreach ( UIRadioBtn button in m_dayButtons )
		{
			button.controlIsEnabled = false;
		}

		// A visit count of 3 highlights index 2. Counts beyond the button array highlight nothing.
		if ( (Torlatra.Instance.VisitCount - 1) < m_dayButtons.Length )
		{
			int index = Torlatra.Instance.VisitCount - 1;
					
			m_dayTextArray[index].SetColor( Color.yellow );
			m_dayButtons[index].Value = true;
			m_dayIcons[index].color = Color.white;
		}
	}
	
	protected override void OnClosed()
	{
		if ( null != m_situationRoom )
		{
			m_situationRoom.CollectDailyReward( Torlatra.Instance.VisitCount );
		}
		
		base.OnClosed();
	}
	
	private void OnSelectedConfirm()
	{
		Close();
	}
}
