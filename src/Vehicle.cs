using UnityEngine;

/// <summary>
/// A vehicle the local player can board. Walking into its trigger brings up the control bar with
/// the board and alight buttons. The driver sits at m_seat. Each fixed step the driver's input,
/// passed on by Human, moves the vehicle at m_speed and turns it towards the facing direction (the
/// movement direction when there is none), and the driver's attack switches the mounted weapons on
/// and off.
/// </summary>
public class Vehicle : MonoBehaviour
{
	public GameObject	m_controlBarPrefab;
	public Transform	m_seat;
	public MechOperator	m_weaponOperator;
	public float		m_speed = 5.0f;
	/// <summary>
	/// Degrees per second.
	/// </summary>
	public float		m_angularSpeed = 360.0f;

	protected Transform	m_transform;
	protected Creature	m_driver;

	private VehicleControlBar	m_controlBar;
	private Vector3		m_movementDirection = Vector3.zero;
	private Vector3		m_facingDirection = Vector3.zero;

	public Vector3 MovementDirection
	{
		set { m_movementDirection = value; }
	}

	public Vector3 FacingDirection
	{
		set { m_facingDirection = value; }
	}

	protected virtual void Awake()
	{
		m_transform = transform;
		if (null == m_seat)
			m_seat = m_transform;
	}

	protected virtual void OnTriggerEnter(Collider other)
	{
		// Only the living local player brings up the bar, and only one bar at a time.
		if (null != m_controlBar || null == m_controlBarPrefab)
			return;

		LocalPlayer player = other.GetComponent<LocalPlayer>();
		if (null == player || !player.IsLive())
			return;

		GameObject controlBar = (GameObject)Instantiate(m_controlBarPrefab);
		m_controlBar = controlBar.GetComponent<VehicleControlBar>();
		m_controlBar.SetVehicle(this);
		m_controlBar.Activate();
	}

	protected virtual void FixedUpdate()
	{
		if (null == m_driver)
			return;

		float deltaTime = Time.deltaTime;
		Vector3 movement = m_movementDirection;
		movement.y = 0.0f;
		m_transform.position += movement * (m_speed * deltaTime);

		Vector3 facing = (Vector3.zero != m_facingDirection) ? m_facingDirection : movement;
		facing.y = 0.0f;
		if (Vector3.zero != facing)
			m_transform.rotation = Quaternion.RotateTowards(m_transform.rotation, Quaternion.LookRotation(facing), m_angularSpeed * deltaTime);

		SeatDriver();
	}

	/// <summary>
	/// Null puts the current driver out. A human driver is told through OnStartDriving and
	/// OnStopDriving, and the mounted weapons fire for the driver.
	/// </summary>
	public void SetDriver(Creature driver)
	{
		if (driver == m_driver)
			return;

		if (null != m_driver)
		{
			Creature oldDriver = m_driver;
			OnStopAttack();
			m_driver = null;
			if (null != m_weaponOperator)
				m_weaponOperator.m_driver = null;

			Human human = oldDriver as Human;
			if (null != human)
				human.OnStopDriving();
		}

		m_driver = driver;
		m_movementDirection = Vector3.zero;
		m_facingDirection = Vector3.zero;

		if (null != m_driver)
		{
			if (null != m_weaponOperator)
				m_weaponOperator.m_driver = m_driver;

			Human human = m_driver as Human;
			if (null != human)
				human.OnStartDriving(this);

			SeatDriver();
		}
	}

	public virtual void OnStartAttack()
	{
		if (null != m_weaponOperator)
			m_weaponOperator.SwitchOn();
	}

	public virtual void OnStopAttack()
	{
		if (null != m_weaponOperator)
			m_weaponOperator.SwitchOff();
	}

	private void SeatDriver()
	{
		m_driver.m_transform.position = m_seat.position;
		m_driver.m_transform.rotation = m_seat.rotation;
	}
}
