/*
 * Tapjoy-backed delegator. Initialize subscribes to the plugin's static events and asks Tapjoy to
 * connect; the connect callbacks end initialization. Featured ads and the offer list are shown
 * through plugin calls. Exchange chains three steps: get points, spend all queried points, then
 * report the spent amount to AdvertiseManager.OnSpendAdPoints. A failure at either step calls
 * OnSpendAdPointsFailed.
 */
using UnityEngine;
using System.Collections.Generic;

public class TapjoyDelegator : AdvertiseDelegator
{
	private const string TAPJOY_ANDROID_APPLICATION_ID = "YOUR_TAPJOY_ANDROID_APPLICATION_ID";
	private const string TAPJOY_ANDROID_SECRET_KEY = "YOUR_TAPJOY_ANDROID_SECRET_KEY";
	private const string TAPJOY_IOS_APPLICATION_ID = "YOUR_TAPJOY_IOS_APPLICATION_ID";
	private const string TAPJOY_IOS_SECRET_KEY = "YOUR_TAPJOY_IOS_SECRET_KEY";

	/// <summary>
	/// Amount set from QueryTapPoints just before spending, then reported to the manager when the
	/// spend succeeds.
	/// </summary>
	private int m_tapjoyRequestedSpendPoints = 0;
	
	public override void Initialize (AdvertiseManager manager, System.Action succesHandler, System.Action failedHandler)
	{
		base.Initialize(manager, succesHandler, failedHandler);
		
		// Add Tapjoy plugin.
		gameObject.AddComponent<TapjoyPlugin>();

		// Init Tapjoy Things
		if(RuntimePlatform.Android == Application.platform)
		{
			// On Android, attaches the current thread to the JVM before the plugin's calls go
			// through JNI.
			AndroidJNI.AttachCurrentThread();
		}
			
		// These are static plugin events, so Uninitialize must remove the same handlers.
		TapjoyPlugin.connectCallSucceeded += tapjoyHandleTapjoyConnectSuccess;
		TapjoyPlugin.connectCallFailed += tapjoyHandleTapjoyConnectFailed;
		TapjoyPlugin.getFullScreenAdSucceeded += tapjoyHandleGetFullScreenAdSucceeded;
		TapjoyPlugin.getFullScreenAdFailed += tapjoyHandleGetFullScreenAdFailed;
		TapjoyPlugin.getTapPointsSucceeded += tapjoyHandleGetTapPointsSucceeded;
		TapjoyPlugin.getTapPointsFailed += tapjoyHandleGetTapPointsFailed;
		TapjoyPlugin.spendTapPointsSucceeded += tapjoyHandleSpendTapPointsSucceeded;
		TapjoyPlugin.spendTapPointsFailed += tapjoyHandleSpendTapPointsFailed;
		TapjoyPlugin.viewClosed += tapjoyHandleViewClosed;
		TapjoyPlugin.showOffersFailed += tapjoyHandleShowOffersFailed;

		// On platforms other than Android and iOS no connect request is made here.
		if(RuntimePlatform.Android == Application.platform)
		{
			TapjoyPlugin.RequestTapjoyConnect(TAPJOY_ANDROID_APPLICATION_ID, TAPJOY_ANDROID_SECRET_KEY);
		}
		else if(RuntimePlatform.IPhonePlayer == Application.platform)
		{
			Dictionary<string, string> iosFlags = new Dictionary<string, string>();
			iosFlags.Add("TJC_OPTION_COLLECT_MAC_ADDRESS", "1");
            TapjoyPlugin.RequestTapjoyConnect(TAPJOY_IOS_APPLICATION_ID, TAPJOY_IOS_SECRET_KEY, iosFlags);
		}
		// Set display ad.
		TapjoyPlugin.SetDisplayAdSize(TapjoyDisplayAdSize.SIZE_320X50);
		// Places the banner at x 5 and y Screen.height - 55, e.g. 905 on a 960-pixel-high screen,
		// so the 50-pixel-high banner ends 5 pixels short of Screen.height.
		TapjoyPlugin.MoveDisplayAd(5, Screen.height - 55);
	}

