// The rules the data tables are read by: the text column of the phone's language, when a scene is
// open to the player, and what an upgrade grade costs, its chance and its bonus.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataRuleTests : GameTest
{
	[Fact]
	public void TextsFollowThePhoneLanguageAndFallBackToEnglish()
	{
		Engine.SystemLanguage = SystemLanguage.Korean;
		Assert.Equal("서버에 접속하는 중입니다...", TextManager.Instance.Get("SYSTEM_CONNECTION"));

		// The table has no French column.
		Engine.SystemLanguage = SystemLanguage.French;
		TextManager.Instance.Reload();
		Assert.Equal("CONNECTING TO THE SERVER...", TextManager.Instance.Get("SYSTEM_CONNECTION"));
		Assert.Equal("NO_SUCH_TEXT", TextManager.Instance.Get("NO_SUCH_TEXT"));
	}

	[Fact]
	public void SceneOpensWithTheLevelAndRecordsItRequires()
	{
		SignInThroughTorlatra(Torlatra.AuthType.GUEST);
		LocalPlayerInfo.Instance.Initialize(Torlatra.Instance.User);
		SceneInfoManager scenes = SceneInfoManager.Instance;
		SceneInfo campaign = scenes.GetFirstSceneInfo(SceneInfo.Type.CAMPAIGN);
		SceneInfo next = scenes.GetNextSceneInfo(campaign.m_id);
		Assert.True(LocalPlayerInfo.Instance.Level < next.m_requireLevel);

		// The map's area of the first campaign opens once the scene it requires has a record.
		Assert.False(scenes.IsValidSceneWithArea(campaign.m_location));
		Torlatra.Instance.User.SetRecord(campaign.m_requireScene1, DateTime.Now, 1);
		Assert.True(scenes.IsValidSceneWithArea(campaign.m_location));

		// The next one needs the campaign's record and the level.
		Assert.False(scenes.IsValidScene(next));
		Torlatra.Instance.User.SetRecord(campaign.m_id, DateTime.Now, 1);
		Assert.False(scenes.IsValidScene(next));
		LocalPlayerInfo.Instance.AddExp(PlayerLevelManager.Instance.GetNextLevel(LocalPlayerInfo.Instance.Level).m_expStart);
		Assert.True(scenes.IsValidScene(next));
	}

	[Fact]
	public void UpgradeGradeHasItsCostChanceAndBonus()
	{
		SignInThroughTorlatra(Torlatra.AuthType.GUEST);
		LocalPlayerInfo.Instance.Initialize(Torlatra.Instance.User);
		Item pistol = LocalPlayerInfo.Instance.FindItemWithRefId("WP000001");
		ItemUpgradeInfoDict.UpgradeInfo upgrade = ItemUpgradeInfoDict.Instance.Find(pistol.m_info.m_upgradeRefId);
		float power = pistol.GetModifiedAttributes().Single(a => Attr.Type.POW == a.m_type).Value;

		// What the upgrade dialog offers for the next grade.
		ItemUpgradeInfoDict.MaterialInfo next = upgrade.GetMaterialInfo(pistol.m_upgrade + 1);
		Assert.Equal(pistol.m_upgrade + 1, next.m_grade);
		Assert.Equal(0.9f, next.m_probability);
		Assert.Equal(500, next.m_coin);
		Assert.Equal(5, next.m_buck);
		Assert.Equal("MN000001", next.m_mineral);
		Assert.Equal(1, next.m_mineralQuantity);

		pistol.Upgrade(next);
		Assert.Equal(power + 2, pistol.GetModifiedAttributes().Single(a => Attr.Type.POW == a.m_type).Value);
		pistol.Upgrade(upgrade.GetMaterialInfo(upgrade.m_maxGrade));
		Assert.False(pistol.IsUpgradable);
		Assert.Null(upgrade.GetMaterialInfo(upgrade.m_maxGrade + 1));
	}

	[Fact]
	public void TablesReadTheSameOnAPhoneThatWritesADecimalComma()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			WeaponInfo shotgun = (WeaponInfo)ItemManager.Instance.GetItemInfo("WP000003");
			Assert.Equal(1.5f, shotgun.Frequency);
			Assert.Equal(2.5f, shotgun.ReloadTime);
			Assert.Equal(0.9f, ItemUpgradeInfoDict.Instance.Find(shotgun.m_upgradeRefId).GetMaterialInfo(1).m_probability);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}
}
