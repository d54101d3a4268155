// The lobby's ACHIEVE tab (AchievePanel, AchievementListDialog, AchievementListItem) with
// the progress play reports (AchievementManager, AchievementDelegator) and the rewards it pays.
// SocialTest holds what the ACHIEVE, FRIENDS and ALIENS tab tests share.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ServerStandIn;
using UnityEngine;
using Xunit;

public abstract class SocialTest : GameTest
{
	/// <summary>Taps a lobby tab (again each second: a tap while the door still opens is lost) until it shows.</summary>
	protected void OpenTab(string tab, Func<bool> shown)
	{
		int frame = 0;
		RunUntil(() => { if (0 == frame++ % 30) EZGUIHost.Tap(tab); return shown(); }, 15, tab + " shows its contents");
	}

	/// <summary>The text shown by an active text object whose path ends so, without colour tags.</summary>
	protected static string Text(string pathEnd)
	{
		return Plain(UnityEngine.Object.FindObjectsOfType<TextMesh>().FirstOrDefault(t => t.gameObject.activeInHierarchy && ("/" + EZGUIHost.PathOf(t.gameObject)).EndsWith("/" + pathEnd)));
	}

	/// <summary>The text of a list row's child, or null when it is hidden.</summary>
	protected static string Text(Component row, string child)
	{
		Transform t = row.transform.Find(child);
		return null == t || !t.gameObject.activeInHierarchy ? null : Plain(t.GetComponent<TextMesh>());
	}

	static string Plain(TextMesh mesh)
	{
		return null == mesh ? null : Regex.Replace(mesh.text, "</?color[^>]*>", "");
	}

	protected static bool Shown(Component row, string child)
	{
		Transform t = row.transform.Find(child);
		return null != t && t.gameObject.activeInHierarchy;
	}

	/// <summary>The rows of a list in their order.</summary>
	protected static T[] Rows<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType<T>().Where(r => r.gameObject.activeInHierarchy).OrderByDescending(r => r.transform.position.y).ToArray();
	}

	/// <summary>Taps a control once its dialog has made it pressable.</summary>
	protected void TapWhenReady(string control)
	{
		RunUntil(() => EZGUIHost.ActiveControls().Any(c => c.name == control && c.Pressable), 2, control + " can be tapped");
		Tap(control);
	}

	/// <summary>Taps a control of one list row.</summary>
	protected void Press(Component row, string control)
	{
		AutoSpriteControlBase button = row.transform.Find(control).GetComponent<AutoSpriteControlBase>();
		RunUntil(() => button.Pressable, 1, control + " can be tapped");
		button.Press();
		Engine.Frame();
	}

	protected static string Says(string textId) { return TextManager.Instance.Get(textId); }
}

public class AchievementTests : SocialTest
{
	static AchievementListItem Row(string desc)
	{
		return Rows<AchievementListItem>().SingleOrDefault(r => desc == Text(r, "DESC"));
	}

	/// <summary>How many rows the list shows (once each has shown its description).</summary>
	static int Listed()
	{
		return Rows<AchievementListItem>().Count(r => !string.IsNullOrEmpty(Text(r, "DESC")));
	}

	static AchievementRecord Record(PlayerRecord player, string id)
	{
		return player.achievements.Find(a => a.id == id);
	}

	[Fact]
	public void DevicesOperatedInPlayCompleteAnAchievementWhoseRewardIsPaid()
	{
		// Four devices were operated before; the campaign's console is the fifth, reported as the mission is left.
		StartCampaign(p => p.achievements.Add(new AchievementRecord { id = "ACH_DEVICE_01", cur_point = 4, max_point = 5 }));
		PlayCampaign();
		RunUntil(() => 5 == Record(Me, "ACH_DEVICE_01").cur_point, 2, "the server keeps the progress");

		OpenTab("TAB_ACHIEVE", () => 8 == Listed());
		AchievementListItem row = Row("OPERATE 5 DEVICES.");
		Assert.Equal("5 / 5", Text(row, "POINT"));
		Assert.Equal("300", Text(row, "COLLECT/REWARD"));
		Assert.True(Shown(row, "COLLECT/COIN") && !Shown(row, "COLLECT/BUCK") && !Shown(row, "LOCK") && !Shown(row, "COVER"));
		Assert.Equal("0 / 10", Text(Row("RECOVER 10 ID TAGS."), "POINT"));
		Assert.True(Shown(Row("RECOVER 10 ID TAGS."), "COVER"));

		int coins = Me.archive.coin, earned = Record(Me, "ACH_COIN_01").cur_point;
		Press(row, "COLLECT");
		RunUntil(() => coins + 300 == Me.archive.coin && 1 == Record(Me, "ACH_DEVICE_01").reward, 3, "the reward is paid on the server");
		RunUntil(() => null != Row("OPERATE 5 DEVICES.") && Shown(Row("OPERATE 5 DEVICES."), "COLLECTED"), 2, "the row shows the reward collected");
		Assert.False(Shown(Row("OPERATE 5 DEVICES."), "COLLECT"));
		Assert.Equal((coins + 300).ToString("N0"), Text("TOP_FRAME/COINS"));
		// The coins the reward brought count for the coin achievement.
		Assert.Equal(earned + 300 + " / 10000", Text(Row("EARN 10,000 COINS."), "POINT"));
		RunUntil(() => earned + 300 == Record(Me, "ACH_COIN_01").cur_point, 2, "the coin progress is reported");
	}

	[Fact]
	public void CompletedFilterListsOnlyRewardsToCollectAndAPaidRewardStaysPaid()
	{
		EnterLobby(p =>
		{
			p.achievements.Add(new AchievementRecord { id = "ACH_LEVEL_05", cur_point = 5, max_point = 5 });
			p.achievements.Add(new AchievementRecord { id = "ACH_TAG_01", cur_point = 10, max_point = 10, reward = 1 });
			p.achievements.Add(new AchievementRecord { id = "ACH_KILL_BUG", cur_point = 40, max_point = 100 });
		});
		OpenTab("TAB_ACHIEVE", () => 8 == Listed());
		Assert.NotNull(GameObject.Find("TABS/ACHIEVE_NOTI"));
		Assert.True(Shown(Row("RECOVER 10 ID TAGS."), "COLLECTED") && !Shown(Row("RECOVER 10 ID TAGS."), "COLLECT"));
		Assert.Equal("40 / 100", Text(Row("KILL 100 BUG ALIENS."), "POINT"));
		Assert.True(Shown(Row("KILL 100 BUG ALIENS."), "LOCK"));

		Tap("FILTER_COMPLETED");
		RunUntil(() => 1 == Listed(), 2, "only the reward to collect is listed");
		AchievementListItem row = Row("REACH LEVEL 5.");
		Assert.True(Shown(row, "COLLECT/BUCK") && !Shown(row, "COLLECT/COIN"));
		Press(row, "COLLECT");
		RunUntil(() => 0 == Listed(), 3, "the collected reward leaves the list");
		Assert.Equal(15, Me.archive.buck);
		Assert.Null(GameObject.Find("TABS/ACHIEVE_NOTI"));

		Restart();
		SignIn();
		OpenTab("TAB_ACHIEVE", () => 8 == Listed());
		Assert.True(Shown(Row("REACH LEVEL 5."), "COLLECTED"));
		Tap("FILTER_COMPLETED");
		RunUntil(() => 0 == Listed(), 2, "nothing is left to collect");
		Tap("FILTER_ALL");
		RunUntil(() => 8 == Listed(), 2, "all achievements are listed again");
		Assert.Equal(15, Me.archive.buck);
	}
}
