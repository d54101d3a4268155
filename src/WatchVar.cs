/*
 * Gives typed access to WatchVarBase's stored object, casting it to T on each read.
 */
using UnityEngine;


public class WatchVar<T> : WatchVarBase
{
	public WatchVar(string name) : base(name) {}
	public WatchVar(string name, T val) : base(name, val) {}

	public T Value {
		get { return (T)_value; }
		set { _value = value; }
	}
}
