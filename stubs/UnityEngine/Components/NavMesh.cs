// Stand-in for the Unity engine (UnityEngine.NavMeshAgent, NavMesh, NavMeshPath, NavMeshPathStatus):
// the plain world has no navigation mesh, so every path is the straight line from start to end.
// An enabled agent on an active object walks straight to its destination at speed each fixed step,
// stopping stoppingDistance short of it; with updateRotation it turns toward its heading at
// angularSpeed. Stop() halts it until a new destination.
// Layouts set: speed, angularSpeed, stoppingDistance, updateRotation.

namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

	public sealed class NavMeshPath
	{
		internal Vector3[] m_corners = new Vector3[0];

		public NavMeshPath() { }

		public Vector3[] corners { get { return (Vector3[])m_corners.Clone(); } }
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

		public void ClearCorners()
		{
			m_corners = new Vector3[0];
			status = NavMeshPathStatus.PathInvalid;
		}
	}

	public static class NavMesh
	{
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
		{
			path.m_corners = new[] { sourcePosition, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		[SerializeField] float m_Speed = 3.5f;
		[SerializeField] float m_AngularSpeed = 120f;
		[SerializeField] float m_StoppingDistance;
		[SerializeField] bool m_UpdateRotation = true;

		Vector3 m_destination;
		bool m_hasPath, m_stopped;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public float angularSpeed { get { return m_AngularSpeed; } set { m_AngularSpeed = value; } }
		public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
		public bool updateRotation { get { return m_UpdateRotation; } set { m_UpdateRotation = value; } }
		public Vector3 destination { get { return m_destination; } set { SetDestination(value); } }

		public bool SetDestination(Vector3 target)
		{
			m_destination = target;
			m_hasPath = true;
			m_stopped = false;
			return true;
		}

		public void Stop() { Stop(false); }
		public void Stop(bool stopUpdates)
		{
			m_stopped = true;
		}

		internal static void Step(float dt)
		{
			foreach(NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>())
				if(agent && agent.enabled && agent.gameObject.activeInHierarchy) agent.Walk(dt);
		}

		void Walk(float dt)
		{
			if(!m_hasPath || m_stopped || dt <= 0f) return;
			Transform t = transform;
			Vector3 to = m_destination - t.position;
			float left = to.magnitude - m_StoppingDistance;
			if(left <= 0f) return;
			Vector3 step = to / to.magnitude * Mathf.Min(m_Speed * dt, left);
			t.position += step;
			Vector3 heading = new Vector3(step.x, 0f, step.z);
			if(m_UpdateRotation && heading.sqrMagnitude > 1e-12f)
				t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(heading), m_AngularSpeed * dt);
		}
	}
}
