// The ads (AdvertiseManager with the TnK delegator), the messenger recommendation
// (KakaoTalkDialog) and the salary (PaySystemDialog), from the lobby.
using System;
using Xunit;

public class AdsAndPayTests : LobbyTest
{
	[Fact]
	public void AdPointsTheRecommendationAndTheSalaryArePaidOnTheServer()
	{
		EnterLobbyWithoutEvent();
		Assert.Contains("showTnKFeaturedAd()", Phone.Device.Calls);
		int bucks = Me.archive.buck, coins = Me.archive.coin;

		// The player completes an offer of 30 points on the ad list; back in the game they become bucks.
		Phone.Device.TnKOfferPoints = 30;
		TapWhenReady("TNK");
		RunUntil(() => SystemConfirmDialog.Instance != null, 5, "the ad points exchanged");
		Assert.Equal(bucks + 30, Me.archive.buck);
		Assert.Equal(string.Format(TextOf("SYSTEM_MESSAGE_EXCHANGE_POINTS_TO_BUCK"), 30), SystemConfirmDialog.Instance.m_message.Text);
		TapWhenReady("OK");

		TapWhenReady("RECOMMEND");
		RunUntil(() => Text("TOP_FRAME/BUCKS") == N(bucks + 35) && !Shown<KakaoTalkDialog>(), 5, "the recommendation reward");
		Assert.Equal(DateTime.Today, Me.recommended_day.Date);

		TapWhenReady("RECEIVE");
		RunUntil(() => Text("TOP_FRAME/COINS") == N(coins + 100), 3, "the salary");
		Assert.Equal(coins + 100, Me.archive.coin);
		Assert.False(Pressable("RECEIVE"));
		Assert.StartsWith("01:59:", Text("PAY_SYSTEM_DIALOG/TIME"));
	}

	[Fact]
	public void ASalaryNotDueAndASecondRecommendationThatDayAreRefused()
	{
		EnterLobbyAfter(p => { p.confirmed_events.Add("EV0001"); p.archive.payday = DateTime.Now.AddHours(-1); p.recommended_day = DateTime.Now.AddHours(-1); });
		int bucks = Me.archive.buck, coins = Me.archive.coin;
		Assert.False(Pressable("RECEIVE"));
		Assert.StartsWith("59:", Text("PAY_SYSTEM_DIALOG/TIME"));

		TapWhenReady("RECOMMEND");
		RunUntil(() => !Shown<KakaoTalkDialog>(), 5, "the recommendation answered");
		Assert.Equal(bucks, Me.archive.buck);
		Assert.Equal(N(bucks), Text("TOP_FRAME/BUCKS"));
		Assert.Equal(coins, Me.archive.coin);
	}
}
