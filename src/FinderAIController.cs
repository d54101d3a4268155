/*
 * AIController with no additions; all of its behaviour is inherited.
 */
using UnityEngine;

public class FinderAIController : AIController {

	public FinderAIController () {
	
	}
}
