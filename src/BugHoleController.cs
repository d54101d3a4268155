using UnityEngine;

// ------------------------------------------------------------------------------------

[HutongGames.PlayMaker.Tooltip("버그홀을 활성화 하여 지정된 에일리언들이 스폰되도록 한다.")]
[HutongGames.PlayMaker.ActionCategory("Alien Shooter - EX")]
public class BugHoleController : HutongGames.PlayMaker.FsmStateAction
{
}
