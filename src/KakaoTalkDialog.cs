/*
 * Appears one second after Start and offers a recommend action through the plugin. After a
 * recommend call that returned true, the next resume from pause requests the reward from Torlatra.
 * On success the recommend date is stored and a bucks update is broadcast, and either result hides
 * the dialog.
 */
using UnityEngine;

public class KakaoTalkDialog : InteractiveFrame
{
    public UIButton m_recommendButton;

    private bool m_recommendToFriends = false;

    public static bool IsAvailable()
    {
		// Available once 24 hours have passed since the stored latest recommend date.
		return LocalPlayerInfo.Instance.GetLatestRecommendDate().AddHours(24) <= System.DateTime.Now;
    }

    protected override void Start()
    {
        base.Start();

		Invoke("Show", 1.0f);
	}

    void OnRecommendSuccess(System.DateTime dateTime)
    {
        SystemProgressDialog.CloseMessage();

        LocalPlayerInfo.Instance.SetLatestRecommendDate(dateTime);
        Messenger.Broadcast(Message.MESSAGE_UPDATE_BUCKS, MessengerMode.DONT_REQUIRE_LISTENER);
		Hide();
    }

    void OnRecommendFailed(string error)
    {
        SystemProgressDialog.CloseMessage();
		Hide();
    }

    void _RequestRecommendReward()
    {
		Torlatra.Instance.RequestRecommend(OnRecommendSuccess, OnRecommendFailed);
    }

    void RequestRecommendReward()
    {
        SystemProgressDialog.ShowMessage("SYSTEM_MESSAGE_KAKAOTALK_REWARD");

        Invoke("_RequestRecommendReward", 0.5f);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("APPLICATION PAUSE - " + pauseStatus.ToString());
        // Unity passes false when the app resumes; the reward is requested only after a recommend
        // call returned true.
        if (pauseStatus == false && m_recommendToFriends == true)
        {
            RequestRecommendReward();
        }
    }

    void OnSelectedRecommend()
    {
        m_recommendButton.controlIsEnabled = false;

        if (MELDATOPluginManager.RecommendToKakaoFriends() == true)
        {
            m_recommendToFriends = true;
        }
    }
}
