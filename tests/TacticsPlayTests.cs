// The tactics items in play: each used from a slot acts (TacticsInfo's uses, Supporter,
// AutoTurret, Collector, Decoy, the grenade, the air strike and the buffs) and is consumed on the server.
using System;
using System.Collections.Generic;
using ServerStandIn;
using UnityEngine;
using Xunit;

public class TacticsPlayTests : GameTest
{
	/// <summary>A target on the aliens' layer that keeps who hit it and how hard.</summary>
	class Dummy : Creature
	{
		public List<KeyValuePair<Creature, int>> m_hits = new List<KeyValuePair<Creature, int>>();
		public override bool OnDamage(Creature assailant, int amount, Vector3 position, Vector3 fromDirection)
		{
			m_hits.Add(new KeyValuePair<Creature, int>(assailant, amount));
			return base.OnDamage(assailant, amount, position, fromDirection);
		}
	}

	PlayerRecord m_player;
	LocalPlayer Hero { get { return LocalPlayer.Instance; } }

	/// <summary>A player who owns two of each item (the first ones in tactics slots 1..4) enters mission 2000 from the lobby.</summary>
	void EnterMission(params string[] items)
	{
		EnterLobby(player =>
		{
			for (int i = 0; i < items.Length; i++)
			{
				string id = player.AddItem(items[i], 2).id;
				if (i < 4) player.equipments[9 + i] = id;
			}
		});
		m_player = Me;
		UnityEngine.Object.FindObjectOfType<SituationRoom>().OnSelectScene(SceneInfoManager.Instance.GetSceneInfo("2000"));
		RunUntil(() => null != Hero && Hero.IsControllable, 20, "the hero takes control");
		Engine.Frame();
	}

	Dummy Target(Vector3 position)
	{
		GameObject go = new GameObject("DUMMY");
		go.layer = LayerMask.NameToLayer("Enemy");
		go.transform.position = position;
		go.AddComponent<SphereCollider>().center = new Vector3(0, 0.5f, 0);
		Dummy dummy = go.AddComponent<Dummy>();
		dummy.m_hitSoundClips = dummy.m_destroySoundClips = new AudioClip[0];
		dummy.m_destroyEffectPrefabs = new GameObject[0];
		dummy.MaxHealthPoint = 100000;
		dummy.CurHealthPoint = 100000;
		return dummy;
	}

	int Held(string refId)
	{
		ItemRecord item = m_player.inventory.Find(i => i.reference == refId);
		return null == item ? 0 : item.quantity;
	}

	/// <summary>Uses an owned item on the hero as the pad does once its slot is pressed; gives the availability code.</summary>
	int Use(string refId)
	{
		Item item = LocalPlayerInfo.Instance.FindItemWithRefId(refId);
		int result = LocalPlayerInfo.Instance.IsAvailableItem(item, Hero);
		if (0 == result) Assert.True(LocalPlayerInfo.Instance.UseItem(item, Hero));
		Engine.Frame();
		return result;
	}

	[Fact]
	public void SlotButtonThrowsTheGrenadeAndTheServerCountsItUsed()
	{
		EnterMission("TA000003");
		Dummy alien = Target(Hero.transform.position + Hero.transform.forward * 6);
		VirtualPadController pad = (VirtualPadController)UnityEngine.Object.FindObjectOfType(typeof(VirtualPadController));
		Assert.Equal("2", pad.m_tacticsItemText[0].Text);
		Tap("TACTICS_SLOT_1");
		RunUntil(() => 0 < alien.m_hits.Count, 2, "the grenade bursts by the alien");
		Assert.Equal(new KeyValuePair<Creature, int>(null, 5), alien.m_hits[0]);
		Assert.Equal(1, Held("TA000003"));
		Assert.Equal("1", pad.m_tacticsItemText[0].Text);
		Assert.Equal("1", UnityEngine.Object.FindObjectOfType<LocalPlayerSlotDialog>().m_tacticsCount[0].Text);
		// The last one: the server drops it, the slot empties, and a tap on it throws nothing.
		Tap("TACTICS_SLOT_1");
		Engine.Run(1.5f);
		Assert.Equal(0, Held("TA000003"));
		Assert.False(pad.m_tacticsItemText[0].gameObject.activeSelf);
		Tap("TACTICS_SLOT_1");
		Engine.Run(1.5f);
		Assert.Equal(2, alien.m_hits.Count);
	}

