/*
 * A ranged attack that spawns pooled projectiles from configured spawn points. Each projectile is
 * given the creature as its firer, the scaled power and the hostile layer mask, and the matching
 * muzzle effect flashes. With m_isAtOnce it fires from all points and splits the power; otherwise
 * it fires from one point per shot, cycling in order. A shoot clip is layered additively and
 * restarted on every shot. The line of fire is tested with two sideways-offset line casts against
 * the Static layer, and the editor gizmo draws the same casts.
 */
using UnityEngine;

public class AIStateAttackRange : AIStateAttack
{
	public GameObject		m_projectilePrefab;
	public AnimationClip	m_shootAnimationClip;
	public Transform[]		m_projectileSpawnPoints;
	public bool				m_isAtOnce = false;
	protected Animation		m_animation;
	protected int			m_spawnPointIndex;
	protected MuzzleFlashEffectWithLineRenderer[]	m_muzzleEffect;
	protected int	m_staticLayer;

	public AIStateAttackRange() : base()
	{
	}

	public override void Initialize(AIController controller)
	{
		base.Initialize(controller);
		m_animation = m_creature.m_animation;
		if( null != m_animation && null != m_shootAnimationClip ) {
			// A high layer with additive blending plays the shoot clip on top of whatever movement
			// clip is running, once per trigger.
			m_animation[m_shootAnimationClip.name].layer = 100;
			m_animation[m_shootAnimationClip.name].weight = 1.0f;
			m_animation[m_shootAnimationClip.name].speed = 1.0f;
			m_animation[m_shootAnimationClip.name].wrapMode = WrapMode.Once;
			m_animation[m_shootAnimationClip.name].blendMode = AnimationBlendMode.Additive;
		}
		if( null != m_projectileSpawnPoints ) {
			m_muzzleEffect = new MuzzleFlashEffectWithLineRenderer[m_projectileSpawnPoints.Length];
			for( int i=0; i<m_projectileSpawnPoints.Length; i++ ) {
				// The effects are indexed like the spawn points and may be null; Action relies on
				// both arrays having the same length.
				m_muzzleEffect[i] = m_projectileSpawnPoints[i].GetComponentInChildren<MuzzleFlashEffectWithLineRenderer>();
			}
		}

		// Boxes를 제외하고 플레이어가 태어날 때 이미 준비되어 있는 그 밖의 Static 객체들.
		m_staticLayer = 1 << LayerMask.NameToLayer( "Static" );
	}

	public override bool IsBlockedFront( Entity target )
	{
		if( null == target ) {
			return	false;
		}

		Vector3	adjust = Vector3.up * 0.25f;
		Vector3	adjustRight = m_transform.right * m_creature.m_colliderSize;
		Vector3	adjustLeft = adjustRight * -1.0f;
		// Each cast starts beside the body at one collider size sideways, raised 0.25 and one unit
		// behind, and ends at the target raised 0.25. A hit on either side counts as blocked, so
		// both edges of the body need a clear line.
		if( true == Physics.Linecast( m_transform.position + adjustRight + adjust - m_transform.forward, target.m_transform.position + adjust, out m_hitInfo, m_staticLayer ) ) {
			return	true;
		}
		if( true == Physics.Linecast( m_transform.position + adjustLeft + adjust - m_transform.forward, target.m_transform.position + adjust, out m_hitInfo, m_staticLayer ) ) {
			return	true;
		}

		return	false;
	}

	public override bool IsInvalidTarget( Entity target )
	{
		if( false == m_attacking ) {
			if( Vector3.Distance( target.m_transform.position, m_transform.position ) > GetEffectiveRange() ) {
				return	true;
			}
		}
		return	false;
	}

	protected override	void	Action( Entity target, float attackPower, float range )
	{
		base.Action( target, attackPower, range );

		if( null == m_projectilePrefab ) {
			return;
		}

		if( null != m_shootAnimationClip ) {
			string occurAnimationName = m_shootAnimationClip.name;
			if( true == m_animation.IsPlaying(occurAnimationName) ) {
				// Rewinding a clip that is already playing restarts it for rapid shots instead of
				// letting the earlier play finish.
				m_animation.Rewind(occurAnimationName);
			} else {
				m_animation.Play( occurAnimationName );
			}
		}

		if( true == m_isAtOnce ) {
			int muzzleCount = 0;
			foreach( Transform spawn in m_projectileSpawnPoints ) {
				Vector3 position = spawn.position;
				GameObject newProjectile = ObjectPoolManager.Spawn( m_projectilePrefab, position, spawn.rotation );
				Explosive projectile = newProjectile.GetComponent<Explosive>();
				if( null != projectile ) {
					projectile.m_firer = m_creature;
					// Power is split across the points: 30 power, rate 1 and 3 points give 10 per
					// projectile.
					projectile.m_power = attackPower * m_powerRate / m_projectileSpawnPoints.Length;
					projectile.m_targetLayerMask = m_creature.m_hostileLayerMask;
				}
				if( null != m_muzzleEffect[muzzleCount] ) {
					m_muzzleEffect[muzzleCount].Activate( 0.1f );
				}
				muzzleCount++;
			}
		} else {
			Transform spawn = m_projectileSpawnPoints[m_spawnPointIndex];
			Vector3 position = spawn.position;
			GameObject newProjectile = ObjectPoolManager.Spawn( m_projectilePrefab, position, spawn.rotation );
			Explosive projectile = newProjectile.GetComponent<Explosive>();
			if( null != projectile ) {
				projectile.m_firer = m_creature;
				projectile.m_power = attackPower * m_powerRate;
				projectile.m_targetLayerMask = m_creature.m_hostileLayerMask;
			}
			if( null != m_muzzleEffect[m_spawnPointIndex] ) {
				m_muzzleEffect[m_spawnPointIndex].Activate( 0.1f );
			}
			// Cycles through the points; with 3 points, the shots use 0, 1, 2, 0 and so on.
			m_spawnPointIndex = (m_spawnPointIndex+1)%m_projectileSpawnPoints.Length;
		}
	}

	// 옆에 에디터에서 장애물 체크하는 루틴 참고.
	protected override void OnDrawGizmosSelected()
	{
		base.OnDrawGizmosSelected();
		Gizmos.color = Color.red;
		if( null != m_target) {
			Vector3	adjust = Vector3.up * 0.25f;
			Vector3	adjustRight = m_transform.right * m_creature.m_colliderSize;
			Vector3	adjustLeft = adjustRight * -1.0f;

			Gizmos.color = Color.yellow;
			// The gizmo draws each cast yellow when clear and red when it hits the Static layer.
			if( true == Physics.Linecast( m_transform.position + adjustRight + adjust - m_transform.forward, m_target.transform.position + adjust, out m_hitInfo, m_staticLayer ) ) {
				Gizmos.color = Color.red;
			}
			Gizmos.DrawLine( m_transform.position + adjustRight + adjust - m_transform.forward, m_target.transform.position + adjust );

			Gizmos.color = Color.yellow;
			if( true == Physics.Linecast( m_transform.position + adjustLeft + adjust - m_transform.forward, m_target.transform.position + adjust, out m_hitInfo, m_staticLayer ) ) {
				Gizmos.color = Color.red;
			}
			Gizmos.DrawLine( m_transform.position + adjustLeft + adjust - m_transform.forward, m_target.transform.position + adjust );
		}
	}
}
