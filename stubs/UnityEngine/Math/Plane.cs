// Stand-in for the Unity engine's Plane (UnityEngine.Plane): Dot(normal, p) + distance = 0.

namespace UnityEngine
{
	public struct Plane
	{
		Vector3 m_Normal;
		float m_Distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_Normal = inNormal.normalized;
			m_Distance = -Vector3.Dot(m_Normal, inPoint);
		}

		// enter: distance along the ray to the plane (negative when the plane is behind it).
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, m_Normal);
			float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
			if (Mathf.Approximately(vdot, 0f)) { enter = 0f; return false; }
			enter = ndot / vdot;
			return enter > 0f;
		}

		public override string ToString()
		{
			return string.Format("(normal:({0}, {1}, {2}), distance:{3})", Mathf.Fmt(m_Normal.x, "F1"), Mathf.Fmt(m_Normal.y, "F1"), Mathf.Fmt(m_Normal.z, "F1"), Mathf.Fmt(m_Distance, "F1"));
		}
	}
}
