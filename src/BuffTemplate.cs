/*
 * Component base that supplies a buff through GetBuff and has an inspector-hidden type.
 */
using UnityEngine;

public abstract class BuffTemplate : MonoBehaviour
{
	[HideInInspector]
	public Buff.Type m_type;
	
	abstract public Buff GetBuff();
}
