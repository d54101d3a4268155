/*
 * A patrol state that only calls its base enter and leave behaviour and adds a component-menu
 * entry.
 */
using UnityEngine;



[AddComponentMenu("[ElviRix]/Alien Shooter/AI/AIStatePatrol")]
public class AIStatePatrol : AIState
{


	public AIStatePatrol()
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
