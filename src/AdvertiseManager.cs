/*
 * Lazily created singleton that fronts one of two ad-network delegators and turns the ad points
 * they report into in-game bucks. Awake picks the delegator from a MELDATOPluginManager check, and
 * Initialize passes the delegator's success or failure to the caller's handlers. IsReady is a
 * plain settable flag that Initialize does not touch, and ShowFeaturedAd, ShowAdList and Exchange
 * do nothing until it is true. An exchange runs Exchange, then the delegator, then
 * OnSpendAdPoints, then the Exchanging coroutine, then Torlatra.RequestAddMoney.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdvertiseManager : MonoBehaviour
{
	/// <summary>
	/// Reset to null in OnDestroy, so the next Instance read builds a fresh manager object.
	/// </summary>
	public static AdvertiseManager sInstance = null;
	public static AdvertiseManager Instance
	{
		get
		{
			if(null == sInstance)
			{
				// AddComponent runs Awake at once on this new active object, so the delegator is
				// attached before the instance is returned.
				GameObject gameObject = new GameObject("- ADVERTISE MANAGER -");
				if(null != gameObject)
				{
					sInstance = gameObject.AddComponent<AdvertiseManager>();
				}
			}
			return sInstance;
		}
	}
	
	private AdvertiseDelegator m_delegator = null;
	private bool m_isReady = false;
	public bool IsReady
	{
		get { return m_isReady; }
		set
		{
			m_isReady = value;
		}
	}
	public bool IsUpdated
	{
		get { return m_delegator.IsUpdated(); }
	}

	void Awake()
	{
		// The delegator type is fixed here once; both types are added as components on this same
		// GameObject.
		if(true == MELDATOPluginManager.IsRNTSVersion())
		{
			m_delegator = gameObject.AddComponent<TapjoyDelegator>();
		}
		else
		{
			m_delegator = gameObject.AddComponent<TnKDelegator>();
		}
		
		if(null != m_delegator)
		{
			Debug.Log("SET DELEGATOR - " + m_delegator.GetType().ToString());
		}

		// Keeps the manager, and the delegator component on the same object, alive across scene
		// loads.
		DontDestroyOnLoad(this);
	}
	
	void OnDestroy()
	{
		if(null != m_delegator)
		{
			// Lets the delegator unhook its plugin callbacks before the reference is dropped.
			m_delegator.Uninitialize();
			m_delegator = null;
		}
		
		sInstance = null;
	}
	
	System.Action m_initSuccessHandler = null;
	System.Action m_initFailedHandler = null;
	public void Initialize(System.Action successHandler, System.Action failedHandler)
	{
		// Each call replaces the handlers stored by an earlier call.
		m_initSuccessHandler = successHandler;
		m_initFailedHandler = failedHandler;
		if(null != m_delegator)
		{
			m_delegator.Initialize(this, OnInitDelegatorSuccess, OnInitDelegatorFailed);
		}
	}
	private void OnInitDelegatorSuccess()
	{
		if(null != m_initSuccessHandler) m_initSuccessHandler();
	}
	private void OnInitDelegatorFailed()
	{
		Debug.Log ("WARNING - FAILED TO INITIALIZE");
		if(null != m_initFailedHandler) m_initFailedHandler();
	}

	/// <summary>
	/// Buck balance taken just before RequestAddMoney, so the success handler can show the
	/// difference: 120 before and 150 after gives 30 converted bucks.
	/// </summary>
	int m_currentBuck = 0;
	private void OnExchangeSuccess()
	{
		// Close progress dialog
		SystemProgressDialog.CloseMessage();
		// Update buck count
		Messenger.Broadcast(Message.MESSAGE_UPDATE_BUCKS, MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast(Message.MESSAGE_EXCHANGE_BUCK_WITH_AD_POINTS_COMPLETED, MessengerMode.DONT_REQUIRE_LISTENER);
		
		// Confirm
		int convertedBucks = LocalPlayerInfo.Instance.Buck - m_currentBuck;
		string message = string.Format(TextManager.Instance.Get("SYSTEM_MESSAGE_EXCHANGE_POINTS_TO_BUCK"), convertedBucks);
		SystemConfirmDialog.ShowMessageIndirect(message);
	}
	private void OnExchangeFailed(string message)
	{
		// Close progress dialog
		SystemProgressDialog.CloseMessage();
		// Confirm
		SystemConfirmDialog.ShowMessage(message);
		Messenger.Broadcast(Message.MESSAGE_EXCHANGE_BUCK_WITH_AD_POINTS_COMPLETED, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	IEnumerator Exchanging(int adPoints)
	{
		SystemProgressDialog.ShowMessage("SYSTEM_MESSAGE_TNK_REWARD");
		// The progress dialog stays up for one second before the request is sent.
		yield return new WaitForSeconds(1.0f);	// Wait some seconds
		// Request exchange
		m_currentBuck = LocalPlayerInfo.Instance.Buck;
		Torlatra.Instance.RequestAddMoney("BUCK", adPoints, OnExchangeSuccess, OnExchangeFailed);
	}
	
	public void ExchangeAdPointsToBuck(int adPoints)
	{
		Debug.Log("EXCHANGE AD POINTS TO BUCK - AD POINTS: " + adPoints);
		
		// Zero or negative points start no coroutine and broadcast no completed message.
		if(0 < adPoints)
		{
			StartCoroutine(Exchanging(adPoints));
		}
	}
	
	public bool ShowFeaturedAd()
	{
		if(null != m_delegator && true == IsReady)
		{
			return m_delegator.ShowFeaturedAd();
		}
		
		return false;
	}
	
	public bool ShowAdList()
	{
		if(null != m_delegator && true == IsReady)
		{
			return m_delegator.ShowAdList();
		}
		
		return false;
	}
	
	// YOU SHOULD NEVER CALL THIS METHOD DIRECTLY.
	// THIS METHOD WILL BE CALLED IN PLUGIN DELEGATOR.
	// PLEASE DO NOT TOUCH TO USE THIS METHOD :)
	public void OnSpendAdPoints(int adPoints)
	{
		Debug.Log ("SPEND AD POINTS SUCCEEDED - POINTS: " + adPoints);
		// Hides the progress that Exchange showed before asking the delegator.
		MELDATOPluginManager.HideProgress();
		
		if(0 < adPoints)
		{
			ExchangeAdPointsToBuck(adPoints);
		}
	}
	
	// YOU SHOULD NEVER CALL THIS METHOD DIRECTLY.
	// THIS METHOD WILL BE CALLED IN PLUGIN DELEGATOR.
	// PLEASE DO NOT TOUCH TO USE THIS METHOD :)
	public void OnSpendAdPointsFailed()
	{
		Debug.Log ("SPEND AD POINTS FAILED");
		MELDATOPluginManager.HideProgress();
		// The completed message is still broadcast, so listeners waiting on an exchange can
		// finish.
		Messenger.Broadcast(Message.MESSAGE_EXCHANGE_BUCK_WITH_AD_POINTS_COMPLETED, MessengerMode.DONT_REQUIRE_LISTENER);

	}
	
	public void Exchange()
	{
		if(null != m_delegator && true == IsReady)
		{
			// This progress is hidden again by OnSpendAdPoints or OnSpendAdPointsFailed when the
			// delegator reports back.
			MELDATOPluginManager.ShowProgress();
			m_delegator.Exchange();
		}
	}
}
