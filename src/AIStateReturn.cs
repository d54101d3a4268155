/*
 * A return state that only calls its base enter and leave behaviour and adds a component-menu
 * entry.
 */
using UnityEngine;



[AddComponentMenu("[ElviRix]/Alien Shooter/AI/AIStateReturn")]
public class AIStateReturn : AIState
{


	public AIStateReturn()
	{
	}

	public override void OnEnterState()
	{
		base.OnEnterState();


	}
	public override void OnLeaveState()
	{
		base.OnLeaveState();
	}



}
