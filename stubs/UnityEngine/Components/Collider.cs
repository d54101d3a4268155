// Stand-in for the Unity engine (UnityEngine.Collider, SphereCollider, BoxCollider, CapsuleCollider):
// plain shapes in world space for the physics stand-in. A sphere is its radius times the largest
// lossy scale around TransformPoint(center); a capsule is a segment along its direction with that
// radius; a box is axis-aligned in world space around the object's position, size times the lossy
// scale, rotation ignored.
// Layouts set: all colliders enabled, isTrigger; SphereCollider radius, center; BoxCollider size;
// CapsuleCollider radius, height, direction (0 = X, 1 = Y, 2 = Z), center.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		// The Rigidbody on this object or the nearest parent, as in Unity.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for(Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if(body != null) return body;
				}
				return null;
			}
		}

		public Bounds bounds { get { return GetShape().Bounds; } }

		// Enabled, on an active object and not destroyed: the only colliders physics sees.
		internal bool Live { get { return this && m_Enabled && gameObject.activeInHierarchy; } }

		internal virtual Shape GetShape() { return Shape.Box(transform.position, Vector3.zero); }

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
	}

	public class SphereCollider : Collider
	{
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] Vector3 m_Center;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }

		internal override Shape GetShape()
		{
			Vector3 s = Abs(transform.lossyScale);
			Vector3 c = transform.TransformPoint(m_Center);
			return Shape.Capsule(c, c, m_Radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z)));
		}
	}

	public class CapsuleCollider : Collider
	{
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] float m_Height = 2f;
		[SerializeField] int m_Direction = 1;
		[SerializeField] Vector3 m_Center;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public int direction { get { return m_Direction; } set { m_Direction = value; } }
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }

		internal override Shape GetShape()
		{
			Vector3 s = Abs(transform.lossyScale);
			int d = Mathf.Clamp(m_Direction, 0, 2);
			float r = m_Radius * Mathf.Max(s[(d + 1) % 3], s[(d + 2) % 3]);
			float half = Mathf.Max(0f, m_Height * s[d] * 0.5f - r);
			Vector3 axis = Vector3.zero;
			axis[d] = 1f;
			axis = transform.rotation * axis;
			Vector3 c = transform.TransformPoint(m_Center);
			return Shape.Capsule(c - axis * half, c + axis * half, r);
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override Shape GetShape()
		{
			return Shape.Box(transform.position, Vector3.Scale(Abs(m_Size), Abs(transform.lossyScale)));
		}
	}

	// A world-space shape: a capsule (segment a-b swept by radius r; a sphere when a == b) or an
	// axis-aligned box (a = min, b = max). Distances to either are convex along a line, which the
	// overlap tests use.
	internal struct Shape
	{
		public bool box;
		public Vector3 a, b;
		public float r;

		public static Shape Capsule(Vector3 a, Vector3 b, float r) { return new Shape { a = a, b = b, r = r }; }
		public static Shape Box(Vector3 center, Vector3 size)
		{
			return new Shape { box = true, a = center - size * 0.5f, b = center + size * 0.5f };
		}

		public Bounds Bounds
		{
			get
			{
				Bounds bounds = new Bounds();
				if(box) bounds.SetMinMax(a, b);
				else bounds.SetMinMax(Vector3.Min(a, b) - Vector3.one * r, Vector3.Max(a, b) + Vector3.one * r);
				return bounds;
			}
		}

		public Vector3 Closest(Vector3 p)
		{
			if(box) return Vector3.Max(a, Vector3.Min(b, p));
			Vector3 ab = b - a;
			float len2 = ab.sqrMagnitude;
			if(len2 < 1e-12f) return a;
			return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
		}

		// Distance from p to the shape (0 inside).
		public float Distance(Vector3 p) { return Mathf.Max(0f, (p - Closest(p)).magnitude - (box ? 0f : r)); }

		public bool Overlaps(Shape o)
		{
			if(!Bounds.Intersects(o.Bounds)) return false;
			if(box && o.box) return true;
			if(box) return o.Overlaps(this);
			// Smallest distance from this capsule's segment to o, found by ternary search.
			float lo = 0f, hi = 1f;
			Vector3 ab = b - a;
			for(int i = 0; i < 40 && ab.sqrMagnitude > 1e-12f; i++)
			{
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				if(o.Distance(a + ab * m1) < o.Distance(a + ab * m2)) hi = m2; else lo = m1;
			}
			return o.Distance(a + ab * ((lo + hi) * 0.5f)) <= r;
		}

		// First hit of a ray (unit direction d) within maxDistance; a ray that starts inside misses,
		// as in Unity.
		public bool Raycast(Vector3 o, Vector3 d, float maxDistance, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = Vector3.zero;
			if(Distance(o) <= 0f) return false;
			if(box)
			{
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = 0;
				for(int i = 0; i < 3; i++)
				{
					if(Mathf.Abs(d[i]) < 1e-9f)
					{
						if(o[i] < a[i] || o[i] > b[i]) return false;
						continue;
					}
					float t1 = (a[i] - o[i]) / d[i], t2 = (b[i] - o[i]) / d[i];
					if(t1 > t2) { float s = t1; t1 = t2; t2 = s; }
					if(t1 > near) { near = t1; axis = i; }
					if(t2 < far) far = t2;
					if(near > far) return false;
				}
				if(near < 0f || near > maxDistance) return false;
				t = near;
				normal[axis] = d[axis] > 0f ? -1f : 1f;
				return true;
			}
			Vector3 ba = b - a, oa = o - a;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
			float rdoa = Vector3.Dot(d, oa), oaoa = Vector3.Dot(oa, oa);
			t = -1f;
			float A = baba - bard * bard;
			if(baba > 1e-12f && A > 1e-12f)
			{
				float B = baba * rdoa - baoa * bard, C = baba * oaoa - baoa * baoa - r * r * baba;
				float h = B * B - A * C;
				if(h < 0f) return false;
				float tb = (-B - Mathf.Sqrt(h)) / A, y = baoa + tb * bard;
				if(y > 0f && y < baba) t = tb;
			}
			if(t < 0f)
			{
				// The end caps (or the whole sphere when a == b).
				float best = -1f;
				foreach(Vector3 c in new[] { a, b })
				{
					Vector3 oc = o - c;
					float B = Vector3.Dot(d, oc), C = Vector3.Dot(oc, oc) - r * r, h = B * B - C;
					if(h < 0f) continue;
					float tc = -B - Mathf.Sqrt(h);
					if(tc >= 0f && (best < 0f || tc < best)) best = tc;
				}
				t = best;
			}
			if(t < 0f || t > maxDistance) return false;
			Vector3 p = o + d * t;
			normal = (p - Closest(p)).normalized;
			return true;
		}
	}
}
