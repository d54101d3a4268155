/*
 * AIController with no additions; all of its behaviour is inherited.
 */
using UnityEngine;

public class CreatureAIController : AIController {

	public CreatureAIController () {
		
	}

}