	[Fact]
	public void EachTacticsItemActsOnTheHeroOrTheAliens()
	{
		EnterMission("TA000001", "TA000002", "TA000004", "TA000005", "TA000006", "TA000007", "TA000008", "TA000100");
		Hero.CurHealthPoint = 10;
		Assert.Equal(0, Use("TA000001"));
		Assert.Equal(10 + Hero.MaxHealthPoint * 30 / 100, Hero.CurHealthPoint);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<Notification>(), n => n.m_text == string.Format(TextManager.Instance.Get("SYSTEM_HP_BUFF_NOTI"), "30"));
		float power = Hero.GetAttackPower();
		Assert.Equal(0, Use("TA000002"));
		Assert.Equal(power * 1.2f, Hero.GetAttackPower(), 3);
		Assert.Equal(0, Use("TA000005"));
		Assert.Equal(ItemInfo.ERROR_ALREADY_USED, Use("TA000005"));
		Assert.Equal(0, Use("TA000006"));
		Assert.Equal(ItemInfo.ERROR_OVERRAPPED_RANGE, Use("TA000006"));
		Assert.Equal(0, Use("TA000007"));
		Assert.Equal(0, Use("TA000008"));
		Assert.Equal(0, Use("TA000004"));
		Assert.Equal(1, LocalPlayerInfo.Instance.FindItemWithRefId("TA000005").Quantity);
		Dummy alien = Target(Hero.transform.position + new Vector3(1.5f, 0, 0));
		ObjectPoolManager.Spawn(Engine.LoadPrefab("Prefabs/Play/Aliens/Drops/COIN"), Hero.transform.position + new Vector3(-5, 0, 0), Quaternion.identity);
		Engine.Run(11);
		// Helpers shoot for level 1 x POW; the bomb's blasts take half the hero's health, the decoy's level x POW.
		Assert.Contains(alien.m_hits, h => h.Key is Supporter && 5 == h.Value);
		Assert.Contains(alien.m_hits, h => h.Key is AutoTurret && 4 == h.Value);
		Assert.Contains(alien.m_hits, h => null == h.Key && Hero.MaxHealthPoint / 2 == h.Value);
		Assert.Contains(alien.m_hits, h => null == h.Key && 3 == h.Value);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Decoy>());
		Assert.Equal(1, ((PlayScene)Scene.CurInstance).GetAcquiredCoins());
		Dummy far = Target(new Vector3(40, 0, 0));
		new AirStrikeRequest { m_targetPosition = far.transform }.OnEnter();
		Engine.Run(20);
		Assert.Contains(far.m_hits, h => null == h.Key && Hero.MaxHealthPoint / 2 == h.Value);
		Assert.Equal(power, Hero.GetAttackPower(), 3);
		Assert.Equal(ItemInfo.ERROR_NOT_CONDITION, Use("TA000100"));
		Hero.OnDamage(null, 100000);
		Assert.Equal(0, Use("TA000100"));
		Assert.True(Hero.IsLive());
		Item kit = LocalPlayerInfo.Instance.FindItemWithRefId("TA000001");
		kit.SetQuantity(0);
		Assert.Equal(ItemInfo.ERROR_EMPTY, LocalPlayerInfo.Instance.IsAvailableItem(kit, Hero));
		Assert.False(LocalPlayerInfo.Instance.UseItem(kit, Hero));
	}
}
