// Stand-in for the PlayMaker package (PlayMakerFSM): the component that runs a state machine (Fsm.cs)
// written in a layout. Awake builds it (variables bound, each action's Init then Awake), Start enters
// the start state, Update/LateUpdate/FixedUpdate drive the actions, OnTriggerEnter/Stay/Exit are
// passed to the current state's actions when an action asked for them (Fsm.HandleTrigger*).
// Disabling or destroying the component leaves the current state (OnExit); enabling it again
// restarts from the start state, as PlayMaker does by default.
//
// Layout form (actions are named after their type; their fields are attributes or child elements;
// FsmEvent fields take an event name; FsmInt/FsmFloat/FsmString take a value, or a variable by Name):
//   <PlayMakerFSM fsmName="Waves" startState="Wave 1">
//     <variables><FsmInt Name="COUNT" Value="3"/></variables>
//     <globalVariables><FsmInt Name="ITEMS" Value="0"/></globalVariables>
//     <states>
//       <item name="Wave 1">
//         <actions>
//           <StartLevel/>
//           <AddMissionToViewer m_missionTextId="MISSION_ITEMS"><m_parameter><item Name="ITEMS"/></m_parameter></AddMissionToViewer>
//           <CheckAliensCount m_count="0" m_equalEvent="CLEARED"/>
//         </actions>
//         <transitions>
//           <item eventName="CLEARED" toState="Wave 2"/>
//         </transitions>
//       </item>
//       <item name="Wave 2"><actions><WaveClear/></actions></item>
//     </states>
//     <globalTransitions><item eventName="FAILED" toState="Failed"/></globalTransitions>
//   </PlayMakerFSM>
// globalVariables declares PlayMakerGlobals variables and sets them to these values when the FSM
// starts; variables are this FSM's own. A state whose actions have all finished sends FINISHED.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	public string fsmName = "FSM";
	public string startState;
	public FsmState[] states;
	public FsmTransition[] globalTransitions;
	public NamedVariable[] variables;
	public NamedVariable[] globalVariables;

	Fsm m_fsm;
	bool m_running;

	public string ActiveStateName { get { return m_fsm != null ? m_fsm.ActiveStateName : null; } }

	public void SendEvent(string eventName)
	{
		if (m_fsm != null)
			m_fsm.Event(eventName);
	}

	void Awake() { m_fsm = new Fsm(this); }

	void Start()
	{
		m_running = true;
		m_fsm.Start();
	}

	void OnEnable()
	{
		if (m_running)
			m_fsm.Start();
	}

	void OnDisable()
	{
		if (m_fsm != null)
			m_fsm.Stop();
	}

	void Update() { m_fsm.Tick(Fsm.UPDATE); }
	void LateUpdate() { m_fsm.Tick(Fsm.LATE_UPDATE); }
	void FixedUpdate() { m_fsm.Tick(Fsm.FIXED_UPDATE); }

	void OnTriggerEnter(Collider other)
	{
		if (m_fsm != null && m_fsm.HandleTriggerEnter)
			m_fsm.Trigger(Fsm.ENTER, other);
	}

	void OnTriggerStay(Collider other)
	{
		if (m_fsm != null && m_fsm.HandleTriggerStay)
			m_fsm.Trigger(Fsm.STAY, other);
	}

	void OnTriggerExit(Collider other)
	{
		if (m_fsm != null && m_fsm.HandleTriggerExit)
			m_fsm.Trigger(Fsm.EXIT, other);
	}
}
