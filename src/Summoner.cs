/*
 * A Destroyable that can enter with a fall or soar animation. With a non-NONE appearance type it
 * deactivates itself in Awake, and when it is later enabled it picks the matching clip as the
 * activation clip and spawns an appearance effect. On death it stops the spawn point group
 * assigned through SpawnPointGroup. OnSpawnedObject places a summon effect at each object it is
 * given.
 */
using UnityEngine;

public class Summoner : Destroyable {
	/* Summoner appear */
	public enum AppearanceType {
		NONE,
		FALL,
		SOAR
	}
	[HideInInspector]
	public AppearanceType m_appearanceType = AppearanceType.NONE;
	[HideInInspector]
	public AnimationClip m_fallAnimationClip = null;
	[HideInInspector]
	public AnimationClip m_soarAnimationClip = null;
	[HideInInspector]
	public GameObject m_appearanceEffectPrefab = null;
	[HideInInspector]
	public GameObject m_summonEffectPrefab = null;
	
	// private
	private AlienSpawnPointGroup m_spawnPointGroup = null;
	
	// Public
	/////////////////////////////////////////////////
	public AlienSpawnPointGroup SpawnPointGroup {
		set {
			m_spawnPointGroup = value;
		}
	}
	
	// Event
	/////////////////////////////////////////////////
	protected override void Awake() {
		base.Awake();

		/* Awake after appearance animation */
		if (AppearanceType.NONE != m_appearanceType) {
			base.gameObject.SetActive (false);
		}
	}

	protected override void OnEnable () {
		// Runs only while m_instantiated is false, before base.OnEnable, so
		// m_activateAnimationClip is set before the base class runs.
		if (!this.m_instantiated) {
			/* Appearance animation */
			if (null != m_animation && AppearanceType.NONE != m_appearanceType) {
				switch (m_appearanceType) {
				case AppearanceType.FALL:
					m_activateAnimationClip = m_fallAnimationClip;
					break;
				case AppearanceType.SOAR:
					m_activateAnimationClip = m_soarAnimationClip;
					break;
				}
			}
			if (null != m_appearanceEffectPrefab) {
				ObjectPoolManager.Spawn (m_appearanceEffectPrefab, m_transform.position, m_transform.rotation);
			}
		}

		base.OnEnable();
	}

	//@Override
	public override void OnDie(Creature killer, bool immediately) {
		if (null != m_spawnPointGroup) {
			m_spawnPointGroup.ForceStop ();
		}
		base.OnDie (killer, immediately);
	}
	
	// Public
	/////////////////////////////////////////////////
	public virtual void OnSpawnedObject(GameObject spawnedObject) {
		if (null != m_summonEffectPrefab) {
			// Uses Instantiate rather than the object pool used for the appearance effect.
			Instantiate (m_summonEffectPrefab, spawnedObject.transform.position, spawnedObject.transform.rotation);
		}
	}
}
