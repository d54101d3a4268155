/*
 * Simulates an ad provider. It reports init success half a second after Initialize, logs instead
 * of showing ads, and spends one ad point on each Exchange.
 */
using UnityEngine;

public class AdvertiseEditorDelegator : AdvertiseDelegator
{
	public override void Initialize(AdvertiseManager manager, System.Action succesHandler, System.Action failedHandler)
	{
		base.Initialize(manager, succesHandler, failedHandler);

		// Invoke finds the inherited protected method by name, so the manager becomes ready after
		// the delay, not during this call.
		Invoke("OnInitSuccess", 0.5f);
	}

  public override bool ShowFeaturedAd()
  {
    Debug.Log("SHOW FEATURED AD");

    return true;
  }

  public override bool ShowAdList()
  {
		Debug.Log("SHOW AD LIST");
    return true;
  }
  
	public override void Exchange()
	{
		base.Exchange();

		if (null != m_manager)
		{
			m_manager.OnSpendAdPoints(1);
		}
	}
}
