/*
 * Concrete AIState adding nothing beyond the base class behaviour.
 */
using UnityEngine;

public class AIStateDestroy : AIState
{
	public AIStateDestroy() : base() {}
} // eof AIStateDestroy
