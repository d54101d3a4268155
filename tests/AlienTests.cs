// The aliens: spawn groups bring them in, they hunt the hero, die by the game's damage call,
// leave a coin and their containers' drops and count for the achievements. Then the rules under it,
// with aliens put beside the hero in the wave mission: the AI's states, each alien's attack, death
// and drops. (The waves themselves are played through by MissionFlowTests.)
using System;
using System.Collections.Generic;
using System.Linq;
using ServerStandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class AlienTests : GameTest
{
	const string ALIENS = "Prefabs/Play/Aliens/";

	// A player who cleared the campaign picks the first wave mission in the MISSION tab.
	void EnterWaveMission()
	{
		PickInMissionTab("2", "WAVE_01", p => p.records.Add(new StageRecord { id = "1001", date = DateTime.Now, grade = 1 }));
	}

	// The hero alone in the wave mission with the aliens a test puts beside him: the wave's spawning is
	// held, what it brought is killed and the partner stands aside, far off.
	LocalPlayer Alone()
	{
		EnterWaveMission();
		RunUntil(() => null != LevelScript && "FIGHT" == LevelScript.ActiveStateName && 0 < Alien.s_curActiveAliens, 20, "wave 1 brings its crawlers in");
		Alien.MaxActiveAliens = 0;
		KillAliens();
		((AIController)RemotePlayer.Instance.m_controller).SetControlMode(AIController.ControlMode.MANUAL);
		RemotePlayer.Instance.transform.position = new Vector3(0, 0, -100);
		Engine.Run(1);
		Alien.s_curActiveAliens = 1;
		return LocalPlayer.Instance;
	}

	static T Spawn<T>(string prefab, Vector3 at) where T : Component
	{
		return ObjectPoolManager.Spawn(Engine.LoadPrefab(ALIENS + prefab), at, Quaternion.identity).GetComponent<T>();
	}

	static string State(Creature alien)
	{
		AIState state = ((AIController)alien.m_controller).m_curState;
		return null == state ? "-" : state.Name;
	}

	// The AI states an alien goes through in that much game time, each change once.
	static List<string> States(Creature alien, float seconds)
	{
		List<string> seen = new List<string> { State(alien) };
		for (int frame = 0; frame < seconds * 30; frame++)
		{
			Engine.Frame();
			if (State(alien) != seen[seen.Count - 1]) seen.Add(State(alien));
		}
		return seen;
	}

	[Fact]
	public void AWaveBringsCrawlersThatBiteAndDieByTheHerosGunForACoin()
	{
		EnterWaveMission();
		RunUntil(() => 0 < Object.FindObjectsOfType<Alien>().Length, 20, "wave 1 brings its crawlers in");
		LocalPlayer hero = LocalPlayer.Instance;
		// The partner stands aside, or it shoots the crawlers before they reach the hero.
		((AIController)RemotePlayer.Instance.m_controller).SetControlMode(AIController.ControlMode.MANUAL);
		Alien crawler = Object.FindObjectOfType<Alien>();
		Assert.Equal("CRAWLER", crawler.m_refId);
		RunUntil(() => hero.CurHealthPoint < hero.MaxHealthPoint, 10, "a crawler bites the hero");

		RunUntil(() => { Stick(2, crawler.transform.position); return !crawler.IsLive(); }, 10, "the hero shoots the crawler dead");
		Stick(2, null);
		MoneyItem coin = Object.FindObjectOfType<MoneyItem>();
		RunUntil(() => { Stick(1, coin.transform.position); return 0 < MissionPlayScene.Instance.GetAcquiredCoins(); }, 10, "the hero walks onto the coin");
		Stick(1, null);
		Assert.Equal(coin.m_value, MissionPlayScene.Instance.GetAcquiredCoins());
		Assert.Contains(Object.FindObjectsOfType<FlyingText>(), text => "COIN + " + coin.m_value == text.m_text.Text);
		Assert.Equal(1, Torlatra.Instance.User.GetAchivement("ACH_KILL_BUG").cur_point);
	}

	[Fact]
	public void DropsTheHeroWalksOverAddAmmoTagsAndMineralsToTheMission()
	{
		EnterWaveMission();
		RunUntil(() => null != LocalPlayer.Instance && LocalPlayer.Instance.IsControllable, 10, "the hero is in");
		Transform feet = LocalPlayer.Instance.transform;
		// Both guns fire a while, so there is room for more rounds.
		for (int gun = 0; gun < 2; gun++)
		{
			for (int frame = 0; frame < 150; frame++) { Stick(2, feet.position + Vector3.back); Engine.Frame(); }
			Stick(2, null);
			Tap("WEAPON_CHANGE");
			Engine.Run(1);
		}
		int rounds = LocalPlayerInfo.Instance.GetEquippedWeaponBulletCount(1) + LocalPlayerInfo.Instance.GetEquippedWeaponBulletCount(2);
		Engine.LoadPrefab(ALIENS + "Drops/BULLETS_DROP").GetComponent<DropContainer>().Drop(feet);
		DropItem[] drops = { Object.FindObjectsOfType<BulletsPickupItem>().OrderBy(item => Vector3.Distance(item.transform.position, feet.position)).First(), Spawn<DropItem>("Drops/TAG", feet.position), Spawn<DropItem>("Drops/MINERAL_MN000001", feet.position) };
		RunUntil(() => drops.All(drop => !drop.gameObject.activeSelf), 3, "the hero picks them up");
		Assert.Equal(1, MissionPlayScene.Instance.GetIdentificationTagCount());
		Assert.Equal(1, MissionPlayScene.Instance.GetAcquiredMineralTable()["MN000001"]);
		Assert.True(rounds < LocalPlayerInfo.Instance.GetEquippedWeaponBulletCount(1) + LocalPlayerInfo.Instance.GetEquippedWeaponBulletCount(2));
	}

	[Fact]
	public void AlienHuntsTheHeroInSightAndGivesUpWhenItCannot()
	{
		LocalPlayer hero = Alone();
		Alien alien = Spawn<Alien>("CRAWLER", hero.transform.position + new Vector3(0, 0, 6));
		// The idle state's timer does not pull it out of the chase it started.
		Assert.Equal(new[] { "SPAWN", "IDLE", "CHASE", "ATTACK" }, States(alien, 5));
		Assert.InRange(hero.CurHealthPoint, 1, hero.MaxHealthPoint - 1);

		hero.m_transform.position += 4 * (hero.transform.position - alien.transform.position).normalized;
		Assert.Equal(new[] { "ATTACK", "IDLE", "CHASE", "ATTACK" }, States(alien, 3));

		// A hero that can no longer be chased is let go: the alien looks about again.
		hero.CurHealthPoint = 0;
		Assert.Equal(new[] { "ATTACK", "IDLE", "PATROL" }, States(alien, 2.5f).Take(3));
	}

	[Fact]
	public void DeathLeavesACoinRoundsAndDropsAndFreesTheBody()
	{
		LocalPlayer hero = Alone();
		Vector3 at = hero.transform.position + new Vector3(3, 0, 0);
		Alien alien = Spawn<Alien>("CRAWLER", at);
		Engine.Run(0.5f);
		Assert.True(alien.OnDamage(hero, 20));
		Assert.Equal(6, alien.CurHealthPoint);
		alien.OnDamage(hero, 20);
		Assert.False(alien.IsLive());
		Assert.False(alien.collider.enabled);
		Assert.Equal(0, Alien.s_curActiveAliens);
		// A coin of the mission's range, and rounds for one of the hero's guns.
		MoneyItem coin = Object.FindObjectsOfType<MoneyItem>().Single(item => Vector3.Distance(item.transform.position, at) < 1);
		Assert.InRange(coin.m_value, 1, 4);
		Assert.InRange(Vector3.Distance(coin.transform.position, at), 0.1f, 0.3f);
		Assert.Single(Object.FindObjectsOfType<BulletsPickupItem>(), item => Vector3.Distance(item.transform.position, at) < 1);

		// Killed while still crawling out, it stays dead: the spawn timer no longer wakes its AI.
		Assert.Equal(new[] { "-" }, States(alien, 0.9f));
		RunUntil(() => !alien.gameObject.activeSelf, 1, "the body goes back to the pool after its die clip");
		Assert.Same(alien, Spawn<Alien>("CRAWLER", at));
		Assert.Equal(26, alien.CurHealthPoint);
		Assert.True(alien.collider.enabled);
		Assert.Equal("SPAWN", State(alien));

		// The queen's container always leaves a tag or a mineral, a common alien's mostly nothing.
		foreach (DropItem item in Object.FindObjectsOfType<DropItem>()) item.ImmDestroy();
		for (int i = 0; i < 10; i++) Engine.LoadPrefab(ALIENS + "Drops/RARE_DROP").GetComponent<DropContainer>().Drop(alien.transform);
		Assert.Equal(10, Object.FindObjectsOfType<DropItem>().Length);
		for (int i = 0; i < 400; i++) Engine.LoadPrefab(ALIENS + "Drops/ITEM_DROP").GetComponent<DropContainer>().Drop(alien.transform);
		DropItem[] drops = Object.FindObjectsOfType<DropItem>();
		Assert.InRange(drops.Length - 10, 30, 90);
		Assert.InRange(drops.Count(item => item is MineralItem && "MN000001" == ((MineralItem)item).m_mineralItemCode), 15, 50);
		Assert.InRange(drops.Count(item => DropItem.Type.IDENTIFICATION_TAG == item.m_type), 8, 40);
	}

	[Fact]
	public void EachAlienHurtsAHeroInReach()
	{
		LocalPlayer hero = Alone();
		int logged = Log.Count;
		foreach (string id in new[] { "CRAWLER", "SPITTER", "BOMBER", "BRUTE", "QUEEN" })
		{
			hero.CurHealthPoint = hero.MaxHealthPoint;
			Alien.s_curActiveAliens = 1;
			Alien alien = Spawn<Alien>(id, hero.transform.position + new Vector3(0, 0, 8));
			RunUntil(() => hero.CurHealthPoint < hero.MaxHealthPoint, 10, id + " hurts the hero");
			if (alien.IsLive()) alien.OnDamage(hero, 100000);
			Engine.Run(2);
		}
		Assert.DoesNotContain(Log.Skip(logged), line => line.StartsWith("Exception") || line.StartsWith("Error"));
	}
}
