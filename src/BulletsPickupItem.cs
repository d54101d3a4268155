/*
 * Drop pickup tagged with a bullet type. Acquiring it behaves exactly as in DropItem.
 */
using UnityEngine;

public sealed class BulletsPickupItem : DropItem
{
	public BulletsInfo.Type m_bulletsType = BulletsInfo.Type._UNKNOWN;
	
	protected override void OnAcquiredByPlayer(Player player)
	{
		base.OnAcquiredByPlayer(player);
	}
};
