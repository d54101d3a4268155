/*
 * Dialog that listens for the completed-exchange message while it exists, invokes Show one second
 * after Start, and opens the ad list through AdvertiseManager when the recommend option is
 * selected.
 */
using UnityEngine;

public class AdvertiseSolutionDialog : InteractiveFrame
{
	public UIButton m_tnkButton;
	private int m_befBuck = 0;

	protected override void Start()
	{
		base.Start();

		Messenger.AddListener(Message.MESSAGE_EXCHANGE_BUCK_WITH_AD_POINTS_COMPLETED, OnExchangeCompleted);
		Invoke("Show", 1.0f);
	}
	
	protected override void OnDestroy()
	{
		Messenger.RemoveListener(Message.MESSAGE_EXCHANGE_BUCK_WITH_AD_POINTS_COMPLETED, OnExchangeCompleted);
		base.OnDestroy();
	}

	private void OnSelectedRecommend()
	{
		AdvertiseManager.Instance.ShowAdList();
	}

	private void OnExchangeCompleted()
	{
	}
}
