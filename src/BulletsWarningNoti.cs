/*
 * Turns on the child TextTyping only after the frame finishes showing, so typing starts once the
 * frame is visible.
 */
using UnityEngine;

public class BulletsWarningNoti : InteractiveFrame
{
	public TextTyping m_text;

	protected override void Awake()
	{
		base.Awake();

		m_text = GetComponentInChildren<TextTyping>();
	}
	
	protected override void OnCompletedShow()
	{
		base.OnCompletedShow();
		
		m_text.enabled = true;
	}
}
