/*
 * Third-person follow camera. Each LateUpdate pulls the camera toward the target plus a preset
 * offset and eases its rotation toward a preset angle, using m_smoothing as the Lerp rate. Focus
 * and Top switch to a close-up or a top-down preset and turn free mode off. Only Restore turns
 * free mode on. In free mode, two short raycasts from head height pick between the normal preset
 * and a steeper near-wall one on every frame. Shake adds up to one second of random jitter after
 * the damped move.
 */
using UnityEngine;

public class ASThirdPersonCamera : ASCamera
{
	public Vector3	m_limitCenter		= Vector3.zero;
	public Vector3	m_limitSize			= Vector3.zero;

	private const float DISTANCE_FROM_WALL = 1.0f;

	public float m_smoothing = 1.0f;

	private Vector3 m_offsetToTarget = Vector3.zero;
	private Vector3 m_localRotate = Vector3.zero;

	private Vector3 m_playOffsetToTarget = new Vector3(-4, 7, -4);
	private Vector3 m_playLocalRotate = new Vector3(50, 45, 0);

	private Vector3 m_playWOffsetToTarget = new Vector3(-1, 7, -1);
	private Vector3 m_playWLocalRotate = new Vector3(80, 45, 0);

	private Vector3 m_playTOffsetToTarget = new Vector3(-1, 7, -1);
	private Vector3 m_playTLocalRotate = new Vector3(90, 45, 0);

	private Vector3 m_focusedOffsetToTarget = new Vector3(-3, 2, -3);
	private Vector3 m_focusedLocalRotate = new Vector3(20, 45, 0);

	private Vector3 m_latestTargetPosition = Vector3.zero;
	private float	m_shakeTime;
	private Vector3 m_shakeOffset = Vector3.zero;
	private bool	m_freeMode;

	int m_collisionCheckLayer;

	private RaycastHit m_hitInfo = new RaycastHit();
	private float	m_offsetTime = 0.0f;

	public override void Awake()
	{
		base.Awake();

		// Bit mask that limits the wall raycasts in LateUpdate to the layer named Static.
		m_collisionCheckLayer = 1 << LayerMask.NameToLayer("Static");

		// Starts in the normal play preset with free mode off, so LateUpdate follows this offset
		// until Restore enables wall checks.
		m_offsetToTarget			= m_playOffsetToTarget;
		m_localRotate				= m_playLocalRotate;
	}

	public override void Start()
	{
		base.Start();
	}

	public override void SetCamera(Camera camera)
	{
		base.SetCamera(camera);
	}

	public override  void SetTarget(GameObject targetObject)
	{
		base.SetTarget(targetObject);

		// A target closer than 5 units is left to LateUpdate's smoothing, while a farther one
		// makes the camera snap straight to its preset.
		if( 5.0f <= Vector3.Distance(m_cameraTransform.position, m_targetTransform.position))
		{
			m_cameraTransform.rotation	= Quaternion.Euler(m_localRotate);
			m_cameraTransform.position	= m_targetTransform.position + m_offsetToTarget;

			// Resetting the previous position makes the next frame's movement vector measure from
			// the new target, not the old one.
			m_latestTargetPosition		= m_targetTransform.position;
		}
	}

	void LateUpdate()
	{
		if (null == m_targetTransform)
		{
			return;
		}

		float damping = m_smoothing;
		Vector3 finalPosition = m_targetTransform.position + m_offsetToTarget;

		// One frame of target motion scaled to unit length, or zero if it did not move, which
		// leads the camera one unit ahead in the direction of travel.
		Vector3 forwardVector = (m_targetTransform.position - m_latestTargetPosition);
		forwardVector.Normalize();

		if ( m_freeMode )
		{
			bool two	= false;
			Vector3 up	= Vector3.up * 1.5f; //->head height
			
			if (m_targetEntity != null)
			{
				// Casts one unit along -X and, if that hits nothing, along -Z. A hit on either
				// side selects the steeper near-wall preset.
				if ( Physics.Raycast(m_targetTransform.position + up, Vector3.right * -1, out m_hitInfo, DISTANCE_FROM_WALL, m_collisionCheckLayer) )
				{
					two = (null != m_hitInfo.collider);
				}
				
				if ( !two )
				{
					if ( Physics.Raycast(m_targetTransform.position + up, Vector3.forward * -1, out m_hitInfo, DISTANCE_FROM_WALL, m_collisionCheckLayer) )
					{
						two = (null != m_hitInfo.collider);
					}
				}
			}

			if (two)
			{
				m_offsetToTarget	= m_playWOffsetToTarget;
				m_localRotate		= m_playWLocalRotate;
				// Renewed on each frame with a wall hit, so the damping override below lasts about
				// one second after the last hit.
				m_offsetTime		= 1.0f;
			}
			else
			{
				m_offsetToTarget	= m_playOffsetToTarget;
				m_localRotate		= m_playLocalRotate;
			}

			if ( null != m_targetEntity && m_targetEntity.IsControllable)
			{
				// A controllable entity adds its facing to the lead, so the camera leans toward
				// where it points as well as where it moves.
				forwardVector += m_targetEntity.GetForward();
			}
		}

		m_offsetTime -= Time.deltaTime;

		// While the hold lasts, damping is forced to 1; e.g. m_smoothing 4 drops to 1, which slows
		// the move toward the new preset.
		if( 0.0f < m_offsetTime )
		{
			damping = 1.0f;
		}

		finalPosition += forwardVector + m_shakeOffset;

		// Damp motion
		m_cameraTransform.position = Vector3.Lerp(m_cameraTransform.position, finalPosition, damping * Time.deltaTime);
		// Rotation lerps at half the position rate on Euler angles; e.g. damping 1 at 60 fps
		// covers about 1/120 of the remaining angle per frame.
		m_cameraTransform.rotation = Quaternion.Euler(Vector3.Lerp(m_cameraTransform.rotation.eulerAngles, m_localRotate, damping * Time.deltaTime * 0.5f));
		
		// Stored after the move so the next frame's forward vector spans exactly one frame of
		// target motion.
		m_latestTargetPosition = m_targetTransform.position;

		if (0.0f < m_shakeTime)
		{
			m_shakeTime -= Time.deltaTime; 
			// Jitter of up to 0.05 on each axis is added after the damped move, so the next
			// frame's Lerp starts from the shaken position.
			m_cameraTransform.position += new Vector3(Random.Range(-0.05f, 0.05f), Random.Range(-0.05f, 0.05f), Random.Range(-0.05f, 0.05f));
		}

	}

	public override void Shake( float time )
	{
		// Shake time adds up but is capped at one second; e.g. 0.7 left plus 0.5 gives 1.
		m_shakeTime = Mathf.Min(1.0f, m_shakeTime + time);
	}
	
	public override void Focus()
	{
		base.Focus();

		// Turning free mode off stops LateUpdate from replacing this close-up preset with the
		// wall-check presets.
		m_freeMode			= false;
		m_offsetToTarget	= m_focusedOffsetToTarget;
		m_localRotate		= m_focusedLocalRotate;
	}

	public override void Top()
	{
		base.Top();

		m_freeMode			= false;
		m_offsetToTarget	= m_playTOffsetToTarget;
		m_localRotate		= m_playTLocalRotate;
	}

	public override void Restore()
	{
		base.Restore();

		// The only call that enables free mode, which lets LateUpdate choose between the normal
		// and near-wall presets on each frame.
		m_freeMode			= true;
		m_offsetToTarget	= m_playOffsetToTarget;
		m_localRotate		= m_playLocalRotate;
	}

}
