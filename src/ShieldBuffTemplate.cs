/*
 * Component that holds an inspector-hidden shield buff and returns it.
 */
using UnityEngine;

public class ShieldBuffTemplate : BuffTemplate
{
	[HideInInspector]
	public ShieldBuff m_buff = null;

	override public Buff GetBuff()
	{
		return m_buff;
	}

}
