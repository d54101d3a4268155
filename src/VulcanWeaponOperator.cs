/*
 * Operator for a rotary gun that never draws on the driver's ammo. It always reports and consumes
 * one bullet, asks for no reload animation time, and spins its barrel transforms every frame while
 * switched on.
 */
using UnityEngine;

public class VulcanWeaponOperator : WeaponOperator
{
	public Transform[] m_gunbarrelTransforms;
	public Vector3 m_gunbarrelRotationAxis = Vector3.up;

	private Vector3 m_gunbarrelRotation = Vector3.zero;

	public VulcanWeaponOperator ()
	{

	}

	public override void SetDriver (Creature creature, int offsetIndex, Vector3 scale)
	{
		m_driver = creature;
		if (null == m_driver)
			enabled = false;
	}

	public override int GetBulletsCount ()
	{
		// 分配源不会自动消亡
		return 1;
	}

	public override int ConsumeBullet ()
	{
		// 分配源不会自动消亡
		return 1;
	}

	public override float OnStartReload (float defaultReloadingTime)
	{
		return 0;
	}

	protected override void DelayedSwitchOn ()
	{
		foreach (Mech mech in m_mechList)
			mech.SwitchOn ();
	}

	public override void SwitchOn ()
	{
		base.SwitchOn ();

		enabled = true;
	}

	public override void SwitchOff ()
	{
		base.SwitchOff ();

		enabled = false;
	}

	void Update ()
	{
		// 7200 degrees per second is 20 turns per second around m_gunbarrelRotationAxis. The angle
		// is accumulated and written each frame as an absolute local rotation.
		m_gunbarrelRotation += m_gunbarrelRotationAxis * 7200 * Time.deltaTime;

		foreach (Transform gunbarrel in m_gunbarrelTransforms)
			gunbarrel.localRotation = Quaternion.Euler (m_gunbarrelRotation);
	}

}