	public override void Uninitialize()
	{		
		TapjoyPlugin.connectCallSucceeded -= tapjoyHandleTapjoyConnectSuccess;
		TapjoyPlugin.connectCallFailed -= tapjoyHandleTapjoyConnectFailed;
		TapjoyPlugin.getFullScreenAdSucceeded -= tapjoyHandleGetFullScreenAdSucceeded;
		TapjoyPlugin.getFullScreenAdFailed -= tapjoyHandleGetFullScreenAdFailed;
		TapjoyPlugin.getTapPointsSucceeded -= tapjoyHandleGetTapPointsSucceeded;
		TapjoyPlugin.getTapPointsFailed -= tapjoyHandleGetTapPointsFailed;
		TapjoyPlugin.spendTapPointsSucceeded -= tapjoyHandleSpendTapPointsSucceeded;
		TapjoyPlugin.spendTapPointsFailed -= tapjoyHandleSpendTapPointsFailed;
		TapjoyPlugin.viewClosed -= tapjoyHandleViewClosed;
		TapjoyPlugin.showOffersFailed -= tapjoyHandleShowOffersFailed;
		
		base.Uninitialize();
	}

	public override bool ShowFeaturedAd()
	{
		TapjoyPlugin.ShowDisplayAd();
		// Returns true at once; the full-screen ad is shown later, from the fetch-success
		// callback.
		TapjoyPlugin.GetFullScreenAd();
		
		return true;
	}
	
	public override bool ShowAdList()
	{
		TapjoyPlugin.ShowOffers();
		
		return true;
	}
	
	public override void Exchange()
	{
		base.Exchange();
		
		// First step of the exchange chain; it continues in tapjoyHandleGetTapPointsSucceeded.
		TapjoyPlugin.GetTapPoints();
	}

	// Called by teh TapjoyPlugin when the Connect call succeeds.
	private void tapjoyHandleTapjoyConnectSuccess()
	{
		OnInitSuccess();
	}

	// Called by teh TapjoyPlugin when the Connect call fails.
	private void tapjoyHandleTapjoyConnectFailed()
	{
		OnInitFailed();
	}

	// Called by teh TapjoyPlugin when Get Full Screen succeeds.
	private void tapjoyHandleGetFullScreenAdSucceeded()
	{
		Debug.Log("TAPJOY GET FULL SCREEN AD SUCCEEDED");
		
		// Sets the flag that AdvertiseManager.IsUpdated reads through the delegator.
		m_isUpdated = true;
		TapjoyPlugin.ShowFullScreenAd();
	}

	// Called by the TapjoyPlugin when Get Full Screen call fails.
	private void tapjoyHandleGetFullScreenAdFailed()
	{
		Debug.Log("TAPJOY GET FULL SCREEN AD FAILED");
	}

	private void tapjoyHandleGetTapPointsSucceeded(int points)
	{
		// The spend amount comes from QueryTapPoints, not from the callback's points argument.
		m_tapjoyRequestedSpendPoints = TapjoyPlugin.QueryTapPoints();
		TapjoyPlugin.SpendTapPoints(m_tapjoyRequestedSpendPoints);
	}
	
	private void tapjoyHandleGetTapPointsFailed()
	{
		if(null != m_manager)
		{
			m_manager.OnSpendAdPointsFailed();
		}
	}

	private void tapjoyHandleSpendTapPointsSucceeded(int points)
	{
		if(null != m_manager)
		{
			// Reports the stored spend amount, not the callback's points argument.
			m_manager.OnSpendAdPoints(m_tapjoyRequestedSpendPoints);
		}
	}
	
	private void tapjoyHandleSpendTapPointsFailed()
	{
		if(null != m_manager)
		{
			m_manager.OnSpendAdPointsFailed();
		}
	}

	// Called by the TapjoyPlugin when a view has closed
	private void tapjoyHandleViewClosed(TapjoyViewType viewType)
	{
		Debug.Log("TAPJOY VIEW CLOSED - VIEW TYPE: " + viewType.ToString());
		
		// Closing any Tapjoy view also marks the delegator as updated.
		m_isUpdated = true;
	}

	public void tapjoyHandleShowOffersFailed()
	{
		Debug.Log("HandleShowOffersFailed");
	}
}
