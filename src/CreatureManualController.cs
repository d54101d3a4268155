/*
 * Player controller driven by the on-screen pad found at Start. Each Update turns the left stick
 * into a movement direction and the right stick into a facing direction, both relative to the
 * camera's yaw and flat on the ground. It writes them straight into the creature's fields and sets
 * attack from the right stick press. When the pad is disabled, it stops attacking and zeroes
 * movement instead.
 */
using UnityEngine;
using WelnoVan;

public class CreatureManualController : CreatureController
{				
	private VirtualPadController m_virtualPad;

	/*
	 * 移动输入相关参数
	 */
	private Quaternion	m_movementSpace;
	private Vector3		m_movementForward;	
	private Vector3		m_movementRight;
	private Plane		m_movementPlane;
	private float		m_cameraRotation = float.NaN;

	/*
	 * 暂停输入
	 */
	private PauseController m_pauseController;


	protected override void Start ()
	{
		base.Start ();

		m_movementPlane = new Plane (m_transform.up, m_transform.position + m_transform.up * 1.0f);
		m_movementDirection = Vector2.zero;
		m_facingDirection = Vector2.zero;

		m_virtualPad = FindObjectOfType (typeof(VirtualPadController)) as VirtualPadController;

		m_pauseController = FindObjectOfType (typeof(PauseController)) as PauseController;
	}	

	protected override void OnEnable ()
	{
		base.OnEnable ();

		// Camera.main is taken each time the component is enabled, and Update reads it every
		// frame.
		SetCamera (Camera.main);
	}	

	protected override void OnDisable ()
	{
		base.OnDisable ();
	}

	protected override void OnEnableControl ()
	{
	}

	protected override void OnDisableControl ()
	{
		IsAttack = false;
	}

	public override void OnStartAttack ()
	{
		base.OnStartAttack ();
	}

	public override void OnStopAttack ()
	{
		base.OnStopAttack ();
	}

	protected override void Update ()
	{
		base.Update ();

		if (null != m_virtualPad && false == m_virtualPad.enabled) {
			IsAttack = false;
			m_movementDirection = Vector3.zero;
			m_creature.m_movementDirection = m_movementDirection;
			return;
		}

		bool isAttack = false;

		//规划运动方向（移动系统）
		if(m_cameraRotation != m_refCamera.transform.eulerAngles.y){
			// The camera-relative basis is rebuilt only when the yaw changes. Example: a yaw of 90
			// gives forward (1,0,0) and right (0,0,-1), so stick input (0,1) moves along +X.
			m_movementSpace = Quaternion.Euler (0, m_refCamera.transform.eulerAngles.y, 0);
			m_movementForward = m_movementSpace * Vector3.forward;
			m_movementRight = m_movementSpace * Vector3.right;
			m_cameraRotation = m_refCamera.transform.eulerAngles.y;
		}
		
		if (null != m_virtualPad && m_virtualPad.enabled) {
			// 运动时的机身朝向与移动方向相同
			Vector2 movementDirection = m_virtualPad.MoveDirection;
			m_movementDirection = movementDirection.x * m_movementRight + movementDirection.y * m_movementForward;
			
			// criature主头方向
			Vector2 facingDirection = m_virtualPad.RightDirection;
			if (!facingDirection.Equals (Vector2.zero)) {
				m_facingDirection = facingDirection.x * m_movementRight + facingDirection.y * m_movementForward;
			}
            else {
				// A released right stick gives a zero facing.
				m_facingDirection = facingDirection;
            }
			
			isAttack = m_virtualPad.IsPressedRight ();
		}
		
		// Lengths above 1 are normalised: stick input (1,1) becomes about (0.707, 0, 0.707).
		// Shorter inputs keep their length.
		m_movementDirection = (m_movementDirection.sqrMagnitude > 1) ? m_movementDirection.normalized : m_movementDirection;
		m_facingDirection = (m_facingDirection.sqrMagnitude > 1) ? m_facingDirection.normalized : m_facingDirection;
		m_facingDirection.y = 0;

		m_creature.m_movementDirection = m_movementDirection;
		m_creature.m_facingDirection = m_facingDirection;

		if (IsEnableControl ) {
			// Attack follows the right stick only while control is on and the attack pad is
			// enabled; otherwise IsAttack keeps its last value.
			if (null != m_virtualPad && m_virtualPad.IsEnableAttackPad ())
				IsAttack = isAttack;
		}
		// While attacking, the creature turns to face its direction at once.
		m_creature.m_immediatelyFacing = IsAttack;
	}

	// 以下方法见unity官方API
	public static Vector3 PlaneRayIntersection (Plane plane, Ray ray)
	{

		float dist;
		plane.Raycast (ray, out dist);
		return ray.GetPoint (dist);
	}

	public static Vector3 ScreenPointToWorldPointOnPlane (Vector3 screenPoint, Plane plane, Camera camera)
	{
		Ray ray = camera.ScreenPointToRay (screenPoint);
		return PlaneRayIntersection (plane, ray);
	}

	public static float AngleAroundAxis (Vector3 dirA, Vector3 dirB, Vector3 axis)
	{
		dirA = dirA - Vector3.Project (dirA, axis);
		dirB = dirB - Vector3.Project (dirB, axis);

		float angle = Vector3.Angle (dirA, dirB);

		// Both directions are flattened onto the plane normal to the axis, and the sign comes from
		// the cross product. Forward to right about up gives +90.
		return angle * (Vector3.Dot (axis, Vector3.Cross (dirA, dirB)) < 0 ? -1 : 1);
	}
}
