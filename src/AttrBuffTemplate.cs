/*
 * Component that holds an inspector-hidden attribute buff and returns it.
 */
using UnityEngine;

public class AttrBuffTemplate : BuffTemplate
{
	[HideInInspector]
	public AttrBuff m_buff = null;

	override public Buff GetBuff()
	{
		return m_buff;
	}

}
