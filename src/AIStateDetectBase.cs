/*
 * Abstract state that scans for hostiles and a commander on each physics step and hands off to
 * configured states. _FixedUpdate first searches the priority hostile layers, then the general
 * hostile layers, and sets the controller's target. Failing that, it looks for a commander on the
 * amicable layers, or hands off when the commander has moved away. The OnUpdateTarget and
 * OnUpdateCommander overrides switch to the configured state when given a target or a new
 * commander.
 */
using UnityEngine;

public abstract class AIStateDetectBase : AIState
{
	#region editor members
	[HideInInspector]
	public AIState m_stateDetectedHostile = null;
	[HideInInspector]
	public float m_maxHostileDetectableDistance = 0f;

	[HideInInspector]
	public AIState m_stateDetectedCommander = null;
	[HideInInspector]
	public float m_maxCommanderDetectableDistance = 0f;
	#endregion editor members

	protected AIStateDetectBase() {}
	
	public override Entity OnUpdateTarget(Entity target)
	{
		Entity oldTarget = base.OnUpdateTarget(target);
		if (null != m_stateDetectedHostile) {
			// Any non-null target triggers the switch, even when it equals the previous one.
			if ( null != target ) ChangeState(m_stateDetectedHostile);
		}
		
		return oldTarget;
	}
	
	public override Creature OnUpdateCommander(Creature commander)
	{
		Creature oldCommander = base.OnUpdateCommander(commander);
		if (null != m_stateDetectedCommander) {
			// Switches only when the commander changes to a different, non-null creature.
			if ( null == oldCommander || oldCommander != commander ) {
				if (null != commander) ChangeState(m_stateDetectedCommander);
			}
		}
		
		return oldCommander;
	}
	
	/// <summary>
	/// The first action found returns true, which sets the order: priority hostiles, then hostiles,
	/// then commander.
	/// </summary>
	protected override bool _FixedUpdate()
	{
		if ( base._FixedUpdate() )
			return true;
		
		if ( null != m_stateDetectedHostile && !m_stateDetectedHostile.IgnoreState ) {
			GameObject go = null;
			// An empty priority mask (0) skips the priority search entirely.
			if ( 0 < m_creature.m_priorityHostileLayerMask ) {
				go = m_creature.FindNearestTargetWithLayerMask( m_creature.m_priorityHostileLayerMask, m_maxHostileDetectableDistance );
				
				if ( null != go ) {
					Entity entity = go.GetComponent<Entity>();
					
					if ( null != entity ) {
						m_controller.Target = entity;
						return true;
					}
				}
			}
			
			go = m_creature.FindNearestTargetWithLayerMask( m_creature.m_hostileLayerMask, m_maxHostileDetectableDistance );
				
			if ( null != go ) {
				Entity entity = go.GetComponent<Entity>();
				
				if ( null != entity ) {
					m_controller.Target = entity;
					return true;
				}
			}
		}
		
		// A state flagged IgnoreState disables its whole detection branch.
		if ( null != m_stateDetectedCommander && !m_stateDetectedCommander.IgnoreState ) {
			if ( null == m_commander ) {
				var go = m_creature.FindNearestTargetWithLayerMask( m_creature.m_amicableLayerMask, m_maxCommanderDetectableDistance );
				
				if ( null != go ) {
					m_controller.Commander = go.GetComponent<Creature>();
					return true;
				}
			}
			else if ( 2f <= Vector3.Distance( m_commander.m_transform.position, m_transform.position ) ) {
				ChangeState(m_stateDetectedCommander);
				return true;
			}
		}
		
		return false;
	}
	
	protected override void OnDrawGizmosSelected()
	{
		base.OnDrawGizmosSelected();
		if ( null != m_stateDetectedHostile && 0f < m_maxHostileDetectableDistance ) {
			Gizmos.color = Color.red;
			// The sphere's radius is half of the distance passed to the search.
			Gizmos.DrawWireSphere( transform.position, m_maxHostileDetectableDistance * 0.5f );
		}
		
		if ( null != m_stateDetectedCommander && 0f < m_maxCommanderDetectableDistance ) {
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere( transform.position, m_maxCommanderDetectableDistance * 0.5f );
		}
	}
}
