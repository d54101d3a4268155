/*
 * A named value kept for debugging; WatchVar<T> reads and writes it typed.
 */

public class WatchVarBase
{
	protected object _value;

	public WatchVarBase(string name) : this(name, null) {}

	public WatchVarBase(string name, object val)
	{
		_value = val;
	}
}
