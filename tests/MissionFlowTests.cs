// The mission flow (MissionPlayScene's waves run by their PlayMaker state machines, the
// game's FSM actions, MissionViewer, the reward and resurrection dialogs) and the rules it rests on.
using System;
using System.Collections.Generic;
using System.Linq;
using ServerStandIn;
using UnityEngine;
using Xunit;

// Shared by the tests that play a mission.
public abstract partial class GameTest
{
	protected static string ShownText(string pathEnd)
	{
		TextMeshController text = UnityEngine.Object.FindObjectsOfType<TextMeshController>().FirstOrDefault(t => EZGUIHost.PathOf(t.gameObject).EndsWith(pathEnd));
		return text == null ? null : text.Text;
	}

	/// <summary>The state machine of the wave being played.</summary>
	protected static PlayMakerFSM LevelScript
	{
		get { return UnityEngine.Object.FindObjectsOfType<PlayMakerFSM>().FirstOrDefault(f => f.GetComponent<Wave>() != null); }
	}

	/// <summary>The hero's blows kill every alien alive.</summary>
	protected static void KillAliens()
	{
		foreach (Alien alien in UnityEngine.Object.FindObjectsOfType<Alien>())
			if (alien.IsLive()) alien.OnDamage(LocalPlayer.Instance, 100000);
	}

	/// <summary>A player with the tutorial's record (and the given change) starts the first campaign in the MISSION tab; its script waits for the console.</summary>
	protected void StartCampaign(Action<PlayerRecord> change = null)
	{
		PickInMissionTab("1", "START", change);
		RunUntil(() => LevelScript != null && LevelScript.ActiveStateName == "HACK", 20, "the campaign waits for the console");
	}

	/// <summary>
	/// Holds a virtual stick (1 left, 2 right) toward a point of the world for a frame, turned into the
	/// camera's axes as the pad controller turns it back; null lifts it.
	/// </summary>
	protected static void Stick(int finger, Vector3? to)
	{
		Vector2 start = new Vector2(Screen.width * (1 == finger ? 0.25f : 0.75f), Screen.height * 0.3f);
		Vector3 way = null == to ? Vector3.zero : to.Value - LocalPlayer.Instance.transform.position;
		float yaw = Camera.main.transform.eulerAngles.y * Mathf.Deg2Rad;
		Vector2 pad = new Vector2(way.x * Mathf.Cos(yaw) - way.z * Mathf.Sin(yaw), way.x * Mathf.Sin(yaw) + way.z * Mathf.Cos(yaw)).normalized;
		VirtualPadStick stick = 1 == finger ? (VirtualPadStick)UnityEngine.Object.FindObjectOfType<VirtualPadLeftStick>() : UnityEngine.Object.FindObjectOfType<VirtualPadRightStick>();
		Engine.Hold(finger, start, null == to ? (Vector2?)null : start + pad * stick.m_boundaryRadius);
	}

	/// <summary>The hero is put on the level's object of that name, or on a point, for a frame.</summary>
	protected static void Stand(string name) { Stand(GameObject.Find(name).transform.position); }

	protected static void Stand(Vector3 at)
	{
		LocalPlayer.Instance.m_transform.position = at;
		Engine.Frame();
	}

	/// <summary>
	/// The campaign played on in its order: the console hacked opens the gate, the ambush is beaten,
	/// the nests are shot one by one (broken and counted by the viewer) and the exit is reached; the
	/// reward is taken.
	/// </summary>
	protected void PlayCampaign()
	{
		Stand("CONSOLE");
		RunUntil(() => LevelScript.ActiveStateName != "HACK", 3, "the console is hacked in two seconds");
		Assert.Null(GameObject.Find("BARRIER"));
		RunUntil(() => { KillAliens(); return LevelScript.ActiveStateName == "NEST"; }, 20, "the ambush is beaten");
		GameObject.Find("NEST_1").GetComponent<Destroyable>().OnDamage(LocalPlayer.Instance, 100000);
		Engine.Run(0.5f);
		Assert.Contains("DESTROY THE NESTS 1/2", UnityEngine.Object.FindObjectOfType<MissionViewer>().GetComponentsInChildren<TextMeshController>().Select(t => t.Text));
		Assert.True(null != GameObject.Find("NEST_1/BROKEN") && null == GameObject.Find("NEST_1/WHOLE"), "the nest shows broken");
		GameObject.Find("NEST_2").GetComponent<Destroyable>().OnDamage(LocalPlayer.Instance, 100000);
		RunUntil(() => LevelScript.ActiveStateName == "ESCAPE", 1, "both nests are destroyed");
		Stand("EXIT");
		TakeReward();
	}

