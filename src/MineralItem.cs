/*
 * Drop pickup carrying a mineral code. Acquiring it behaves exactly as in DropItem.
 */
using UnityEngine;

public sealed class MineralItem : DropItem
{
	public string m_mineralItemCode = string.Empty;
	
	protected override void OnAcquiredByPlayer(Player player)
	{
		base.OnAcquiredByPlayer( player );		
	}
};
