/*
 * Fires m_shots pellets per shot from the first spawn point, each rotated from the owner's angles
 * by a random offset, and lets the weapon fire sooner once switched on.
 */
using UnityEngine;

public class ShotgunWeapon : Weapon
{

	public GameObject m_bulletPrefab;
	public int m_shots = 5;

	public override float Operating ()
	{
		float ret = base.Operating();
		Projectile bullet = null;
		Vector3 ownerAngles = new Vector3 (0, 0, 0);
		if (null != m_rotation) {
			ownerAngles = m_rotation.rotation.eulerAngles;
		} else {
			ownerAngles = m_transform.localEulerAngles;
		}
		Transform spawnPoint = m_spawnPoints[0];
		
		for (int i = 0;i < m_shots;i++) {
			Vector3 at = new Vector3(0, spawnPoint.localEulerAngles.x, 0); 
			// Each pellet gets up to ±2 degrees of random pitch and up to ±m_coneAngle of random
			// yaw.
			at += new Vector3(Random.Range(-2f, 2f), Random.Range(-m_coneAngle, m_coneAngle), 0);
			GameObject obj = ObjectPoolManager.Spawn(m_bulletPrefab, spawnPoint.position, Quaternion.Euler(ownerAngles+at));
			bullet = obj.GetComponent<Projectile>();
			bullet.m_firer = m_operator.m_driver;
			// Splits power across pellets and shots per second, e.g. Power 50, 5 shots and
			// m_frequency 2 give 5 per pellet.
			bullet.m_power = m_operator.Power/m_shots/m_frequency;
			if (null != m_operator.m_driver) {
				bullet.m_targetLayerMask  = m_operator.m_driver.m_hostileLayerMask;
			}
		}
		if(!m_muzzlePlay) {
			StartCoroutine(ShowMuzzleEffect());
		}
		return ret;
	}
	
	public override bool SwitchOn ()
	{
		if(!base.SwitchOn()) {
			return false;
		}
		// Backdates m_lastFireTime by three quarters of one fire interval, e.g. 0.375 s when
		// m_frequency is 2.
		m_lastFireTime = Time.time - 1f/m_frequency*0.75f;
		return true;
	}
	
}
