/*
 * TnK-backed delegator. Initialization succeeds only when the plugin reports TnK ads available and
 * then a count above zero; otherwise OnInitFailed runs. Exchange withdraws TnK points and forwards
 * the withdrawn amount to the manager's OnSpendAdPoints.
 */
using UnityEngine;

public class TnKDelegator : AdvertiseDelegator
{
	public override void Initialize (AdvertiseManager manager, System.Action succesHandler, System.Action failedHandler)
	{
		base.Initialize(manager, succesHandler, failedHandler);
		
		MELDATOPluginManager.QueryAvailableTnkAd(OnTnKAdAvailable);
	}

	private void OnTnKAdAvailable(bool result)
	{
		if(true == result)
		{
			MELDATOPluginManager.QueryTnkAdvertiseCount(OnTnKAdAvailableCount);
		}
		else
		{
			OnInitFailed();
		}
	}

	private void OnTnKAdAvailableCount(int count)
	{
		if(0 < count)
		{
			OnInitSuccess();
		}
		else
		{
			OnInitFailed();
		}
	}
	
	public override bool ShowFeaturedAd()
	{
		MELDATOPluginManager.ShowTnKFeaturedAd();
		
		return true;
	}
	
	public override bool ShowAdList()
	{
		// Unlike ShowFeaturedAd, which always returns true, this returns the plugin's own result.
		return MELDATOPluginManager.ShowTnKAdList();
	}
	
	private void OnWithdrawPointsSuccess(int adPoints)
	{
		if(null != m_manager)
		{
			m_manager.OnSpendAdPoints(adPoints);
		}
	}
	
	public override void Exchange()
	{
		base.Exchange();

		// Only a success callback is passed here.
		MELDATOPluginManager.RequestWithdrawTnKPoints(OnWithdrawPointsSuccess);
	}
}
