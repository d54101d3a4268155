/*
 * Panel that shows the friend list and lets the player choose a partner, whose mannequin is shown
 * in the scene's HeroPreviewStage. OnActivate, when the network is reachable, creates the list
 * dialog, shows the current partner and requests the friend list. Server requests run in
 * coroutines that show a progress dialog and wait half a second first. Their success and failure
 * callbacks close the progress. Account-type and friend-list messages, heard while the panel is
 * enabled, request the list again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendsPanel : Panel
{
	public GameObject m_friendListDialogPrefab = null;
	public GameObject m_guideDialogPrefab = null;

	private FriendsListDialog m_friendListDialog = null;
	private HeroPreviewStage m_friendPreview = null;

	protected override void OnEnable()
	{
		base.OnEnable();

		// Listeners are added here and removed in OnDisable, so messages reach the panel only
		// while it is enabled.
		Messenger.AddListener(Message.MESSAGE_UPDATED_ACCOUNT_TYPE, OnUpdatedAccountType);
		Messenger.AddListener(Message.MESSAGE_UPDATE_FRIEND_LIST, OnUpdateFirnedList);
	}
	
	protected override void OnDisable()
	{
		// The list dialog is destroyed on every disable, and OnActivate creates a new one.
		if(null != m_friendListDialog)
		{
			Destroy(m_friendListDialog.gameObject);
			m_friendListDialog = null;
		}
		
		Messenger.RemoveListener(Message.MESSAGE_UPDATE_FRIEND_LIST, OnUpdateFirnedList);
		Messenger.RemoveListener(Message.MESSAGE_UPDATED_ACCOUNT_TYPE, OnUpdatedAccountType);

		base.OnDisable();
	}
	
	private void OnUpdateFirnedList()
	{
		StartCoroutine(RequestFriendList());
	}

	private void OnUpdatedAccountType()
	{
		StartCoroutine(RequestFriendList());
	}

	public override void OnActivate()
	{
		base.OnActivate();
		
		if(true == Torlatra.IsNetworkReachable())
		{
			// SetPartnerInfo uses this preview stage, so it may only run after this lookup.
			m_friendPreview = (HeroPreviewStage)FindObjectOfType(typeof(HeroPreviewStage));
			GameObject dialog = InstantiatePrefab(m_friendListDialogPrefab);
			if(null != dialog)
			{
				m_friendListDialog = dialog.GetComponent<FriendsListDialog>();
				m_friendListDialog.SetPanel(this);
				// Choosing a friend in the dialog calls OnSetPartner, which fetches that friend's
				// player info.
				m_friendListDialog.OnSetPartnerDelegate = OnSetPartner;
			}
			
			SetPartnerInfo(LocalPlayerInfo.Instance.PartnerInfo);

			OnUpdateFirnedList();
		}
		else
		{
			// Without a network, only the error is shown; its confirm callback returns to the
			// previous panel.
			SystemConfirmDialog.ShowMessage("NETWORK_ERROR_01", OnReturnToPreviousPanel);		// Network error
		}
	}
	
	public void ShowGuide()
	{
		if(null != m_guideDialogPrefab)
		{
			Instantiate(m_guideDialogPrefab);
		}
	}
	
	private void OnSelectedSetAccountInfo()
	{
		Messenger.Broadcast(Message.MESSAGE_SET_ACCOUNT_TYPE, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	private void OnFriendListSuccess()
	{
		SystemProgressDialog.CloseMessage();	// Hide progress
		
		if(null != m_friendListDialog)
		{
			m_friendListDialog.UpdateFriendsList();
		}
	}
	
	private void OnFriendListFailed(string message)
	{
		SystemProgressDialog.CloseMessage();	// Hide progress
		SystemConfirmDialog.ShowMessage(message); // Update failed
	}
	
	private IEnumerator RequestFriendList()
	{
		SystemProgressDialog.ShowMessage("SYSTEM_MESSAGE_FRIEND_LIST");	// Update friend list...
		yield return new WaitForSeconds(0.5f);

		// A false return is handled here by closing the progress after another half second; a true
		// return leaves closing to OnFriendListSuccess or OnFriendListFailed.
		if(false == Torlatra.Instance.RequestFriendList(OnFriendListSuccess, OnFriendListFailed))
		{
			yield return new WaitForSeconds(0.5f);
			SystemProgressDialog.CloseMessage();	// Hide progress
		}
	}
	
	private void SetPartnerInfo(PlayerInfo playerInfo)
	{
		// Remove previous remote mannequin in Bank.
		if(null != RemoteMannequin.Instance)
		{
			// Destroys the previous remote mannequin before a new one is generated, so the preview
			// is not left with two.
			Destroy(RemoteMannequin.Instance);
		}
		
		// Generate mannequin
		GameObject generatedMannequin = HeroGenerator.Instance.GenerateRemoteMannequin(playerInfo);
		if(null != generatedMannequin)
		{
			// Initialize preview
			m_friendPreview.SetMannequin(generatedMannequin, true);
		}
	}

	private void OnPartnerInfoSuccess(TorlatraUser friend)
	{
		// SetPartner returns null on failure, and then only the progress is closed.
		RemotePlayerInfo partnerInfo = LocalPlayerInfo.Instance.SetPartner(friend);
		if(null != partnerInfo)
		{
			// If no opposite member, Add!!
			if(false == LocalPlayerInfo.Instance.Partner.Equals(friend.pid))
			{
				LocalPlayerInfo.Instance.Partner = friend.pid;
				Torlatra.Instance.UpdateOptions();
			}

			SetPartnerInfo(partnerInfo);
		}

		SystemProgressDialog.CloseMessage();	// Hide progress
	}
	
	private void OnPartnerInfoFailed(string message)
	{
		SystemProgressDialog.CloseMessage();	// Hide progress
		SystemConfirmDialog.ShowMessage(message);
	}
	
	private IEnumerator RequestPartnerInfo(string partner)
	{
		SystemProgressDialog.ShowMessage("SYSTEM_MESSAGE_REQUEST_PARTNER_INFO");
		yield return new WaitForSeconds(0.5f);
		
		Torlatra.Instance.RequestSimplePlayerInfo(partner, OnPartnerInfoSuccess, OnPartnerInfoFailed);
	}

	private void OnSetPartner(TorlatraFriend friend)
	{
		// Passes only the friend's pid; the full info comes back through OnPartnerInfoSuccess.
		StartCoroutine(RequestPartnerInfo(friend.pid));
	}
}
