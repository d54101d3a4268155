// The rules the game's missing classes carry, through the scripts that use them: the object pool,
// the blast of an Explosive, the destroy checkers of a wave and the patrol's hand-over on arrival.
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

public class PoolAndCombatTests : GameTest
{
	// An inactive object to spawn copies of, as a prefab is.
	static GameObject Prefab(string name, string layer)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.layer = LayerMask.NameToLayer(layer);
		return go;
	}

	// A creature (an NPC: one health point) with a collider, as a creature layout sets it.
	static GameObject CreaturePrefab(string layer)
	{
		GameObject go = Prefab("CREATURE", layer);
		go.AddComponent<SphereCollider>();
		NPC npc = go.AddComponent<NPC>();
		npc.m_hitSoundClips = npc.m_destroySoundClips = new AudioClip[0];
		npc.m_destroyEffectPrefabs = new GameObject[0];
		return go;
	}

	static Creature Spawn(GameObject prefab, float x)
	{
		return ObjectPoolManager.Spawn(prefab, new Vector3(x, 0, 0), Quaternion.identity).GetComponent<Creature>();
	}

	[Fact]
	public void PoolHandsBackTheSameObjectsReset()
	{
		GameObject prefab = Prefab("BULLET", "Default");
		Projectile shot = prefab.AddComponent<Projectile>();
		shot.m_speed = 3.0f;
		shot.m_lifeTime = 0.5f;
		GameObject bullet = ObjectPoolManager.Spawn(prefab, Vector3.zero, Quaternion.identity);
		RunUntil(() => !bullet.activeSelf, 1, "the bullet goes back to the pool at the end of its life");

		Assert.Same(bullet, ObjectPoolManager.Spawn(prefab, Vector3.zero, Quaternion.identity));
		Assert.NotSame(bullet, ObjectPoolManager.Spawn(prefab, Vector3.zero, Quaternion.identity));
		Engine.Run(0.3f);
		// OnEnable started its life over: it flies on instead of going back at once.
		Assert.True(bullet.activeSelf);
		Assert.InRange(bullet.transform.position.z, 0.8f, 1.0f);

		// A creature killed goes back to the pool and comes out alive again (Entity's m_instantiated).
		GameObject creatures = CreaturePrefab("Enemy");
		Creature creature = Spawn(creatures, 0);
		creature.OnDamage(null, 1);
		Assert.False(creature.gameObject.activeSelf);
		Assert.Same(creature, Spawn(creatures, 0));
		Assert.True(creature.IsLive());
	}

	[Fact]
	public void ExplosionHurtsOnlyTargetLayersWithinItsRadius()
	{
		GameObject enemies = CreaturePrefab("Enemy");
		Creature near = Spawn(enemies, 1.5f), far = Spawn(enemies, 3.0f);
		Creature friend = Spawn(CreaturePrefab("Player"), -1.0f);

		// As an alien's self-destruct attack spawns its blast and sets it at once.
		GameObject prefab = Prefab("BLAST", "Default");
		prefab.AddComponent<Explosive>().m_radius = 2.0f;
		GameObject blast = ObjectPoolManager.Spawn(prefab, Vector3.zero, Quaternion.identity);
		Explosive explosive = blast.GetComponent<Explosive>();
		explosive.m_power = 1.0f;
		explosive.m_targetLayerMask = 1 << LayerMask.NameToLayer("Enemy");
		Engine.Run(0.1f);

		Assert.False(near.IsLive());
		Assert.True(far.IsLive());
		Assert.True(friend.IsLive());
		Assert.False(blast.activeSelf);
	}

	[Fact]
	public void DestroyCheckerCompletesWhenItsLockedTargetsDie()
	{
		GameObject enemies = CreaturePrefab("Enemy");
		Creature first = Spawn(enemies, 0), second = Spawn(enemies, 2);

		// A wave's state machine waiting for both creatures.
		GameObject wave = Prefab("WAVE", "Default");
		PlayMakerFSM fsm = wave.AddComponent<PlayMakerFSM>();
		CheckDestroy check = new CheckDestroy { m_targetList = new[] { first, second }, m_perfactEvent = new FsmEvent("CLEARED") };
		fsm.states = new[]
		{
			new FsmState { name = "WAIT", actions = new FsmStateAction[] { check }, transitions = new[] { new FsmTransition { eventName = "CLEARED", toState = "CLEARED" } } },
			new FsmState { name = "CLEARED", actions = new FsmStateAction[0] },
		};
		wave.SetActive(true);
		Engine.Frame();

		first.OnDamage(null, 1);
		Engine.Run(0.5f);
		Assert.Equal("WAIT", fsm.ActiveStateName);
		second.OnDamage(null, 1);
		RunUntil(() => "CLEARED" == fsm.ActiveStateName, 1, "the wave is cleared when both targets died");
	}

	[Fact]
	public void AGroupCheckerDoesNotWaitForANestAnotherCheckerHolds()
	{
		GameObject enemies = CreaturePrefab("Enemy");
		Creature held = Spawn(enemies, 0), nest = Spawn(enemies, 2);
		GameObject group = new GameObject("NESTS");
		nest.transform.parent = group.transform;
		held.transform.parent = group.transform;

		// One state checks the first nest alone and the whole group at once.
		GameObject wave = Prefab("WAVE", "Default");
		PlayMakerFSM fsm = wave.AddComponent<PlayMakerFSM>();
		fsm.states = new[]
		{
			new FsmState { name = "WAIT", actions = new FsmStateAction[] { new CheckDestroy { m_targetList = new[] { held } }, new CheckGroupDestroy { m_targetGroup = group, m_perfactEvent = new FsmEvent("CLEARED") } }, transitions = new[] { new FsmTransition { eventName = "CLEARED", toState = "CLEARED" } } },
			new FsmState { name = "CLEARED", actions = new FsmStateAction[0] },
		};
		wave.SetActive(true);
		Engine.Frame();
		held.OnDamage(null, 1);
		nest.OnDamage(null, 1);
		RunUntil(() => "CLEARED" == fsm.ActiveStateName, 1, "the group is cleared when both nests died");
	}

	[Fact]
	public void PatrolHandsOverOnArrival()
	{
		GameObject prefab = CreaturePrefab("Enemy");
		prefab.AddComponent<Rigidbody>().drag = 29.0f;
		CreatureAIController controller = prefab.AddComponent<CreatureAIController>();
		AIStateSimplePatrol patrol = prefab.AddComponent<AIStateSimplePatrol>();
		AIStateStand stand = prefab.AddComponent<AIStateStand>();
		foreach (AIState state in new AIState[] { patrol, stand })
		{
			state.m_animationClips = new AnimationClip[0];
			state.m_audioClips = new AudioClip[0];
		}
		patrol.m_name = "PATROL";
		stand.m_name = "STAND";
		patrol.m_stateAfterPatrol = stand;
		controller.m_defState = patrol;

		Creature creature = Spawn(prefab, 0);
		AIController spawned = (AIController)creature.m_controller;
		Assert.Equal("PATROL", spawned.m_curState.Name);
		RunUntil(() => "STAND" == spawned.m_curState.Name, 5, "the patrol hands over on arrival");
		Assert.InRange(creature.transform.position.magnitude, 0.01f, 3.0f);
	}
}