	/// <summary>Once the reward dialog has paid, OK is tapped and the lobby returns; gives the total shown.</summary>
	protected int TakeReward()
	{
		RunUntil(() => !string.IsNullOrEmpty(ShownText("REWARD_DIALOG(Clone)/TOTAL/VALUE")) && UnityEngine.Object.FindObjectOfType<RewardDialog>().m_confirmButton.controlIsEnabled, 5, "the reward is given");
		int total = int.Parse(ShownText("REWARD_DIALOG(Clone)/TOTAL/VALUE").Replace(",", ""));
		Tap("REWARD_DIALOG(Clone)/OK");
		RunUntil(() => Engine.CurrentScene == "SITUATION_ROOM", 5, "the lobby returns");
		return total;
	}
}

public class MissionFlowTests : GameTest
{
	/// <summary>A player who cleared the campaign picks the first wave mission in the MISSION tab; wave 1 has begun.</summary>
	void EnterMission()
	{
		PickInMissionTab("2", "WAVE_01", p => p.records.Add(new StageRecord { id = "1001", date = DateTime.Now, grade = 1 }));
		RunUntil(() => LevelScript != null && LevelScript.ActiveStateName == "FIGHT", 20, "wave 1 fights");
	}

	static T Nearest<T>(IEnumerable<T> things, Vector3 to) where T : Component
	{
		return things.OrderBy(t => (t.transform.position - to).sqrMagnitude).FirstOrDefault();
	}

	/// <summary>
	/// A frame of the hero's fight as a player fights: the right stick aims at the nearest alien in
	/// sight; the left one walks away from aliens close by, else onto the nearest drop, else towards an
	/// alien far off or round it so that what it throws misses. Each stick is lifted once a second (a
	/// gun changed while it is held does not fire).
	/// </summary>
	void Fight(int frame)
	{
		Vector3 at = LocalPlayer.Instance.transform.position;
		Alien[] aliens = UnityEngine.Object.FindObjectsOfType<Alien>().Where(a => a.IsLive()).ToArray();
		Alien alien = Nearest(aliens, at);
		DropItem drop = Nearest(UnityEngine.Object.FindObjectsOfType<DropItem>(), at);
		float away = null == alien ? 0 : (alien.transform.position - at).magnitude;
		Vector3 flee = aliens.Where(a => (a.transform.position - at).magnitude < 6).Aggregate(Vector3.zero, (sum, a) => sum + at - a.transform.position);
		Stick(2, 0 == frame % 30 || 0 == away || 25 < away ? null : alien.transform.position);
		Stick(1, 15 == frame % 30 ? null : Vector3.zero != flee ? at + flee : null != drop ? drop.transform.position
			: null == alien ? (Vector3?)null : 12 < away ? alien.transform.position : at + Vector3.Cross(Vector3.up, alien.transform.position - at));
	}

	/// <summary>
	/// Plays until the reward dialog shows: the hero's blows kill every alien as it comes, but from the
	/// named wave on he fights by firing. Gives the waves met in turn.
	/// </summary>
	List<string> PlayToTheEnd(string fightFrom = null)
	{
		List<string> waves = new List<string>();
		int frame = 0;
		RunUntil(() =>
		{
			if (LevelScript != null && !waves.Contains(LevelScript.name)) waves.Add(LevelScript.name);
			if (!waves.Contains(fightFrom)) KillAliens();
			else
			{
				Assert.True(LocalPlayer.Instance.IsLive(), "the hero dies in " + waves.Last());
				Fight(++frame);
			}
			return !string.IsNullOrEmpty(ShownText("REWARD_DIALOG(Clone)/TOTAL/VALUE"));
		}, 200, "the mission is completed");
		Stick(1, null);
		Stick(2, null);
		return waves;
	}

	[Fact]
	public void TheWavesAreClearedInTurnAndTheRewardIsPaidOnTheServerBeforeTheLobbyReturns()
	{
		EnterMission();
		Assert.Equal("SURVIVE EVERY WAVE OF ALIENS", ShownText("MISSION_VIEWER/BASE/MISSION_VIEWER_ITEM(Clone)"));
		// The queen's wave is fought by firing, with the rounds the hero brought and those dropped.
		Assert.Equal(Enumerable.Range(1, 10).Select(i => "WAVE_" + i), PlayToTheEnd("WAVE_10"));
		Assert.Equal("200", ShownText("REWARD_DIALOG(Clone)/BONUS/VALUE"));
		int coins = Me.archive.coin;

		int total = TakeReward();
		Assert.Equal(coins + total, Me.archive.coin);
		Assert.Equal(1, Me.records.Single(r => r.id == "2000").grade);
	}

