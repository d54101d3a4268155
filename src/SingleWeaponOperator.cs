/*
 * Operator for a single weapon. Binding it to a creature applies the stored grade to the first
 * mech, points its rotation reference at the creature and parents it to the creature's mount.
 * Switching on, after the base delay, turns every mech on.
 */
using UnityEngine;

public class SingleWeaponOperator : WeaponOperator
{
	public SingleWeaponOperator ()
	{

	}

	public override void SetDriver (Creature creature, int offsetIndex, Vector3 scale)
	{
		base.SetDriver (creature, offsetIndex, scale);

		Weapon weapon = (Weapon)m_mechList [0];
		Transform weaponMountTransform = creature.GetMountTransform (weapon.m_mount);

		if (null != weaponMountTransform) {
			weapon.SetGrade ( m_weaponGrade );
			weapon.SetRotation (creature.m_transform);
			weapon.AttachToHand (weaponMountTransform);
		}
	}

	public override void SetAttachOffsetInfo (int offsetIndex)
	{
		base.SetAttachOffsetInfo (offsetIndex);

		if (0 < m_mechList.Length) {
			Weapon weapon = (Weapon)m_mechList [0];
			weapon.ResetAttachOffset ();
		}
	}

	protected override void DelayedSwitchOn ()
	{
		foreach (Mech mech in m_mechList)
			mech.SwitchOn ();
	}
}
