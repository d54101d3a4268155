/*
 * An attack that starts its coroutine on the first update. When the hit fires, it spawns
 * projectiles with no firer, plays an explosion effect and makes the creature self-destruct. With
 * more than one projectile, each gets a random full-circle yaw; with one, it uses the spawn
 * point's yaw plus up to ±10 degrees. It never reports a target invalid and bypasses the base
 * update checks, so range and facing do not matter.
 */
using UnityEngine;

public class AIStateAttackSelfDestruct : AIStateAttack
{
	public int			m_projectileCount = 1;
	[HideInInspector]
	public GameObject	m_projectilePrefab;
	public Transform	m_projectileSpawnPoint;
	protected Animation	m_animation;
	protected int		m_spawnPointIndex;
	protected MuzzleFlashEffectWithLineRenderer[]	m_muzzleEffect;
	[HideInInspector]
	public GameObject	m_explosivePrefab;
	public Transform	m_explosiveTransform;

	public AIStateAttackSelfDestruct()
	{
	}

	public override void OnEnterState()
	{
		base.OnEnterState();
	}

	protected override void Action( Entity target, float attackPower, float range )
	{
		base.Action( target, attackPower, range );

		// A creature that is already dead spawns nothing and does not self-destruct.
		if( false == m_creature.IsLive() ) {
			return;
		}

		if( 1 < m_projectileCount ) {
			for( int i=0; i<m_projectileCount; i++ ) {
				Vector3 position = m_projectileSpawnPoint.position;
				// The integer form of Random.Range gives 0 to 359 degrees, and a further ±10 is
				// added.
				Vector3 myRotation = new Vector3( 0.0f, Random.Range( 0, 360 ), 0.0f );
				myRotation += new Vector3( 0.0f, Random.Range(-10.0f, 10.0f), 0.0f );
				GameObject newProjectile = ObjectPoolManager.Spawn( m_projectilePrefab, position, Quaternion.Euler( myRotation ) );
				Explosive projectile = newProjectile.GetComponent<Explosive>();
				if( null != projectile ) {
					projectile.m_firer = null;
					projectile.m_power = attackPower * m_powerRate;
					projectile.m_targetLayerMask = m_creature.m_hostileLayerMask;
				}
			}
		} else {
			Vector3 position = m_projectileSpawnPoint.position;
			Vector3 myRotation = new Vector3( 0.0f, m_projectileSpawnPoint.eulerAngles.y, 0.0f );
			myRotation += new Vector3( 0.0f, Random.Range(-10.0f, 10.0f), 0.0f );
			GameObject newProjectile = ObjectPoolManager.Spawn( m_projectilePrefab, position, Quaternion.Euler( myRotation ) );
			Explosive projectile = newProjectile.GetComponent<Explosive>();
			if( null != projectile ) {
				projectile.m_firer = null;
				projectile.m_power = attackPower * m_powerRate;
				projectile.m_targetLayerMask = m_creature.m_hostileLayerMask;
			}
		}

		if( null != m_explosivePrefab ) {
			ObjectPoolManager.PlayEffect( m_explosivePrefab, m_creature.m_transform.position, m_creature.m_transform.rotation );
		}

		m_creature.SelfDestruct( m_creature, true );
	}

	public override bool IsInvalidTarget( Entity target )
	{
		return	false;
	}

	protected override bool _Update()
	{
		if( m_attacking ) {
			return	false;
		}

		// StartCoroutine runs up to the first wait at once, setting m_attacking, so later updates
		// do not start a second run.
		StartCoroutine( ExecuteAttackAction() );
		return	true;
	}

	protected override bool _FixedUpdate()
	{
		return	true;
	}
}