	[Fact]
	public void TheCampaignEndsWhenItsNestsFallDuringTheAmbushAndItsExitWasTouchedTooSoon()
	{
		StartCampaign();
		Assert.Null(GameObject.Find("NEST_1"));
		Stand("CONSOLE");
		RunUntil(() => LevelScript.ActiveStateName == "FIGHT", 3, "the console is hacked");
		Stand("EXIT");
		Engine.Run(1);
		foreach (string nest in new[] { "NEST_1", "NEST_2" }) GameObject.Find(nest).GetComponent<Destroyable>().OnDamage(LocalPlayer.Instance, 100000);
		Assert.Equal("MOP_UP", LevelScript.ActiveStateName);
		RunUntil(() => { KillAliens(); return LevelScript.ActiveStateName == "ESCAPE"; }, 20, "the ambush is beaten after the nests");
		Stand("CONSOLE");
		Stand("EXIT");
		// The reward's items can't be added once the server is out of reach, and the player is told.
		RunUntil(() => null != UnityEngine.Object.FindObjectOfType<RewardDialog>(), 1, "the reward dialog opens");
		Engine.HttpProxy = "http://127.0.0.1:1";
		RunUntil(() => null != SystemConfirmDialog.Instance, 2, "the failure shows");
		Engine.HttpProxy = Server.ProxyAddress;
		Tap("- SYSTEM CONFIRM DIALOG -/OK");
		TakeReward();
	}

	/// <summary>The hero picks up a coin of the given value, then is killed; the resurrection dialog opens.</summary>
	void CollectCoinsAndDie(int coins)
	{
		ItemDropManager.Instance.DropCoin(coins, LocalPlayer.Instance.m_transform);
		RunUntil(() => MissionPlayScene.Instance.GetAcquiredCoins() == coins, 3, "the coin is picked up");
		LocalPlayer.Instance.OnDamage(null, 100000);
		RunUntil(() => ShownText("RESURRECTION_DIALOG(Clone)/COINS") == coins.ToString(), 5, "the resurrection dialog opens");
	}

	[Fact]
	public void ARevivalCostsBucksOnTheServerAndTheCoinsOfTheMissionArePaidOnce()
	{
		EnterMission();
		Me.archive.buck = 5;
		int coins = Me.archive.coin;
		CollectCoinsAndDie(50);

		Tap("RESURRECTION_DIALOG(Clone)/RESURRECTION");
		RunUntil(() => LocalPlayer.Instance.IsLive() && UnityEngine.Object.FindObjectOfType<ResurrectionDialog>() == null, 5, "the hero is revived");
		Assert.Equal(5 - SystemConfigure.RESURRECTION_COST, Me.archive.buck);
		PlayToTheEnd();
		Assert.Equal("180", ShownText("REWARD_DIALOG(Clone)/BONUS/VALUE"));
		TakeReward();
		Assert.Equal(coins + 50 + 180, Me.archive.coin);
		Assert.Equal(2, Me.records.Single(r => r.id == "2000").grade);
	}

	[Fact]
	public void GivingUpAtDeathEndsTheMissionWithTheCoinsCollectedAndNoRecord()
	{
		EnterMission();
		int coins = Me.archive.coin;
		CollectCoinsAndDie(30);

		Tap("RESURRECTION_DIALOG(Clone)/SURRENDER");
		RunUntil(() => Engine.CurrentScene == "SITUATION_ROOM", 5, "the lobby returns");
		Assert.Equal(coins + 30, Me.archive.coin);
		Assert.DoesNotContain(Me.records, r => r.id == "2000");
	}

	[Fact]
	public void ARevivalAskedForOfflineEndsTheMissionWithTheBucksKept()
	{
		EnterMission();
		Me.archive.buck = 5;
		CollectCoinsAndDie(10);

		Engine.InternetReachability = NetworkReachability.NotReachable;
		Tap("RESURRECTION_DIALOG(Clone)/RESURRECTION");
		RunUntil(() => Engine.CurrentScene == "SITUATION_ROOM", 5, "the lobby returns");
		Assert.Equal(5, Me.archive.buck);
	}

	[Fact]
	public void WithoutBucksTheRevivalOffersToBuySome()
	{
		EnterMission();
		Me.archive.buck = 1;
		CollectCoinsAndDie(10);

		Tap("RESURRECTION_DIALOG(Clone)/RESURRECTION");
		RunUntil(() => ShownText("SYSTEM SELECT DIALOG -/MESSAGE") == "NOT ENOUGH BUCKS TO REVIVE. BUY BUCKS?", 3, "the purchase is offered");
		Assert.False(LocalPlayer.Instance.IsLive());
		Assert.Equal(1, Me.archive.buck);
	}
}
