/*
 * Marks the six-slot attribute container as serializable and passes its three constructors
 * straight to the base class.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public sealed class SerializableAttributes : Attributes
{
	public SerializableAttributes() : base()
	{}
	
	public SerializableAttributes(SerializableAttributes src) : base(src)
	{}
	
	public SerializableAttributes(List<Attr> attrList) : base(attrList)
	{}
}
