// Playing a mission as the hero: the player comes from the lobby into wave mission 2000
// (MISSION_01), the hero is made from the equipment, and the virtual sticks are touched on their
// halves of the screen. Then the rules the play rests on: ammo and reload, weapon grades, damage
// and death of the hero.
using System;
using System.Linq;
using ServerStandIn;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	LocalPlayer m_hero;

	/// <summary>
	/// A new guest signs in, the server records the tutorial (and the given change), the app is
	/// started again and the lobby picks mission 2000; runs until the hero takes the sticks.
	/// </summary>
	void EnterMission(Action<PlayerRecord> change = null)
	{
		EnterLobby(change);
		UnityEngine.Object.FindObjectOfType<SituationRoom>().OnSelectScene(SceneInfoManager.Instance.GetSceneInfo("2000"));
		RunUntil(() => "MISSION_01" == Engine.CurrentScene && null != LocalPlayer.Instance && LocalPlayer.Instance.IsControllable, 20, "the hero is ready in MISSION_01");
		Engine.Run(0.5f);
		m_hero = LocalPlayer.Instance;
	}

	/// <summary>A finger held on the left or right half of the screen, pushed by (x, y) of the stick's radius.</summary>
	void Stick(bool left, float x, float y, float seconds)
	{
		Vector2 start = new Vector2(Screen.width * (left ? 0.25f : 0.75f), Screen.height * 0.3f);
		VirtualPadStick stick = left ? (VirtualPadStick)UnityEngine.Object.FindObjectOfType<VirtualPadLeftStick>() : UnityEngine.Object.FindObjectOfType<VirtualPadRightStick>();
		int finger = left ? 1 : 2;
		for (int frame = 0; frame <= seconds * 30; frame++)
		{
			Engine.Hold(finger, start, start + new Vector2(x, y) * stick.m_boundaryRadius);
			Engine.Frame();
		}
		Engine.Hold(finger, start, null);
		Engine.Frame();
	}

	string Bullets
	{
		get { return UnityEngine.Object.FindObjectOfType<WeaponInfoBar>().m_bulletsCountText.Text; }
	}

	string WeaponInHand
	{
		get { return null != m_hero.GetCurrentWeapon() ? m_hero.GetCurrentWeapon().m_operator.name : null; }
	}

	[Fact]
	public void TheHeroSpawnsEquippedAndTheSticksMoveAimFireAndReload()
	{
		EnterMission();
		Assert.Equal(new[] { "AHD10001", "AUP10001", "ALO10001" }, m_hero.GetComponent<SkinnedMeshRenderer>().sharedMaterials.Select(m => m.name.Replace(" (Instance)", "")));
		Assert.Equal("WP000001", WeaponInHand);
		Assert.Equal("12/60", Bullets);

		// The camera looks along +x+z: up on the left stick walks that way, right turns to +x-z.
		Vector3 from = m_hero.transform.position;
		Stick(true, 0, 1, 1);
		Assert.True(m_hero.transform.position.x - from.x > 0.5f && m_hero.transform.position.z - from.z > 0.5f, "moved " + (m_hero.transform.position - from));
		Stick(false, 1, 0, 1);
		Assert.True(m_hero.transform.forward.x > 0.5f && m_hero.transform.forward.z < -0.5f, "facing " + m_hero.transform.forward);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(typeof(Projectile)));
		Assert.Equal("8/56", Bullets);

		// Let go, the magazine refills from the reserve; the weapon button takes the rifle.
		RunUntil(() => "12/56" == Bullets, 3, "the pistol reloads");
		Tap("WEAPON_CHANGE");
		RunUntil(() => "30/120" == Bullets, 2, "the rifle's ammo shows");
		Assert.Equal("WP000005", WeaponInHand);
	}

	[Fact]
	public void AWeaponOutOfAmmoGivesWayToTheOtherThenTheKnifeAndCannotBeChosenAgain()
	{
		EnterMission();
		LocalPlayerInfo.Instance.SetBulletCount(BulletsInfo.Type.PISTOL, 3);
		Stick(false, 1, 0, 1);
		RunUntil(() => "WP000005" == WeaponInHand, 2, "the rifle takes over");
		Assert.Equal("30/120", Bullets);
		Engine.Run(0.5f);

		LocalPlayerInfo.Instance.SetBulletCount(BulletsInfo.Type.RIFLE, 2);
		Stick(false, 1, 0, 1);
		RunUntil(() => "WP000000" == WeaponInHand, 2, "the knife takes over");
		Assert.Equal("0/0", Bullets);

		Engine.Run(1);
		Tap("WEAPON_CHANGE");
		Engine.Run(1);
		Assert.Equal("WP000000", WeaponInHand);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<Notification>(), n => n.m_text == TextManager.Instance.Get("SYSTEM_ERROR_EMPTY_BULLET") && EZGUIHost.OnScreen(n.gameObject));
	}

	[Fact]
	public void TwoSlotsTappedInQuickSuccessionLeaveTheSecondWeaponInHandAndNoneBehind()
	{
		EnterMission();
		LocalPlayerInfo.Instance.SetActiveWeapon(0);
		RunUntil(() => "WP000000" == WeaponInHand, 2, "the knife is drawn");
		Engine.Run(0.5f);

		// The rifle's slot, then at once the pistol's, before the knife is put away.
		Tap("SLOT_2");
		Tap("SLOT_1");
		Engine.Run(1);
		Assert.Equal("WP000001", WeaponInHand);
		Assert.Equal("12/60", Bullets);
		Assert.Null(GameObject.Find("WP000005"));
	}

	[Fact]
	public void TheKnifeInHandShowsAFullAmmoBar()
	{
		EnterMission();
		LocalPlayerInfo.Instance.SetBulletCount(BulletsInfo.Type.PISTOL, 0);
		LocalPlayerInfo.Instance.SetBulletCount(BulletsInfo.Type.RIFLE, 0);
		Stick(false, 1, 0, 1);
		RunUntil(() => "WP000000" == WeaponInHand, 2, "the knife takes over");

		Engine.Run(1);
		Assert.Equal(1.0f, UnityEngine.Object.FindObjectOfType<WeaponInfoBar>().m_bulletStatus.Value);
	}

	[Fact]
	public void PausingWhileTheLeftStickIsHeldHidesTheStick()
	{
		EnterMission();
		VirtualPadStick stick = UnityEngine.Object.FindObjectOfType<VirtualPadLeftStick>();
		Vector2 start = new Vector2(Screen.width * 0.25f, Screen.height * 0.3f);
		Engine.Hold(1, start, start + new Vector2(0, 1) * stick.m_boundaryRadius);
		Engine.Run(0.5f);
		Assert.Contains(stick.GetComponentsInChildren<exSprite>(), s => s.enabled);

		Tap("OPTIONS");
		Engine.Run(1);
		Assert.DoesNotContain(stick.GetComponentsInChildren<exSprite>(), s => s.enabled);
	}

	[Fact]
	public void EachGradeOfAWeaponHoldsAFifthMoreRoundsAndReloadsAnEighthFaster()
	{
		EnterMission(player => player.inventory.Find(item => "WP000001" == item.reference).grade = 2);
		Assert.Equal("16/84", Bullets);

		Stick(false, 1, 0, 1);
		Assert.Equal("12/80", Bullets);
		// Four rounds at 0.75 s for sixteen are back within 0.3 s (grade 0: 1 s for twelve).
		Engine.Run(0.3f);
		Assert.Equal("16/80", Bullets);
	}

	[Fact]
	public void TheHerosArmourCutsDamageAndDeathOffersARevivalPaidInBucks()
	{
		EnterMission(player => player.archive.buck = 5);
		Assert.Equal(105, m_hero.MaxHealthPoint);
		// Helmet, vest and pants give 7 defence: 50 becomes 47.
		m_hero.OnDamage(null, 50);
		RunUntil(() => "58" == HealthText, 1, "the health bar shows 58");

		m_hero.OnDamage(null, 500);
		Assert.False(m_hero.IsLive());
		Assert.True(m_hero.m_animation.IsPlaying("die"));
		RunUntil(() => null != UnityEngine.Object.FindObjectOfType(typeof(ResurrectionDialog)), 3, "the resurrection dialog opens");
		Engine.Run(0.5f);
		Tap("RESURRECTION");
		RunUntil(() => m_hero.IsLive(), 2, "the hero revives");
		Assert.Equal(3, Server.FindPlayer(Torlatra.Instance.PID).archive.buck);
		Assert.Equal(105, m_hero.CurHealthPoint);
		Assert.False(m_hero.OnDamage(null, 50), "a revived hero is invincible for a while");
	}

	string HealthText
	{
		get { return UnityEngine.Object.FindObjectOfType<HealthStatusBar>().m_hpText.Text; }
	}
}
