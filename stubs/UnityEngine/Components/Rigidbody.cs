// Stand-in for the Unity engine (UnityEngine.Rigidbody, ForceMode): a body that the physics stand-in
// moves each fixed step. Forces wait for the step, as in Unity: velocity += impulses + forces * dt,
// then drag (velocity *= max(0, 1 - drag * dt)), then position += velocity * dt; angular velocity
// (radians a second, capped at 7 like Unity's maxAngularVelocity) turns the rotation the same way.
// Kinematic bodies are left alone. There is no gravity (the plain world has no ground to land on).
// Layouts set: mass, drag, angularDrag, isKinematic.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		const float MaxAngularVelocity = 7f;

		[SerializeField] float m_Mass = 1f;
		[SerializeField] float m_Drag;
		[SerializeField] float m_AngularDrag = 0.05f;
		[SerializeField] bool m_IsKinematic;

		Vector3 m_velocity, m_angularVelocity;
		Vector3 m_impulse, m_force, m_angularImpulse, m_torque;

		public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(value, 1e-7f); } }
		public float drag { get { return m_Drag; } set { m_Drag = value; } }
		public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; } }
		public Vector3 angularVelocity { get { return m_angularVelocity; } set { m_angularVelocity = value; } }

		public void AddForce(Vector3 force, ForceMode mode) { Add(ref m_impulse, ref m_force, force, mode); }
		// Torque divides by the mass alone (no inertia tensor in the plain world).
		public void AddTorque(Vector3 torque, ForceMode mode) { Add(ref m_angularImpulse, ref m_torque, torque, mode); }

		public void Sleep()
		{
			m_velocity = m_angularVelocity = Vector3.zero;
			m_impulse = m_force = m_angularImpulse = m_torque = Vector3.zero;
		}

		void Add(ref Vector3 impulse, ref Vector3 force, Vector3 value, ForceMode mode)
		{
			switch(mode)
			{
				case ForceMode.Force: force += value / m_Mass; break;
				case ForceMode.Acceleration: force += value; break;
				case ForceMode.Impulse: impulse += value / m_Mass; break;
				default: impulse += value; break;
			}
		}

		// One fixed step of this body (EngineHooks.FixedStep through Physics.Step).
		internal void Integrate(float dt)
		{
			if(m_IsKinematic)
			{
				m_impulse = m_force = m_angularImpulse = m_torque = Vector3.zero;
				return;
			}
			m_velocity = (m_velocity + m_impulse + m_force * dt) * Mathf.Max(0f, 1f - m_Drag * dt);
			m_angularVelocity = (m_angularVelocity + m_angularImpulse + m_torque * dt) * Mathf.Max(0f, 1f - m_AngularDrag * dt);
			if(m_angularVelocity.magnitude > MaxAngularVelocity) m_angularVelocity = m_angularVelocity.normalized * MaxAngularVelocity;
			m_impulse = m_force = m_angularImpulse = m_torque = Vector3.zero;

			Transform t = transform;
			if(m_velocity.sqrMagnitude > 0f) t.position += m_velocity * dt;
			float w = m_angularVelocity.magnitude;
			if(w > 0f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_angularVelocity / w) * t.rotation;
		}
	}
}
