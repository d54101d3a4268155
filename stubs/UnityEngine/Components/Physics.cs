// Stand-in for the Unity engine (UnityEngine.Physics, RaycastHit, Collision): queries against the
// plain collider shapes (Collider.cs) of enabled colliders on active objects, and the fixed step.
// Queries see triggers too (Unity 4's default) and skip layers outside the mask; rays report the
// nearest hit and miss a collider they start inside.
// Step: Rigidbodies move (Rigidbody.Integrate), then every overlapping pair of colliders where one
// has a Rigidbody (on its object or a parent) and not both share it gets, when either is a trigger,
// OnTriggerEnter(Collider other) once, OnTriggerStay each later step and OnTriggerExit when they part
// or one is disabled or deactivated (not when destroyed); two solid colliders where one body is not
// kinematic get OnCollisionEnter(Collision) once per contact (no collision response). Messages go to
// both colliders' objects (and their Rigidbody's object when that is a parent), not requiring a
// receiver.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider m_Collider;

		public Collider collider { get { return m_Collider; } }
		public float distance { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
		// The other body's object when it has one, else the collider's (as Unity).
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(origin, direction, distance, layerMask);
			hitInfo = new RaycastHit();
			foreach(RaycastHit h in hits)
				if(hitInfo.collider == null || h.distance < hitInfo.distance) hitInfo = h;
			return hits.Count > 0;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			Shape sphere = Shape.Capsule(position, position, radius);
			List<Collider> found = new List<Collider>();
			foreach(Collider c in Colliders(layerMask))
				if(sphere.Overlaps(c.GetShape())) found.Add(c);
			return found.ToArray();
		}

		static List<Collider> Colliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach(Collider c in Object.FindObjectsOfType<Collider>())
				if(c.Live && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
			return list;
		}

		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			float length = direction.magnitude;
			if(length < 1e-9f) return hits;
			Vector3 d = direction / length;
			foreach(Collider c in Colliders(layerMask))
			{
				float t;
				Vector3 n;
				if(c.GetShape().Raycast(origin, d, distance, out t, out n))
					hits.Add(new RaycastHit { m_Collider = c, distance = t, point = origin + d * t, normal = n });
			}
			return hits;
		}

		// --- the fixed step ---

		class Pair
		{
			public Collider a, b;
			public bool trigger, seen;
		}

		static readonly Dictionary<long, Pair> s_pairs = new Dictionary<long, Pair>();

		internal static void ResetState() { s_pairs.Clear(); }

		internal static void Step(float dt)
		{
			foreach(Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
				if(body && body.gameObject.activeInHierarchy) body.Integrate(dt);

			List<Collider> cols = Colliders(AllLayers);
			int n = cols.Count;
			Shape[] shapes = new Shape[n];
			Rigidbody[] bodies = new Rigidbody[n];
			for(int i = 0; i < n; i++)
			{
				shapes[i] = cols[i].GetShape();
				bodies[i] = cols[i].attachedRigidbody;
			}

			List<KeyValuePair<string, Pair>> events = new List<KeyValuePair<string, Pair>>();
			for(int i = 0; i < n; i++)
			{
				if(bodies[i] == null) continue;
				for(int j = 0; j < n; j++)
				{
					if(j == i || (bodies[j] != null && j < i) || bodies[j] == bodies[i]) continue;
					bool trigger = cols[i].isTrigger || cols[j].isTrigger;
					if(!trigger && bodies[i].isKinematic && (bodies[j] == null || bodies[j].isKinematic)) continue;
					if(!shapes[i].Overlaps(shapes[j])) continue;
					int ia = cols[i].GetInstanceID(), ib = cols[j].GetInstanceID();
					long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
					Pair pair;
					if(s_pairs.TryGetValue(key, out pair))
					{
						if(pair.trigger) events.Add(new KeyValuePair<string, Pair>("OnTriggerStay", pair));
					}
					else
					{
						pair = s_pairs[key] = new Pair { a = cols[i], b = cols[j], trigger = trigger };
						events.Add(new KeyValuePair<string, Pair>(trigger ? "OnTriggerEnter" : "OnCollisionEnter", pair));
					}
					pair.seen = true;
				}
			}
			List<long> gone = new List<long>();
			foreach(KeyValuePair<long, Pair> kv in s_pairs)
			{
				if(kv.Value.seen) { kv.Value.seen = false; continue; }
				gone.Add(kv.Key);
				if(kv.Value.trigger && kv.Value.a && kv.Value.b) events.Add(new KeyValuePair<string, Pair>("OnTriggerExit", kv.Value));
			}
			foreach(long key in gone) s_pairs.Remove(key);

			foreach(KeyValuePair<string, Pair> e in events)
			{
				Pair p = e.Value;
				if(!p.a || !p.b) continue;
				if(p.trigger)
				{
					Send(p.a, e.Key, p.b);
					Send(p.b, e.Key, p.a);
				}
				else
				{
					Send(p.a, e.Key, NewCollision(p.a, p.b));
					Send(p.b, e.Key, NewCollision(p.b, p.a));
				}
			}
		}

		static Collision NewCollision(Collider self, Collider other)
		{
			Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
			Vector3 v = (theirs != null ? theirs.velocity : Vector3.zero) - (mine != null ? mine.velocity : Vector3.zero);
			return new Collision { collider = other, rigidbody = theirs, relativeVelocity = v };
		}

		static void Send(Collider self, string message, object arg)
		{
			if(!self) return;
			GameObject go = self.gameObject;
			Rigidbody body = self.attachedRigidbody;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if(body != null && body.gameObject != go && body.gameObject)
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
