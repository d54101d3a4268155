/*
 * NPC is the base for AI-driven characters with a flat attack power. On Start it hands itself to
 * any weapon operator as driver, and it rebuilds stats on first enable. While force-moving it
 * reports "MOVE" once within 0.5 units of the target. Attack start and stop are mirrored to the
 * animation controller and the weapon operator. It can also toggle AI control and steer a
 * CreatureAIController out of its follow-commander state.
 */
using UnityEngine;

public class NPC : Creature {

	[HideInInspector] public MechOperator m_weaponOperator = null;
	[HideInInspector] public Transform m_upperBoneForMixing = null;
	
	protected float m_attackPower = 1f;
	
	protected override void Start() {
		base.Start();
		
		if(null != m_weaponOperator)
			m_weaponOperator.SetDriver(this);
	}

	protected override void OnEnable() {
		if(m_instantiated == false) {
			UpdateStats(true);
		}
		
		base.OnEnable();
	}

	public override float GetAttackPower() {
		return m_attackPower;
	}
	
	private Vector3 m_forceMoveTarget = Vector3.zero;
	
	protected override void Update() {
		base.Update();
		
		if(m_forceMoving) {
			CheckArriveToTarget();
		}
	}
	
	private void CheckArriveToTarget() {
		// Arrival means being within 0.5 units. After reporting "MOVE", m_forceMoving is cleared
		// so the check stops.
		if(0.5f >= Vector3.Distance(m_transform.position, m_forceMoveTarget)) {
			OnSimpleChecked("MOVE");
			m_forceMoving = false;
		}
	}
	
	public override void OnStartAttack() {
		if(m_animationController) m_animationController.OnStartAttack();
		if(null != m_weaponOperator) m_weaponOperator.SwitchOn();
	}
	
	public override void OnStopAttack() {
		Debug.Log("NPC STOP ATTACK");
		if(m_animationController) 
				m_animationController.OnStopAttack();
		if(null != m_weaponOperator) {
			m_weaponOperator.SwitchOff();
		}
	}

	public void EnableAIController(bool enable) {
		if(null != m_controller) {
			m_controller.IsEnableControl = enable;
			m_controller.IsEnableAttackControl = enable;
		}
	}
	
	public void IgnoreFollowState() {
		// Only a CreatureAIController with an AIStateFollowCommander is affected. The state is
		// flagged as ignored and the controller is reset to its default state.
		if(m_controller is CreatureAIController) {
			
			AIStateFollowCommander behavior = m_controller.GetComponent<AIStateFollowCommander>();
			if(null != behavior) {
				behavior.IgnoreState = true;
				(m_controller as CreatureAIController).SetDefaultState();
			}
		}
	}
}
