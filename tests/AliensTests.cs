// The lobby's ALIENS tab, the alien encyclopedia (AliensPanel, AliensListDialog,
// AliensListItem, AliensDescDialog, AliensAbilityDialog): what is known of each alien comes from
// its DETECT_ achievement, which play advances (AchievementDelegatorForAliensInfo).
using System.Linq;
using ServerStandIn;
using UnityEngine;
using Xunit;

public class AliensTests : SocialTest
{
	/// <summary>The rows, once each has shown its name.</summary>
	static AliensListItem[] Listed()
	{
		return Rows<AliensListItem>().Where(r => !string.IsNullOrEmpty(Text(r, "NAME"))).ToArray();
	}

	void OpenEncyclopedia()
	{
		OpenTab("TAB_ALIENS", () => 5 == Listed().Length && null != Text("ALIENS_DESC_DIALOG(Clone)/TITLE"));
	}

	static string Described()
	{
		return string.Join(" | ", new[] { "ALIENS_DESC_DIALOG(Clone)/TITLE", "ALIENS_DESC_DIALOG(Clone)/DESC", "ALIENS_ABILITY_DIALOG(Clone)/ATK", "ALIENS_ABILITY_DIALOG(Clone)/HP", "ALIENS_ABILITY_DIALOG(Clone)/EXP" }.Select(Text));
	}

	static string Previewed()
	{
		return string.Join(",", GameObject.Find("OBJECT_PREVIEW_STAGE/PREVIEW_POSITION").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && Vector3.zero != t.localScale).Select(t => t.name));
	}

	[Fact]
	public void AlienStudiedInPlayShowsItsNameDescriptionAbilitiesAndModel()
	{
		// Two studies of the crawler were made before. In the campaign the crawlers that stepping on the
		// console wakes are met, and the gate it opens studies one of them; leaving the mission reports it.
		StartCampaign(p => p.achievements.Add(new AchievementRecord { id = "DETECT_CRAWLER", cur_point = 2, max_point = 3 }));
		Stand("CONSOLE");
		RunUntil(() => string.Format(Says("SYSTEM_ACQUIRED_ALIENS_INFO"), Says("CRAWLER_NAME")) == Text("NOTIFICATION(Clone)/TEXT"), 3, "a notice tells of the data");
		PlayCampaign();
		RunUntil(() => Me.achievements.Any(a => "DETECT_CRAWLER" == a.id && 3 == a.cur_point), 2, "the server keeps what is known");

		OpenEncyclopedia();
		AliensListItem[] rows = Listed();
		Assert.Equal("CRAWLER", Text(rows[0], "NAME"));
		Assert.Equal(Says("SYSTEM_ALIENS_INFO_COMPLETED"), Text(rows[0], "COST"));
		Assert.Equal(Says("SYSTEM_UNKNOWN"), Text(rows[1], "NAME"));
		RunUntil(() => "MODEL_CRAWLER(Clone)" == Previewed(), 2, "the crawler's model is shown");
		Assert.Equal("CRAWLER | A SMALL, FAST ALIEN THAT ATTACKS IN SWARMS. | ATTACK: 1 | HEALTH: 2 | EXP: 1", Described());
	}

	[Fact]
	public void UnknownAndHalfStudiedAliensShowPlaceholders()
	{
		EnterLobby(p => p.achievements.Add(new AchievementRecord { id = "DETECT_SPITTER", cur_point = 1, max_point = 3 }));
		OpenEncyclopedia();
		string unknown = Says("SYSTEM_UNKNOWN") + " | " + Says("SYSTEM_ALIENS_INFO_UNKNOWN") + " | ATTACK: ? | HEALTH: ? | EXP: ?";
		AliensListItem[] rows = Listed();
		Assert.Equal(new[] { Says("SYSTEM_UNKNOWN"), "SPITTER", Says("SYSTEM_UNKNOWN"), Says("SYSTEM_UNKNOWN"), Says("SYSTEM_UNKNOWN") }, rows.Select(r => Text(r, "NAME")));
		Assert.Equal(new[] { "0/3", "1/3", "0/3", "0/3", "0/3" }, rows.Select(r => Text(r, "COST")));
		Assert.Equal(unknown, Described());
		RunUntil(() => "DEFAULT_OBJECT" == Previewed(), 2, "the unknown model is shown");

		Press(rows[1], "SELECT");
		RunUntil(() => "MODEL_SPITTER(Clone)" == Previewed(), 2, "the spitter's model is shown");
		Assert.Equal(unknown, Described());
	}
}
