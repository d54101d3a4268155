/*
 * Lets the player pick a sign-in type, records the choice and closes. The choice is passed to the
 * handler once the close tween ends. The dialog can be dismissed by the back key only inside the
 * SituationRoom scene; elsewhere, the quit action exits the application.
 */
using System;
using UnityEngine;

public class InitAccountDialog : Dialog
{
	private Action<Torlatra.AuthType> m_handler;

	private Torlatra.AuthType	m_accountType = Torlatra.AuthType._UNKNOWN;
	
	protected override void Awake()
	{
		base.Awake();

		m_isColseable = Scene.CurInstance is SituationRoom;
	}

	public void SetHandler( Action<Torlatra.AuthType> handler )
	{
		m_handler = handler;
	}
	
	protected override void OnClosed()
	{
		if ( Torlatra.AuthType._UNKNOWN != m_accountType )
		{
			// Closing with no selection, for example via the back key, skips the handler.
			m_handler(m_accountType);
		}
		
		base.OnClosed();
	}

	private void OnSelectedFacebook()
	{
		m_accountType = Torlatra.AuthType.FACEBOOK;

		Close();
	}

	private void OnSelectedTwitter()
	{
		m_accountType = Torlatra.AuthType.TWITTER;

		Close();
	}

	private void OnSelectedTorlatra()
	{
		m_accountType = Torlatra.AuthType.TORLATRA;

		Close();
	}

	private void OnUseGuest()
	{
		m_accountType = Torlatra.AuthType.GUEST;

		Close();
	}

	private void OnSelectedGuest()
	{
		// Guest sign-in asks for confirmation first; only the confirm callback sets the type.
		SystemSelectDialog.ShowMessage( "AUTHENTICATION_GUEST_MESSAGE_01", OnUseGuest, null );
	}
	
	private void OnSelectedQuit()
	{
		if (Scene.CurInstance is SituationRoom)
		{
			Close();
		}
		else
		{
			Application.Quit();
		}
	}
}
