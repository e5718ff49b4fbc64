// Stand-in for Unity 4's physics (headless): rigidbodies moved by their velocity (no gravity, no response),
// box colliders as world-aligned boxes, Raycast/Linecast by slab test, and overlap messages
// (OnTriggerEnter, OnCollisionEnter/Stay with contacts).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unity's rigidbodies fall under gravity, get pushed apart on contact and ignore velocity when
	/// kinematic; this code reads none of useGravity, mass or isKinematic.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic, useGravity = true;
		public float mass = 1;
	}

	public class Collider : Component
	{
		public bool isTrigger, enabled = true;
		public virtual Bounds bounds => Physics.Box(transform, Vector3.zero, Vector3.one);
		public Rigidbody attachedRigidbody
		{
			get { for (var t = transform; t != null; t = t.p) { var r = t.go.rigidbody; if (r != null) return r; } return null; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds => Physics.Box(transform, center, size);
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider != null ? collider.transform : null;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public ContactPoint[] contacts;
		public Collider collider;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		internal static HashSet<(int, int)> pairs = new HashSet<(int, int)>();

		// World AABB of the box (center, size) through the transform: the 8 corners transformed.
		internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 min = Vector3.one * float.MaxValue, max = -min;
			for (int i = 0; i < 8; i++)
			{
				var c = t.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
				min = Vector3.Min(min, c);
				max = Vector3.Max(max, c);
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}

		static List<Collider> Colliders()
		{
			var list = new List<Collider>();
			foreach (var go in Host.Objects()) foreach (var c in go.comps) if (c is Collider col && col.enabled) list.Add(col);
			return list;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity) => Cast(origin, direction, distance, out hitInfo);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity) => Cast(ray.origin, ray.direction, distance, out hitInfo);
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity) => Cast(origin, direction, distance, out _);
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) => Cast(start, end - start, (end - start).magnitude, out hitInfo);
		public static bool Linecast(Vector3 start, Vector3 end) => Cast(start, end - start, (end - start).magnitude, out _);

		// Nearest hit of the ray against every active collider's box (triggers included); a box holding the origin is not hit.
		static bool Cast(Vector3 o, Vector3 d, float max, out RaycastHit hit)
		{
			hit = default;
			d = d.normalized;
			if (d.sqrMagnitude == 0) return false;
			bool found = false;
			foreach (var c in Colliders())
			{
				var b = c.bounds;
				Vector3 lo = b.min, hi = b.max;
				if (o.x > lo.x && o.x < hi.x && o.y > lo.y && o.y < hi.y && o.z > lo.z && o.z < hi.z) continue;
				float tmin = 0, tmax = max;
				int axis = -1;
				for (int k = 0; k < 3 && tmin <= tmax; k++)
				{
					if (Mathf.Abs(d[k]) < 1e-9f) { if (o[k] < lo[k] || o[k] > hi[k]) tmin = float.MaxValue; continue; }
					float t1 = (lo[k] - o[k]) / d[k], t2 = (hi[k] - o[k]) / d[k];
					if (t1 > t2) (t1, t2) = (t2, t1);
					if (t1 >= tmin) { tmin = t1; axis = k; }
					if (t2 < tmax) tmax = t2;
				}
				if (axis < 0 || tmin > tmax || tmin > max || found && tmin >= hit.distance) continue;
				var n = Vector3.zero;
				n[axis] = d[axis] > 0 ? -1 : 1;
				hit = new RaycastHit { point = o + d * tmin, normal = n, distance = tmin, collider = c };
				found = true;
			}
			return found;
		}

		// After the rigidbodies move: overlapping pairs (one side with a rigidbody) get their enter/stay messages.
		internal static void Step()
		{
			// Every body moves by its velocity alone, kinematic or not, with no contact response.
			foreach (var go in Host.Objects())
				if (go.rigidbody is Rigidbody rb) go.transform.position += rb.velocity * Time.deltaTime;
			var cols = Colliders();
			var boxes = cols.ConvertAll(c => c.bounds);
			var bodies = cols.ConvertAll(c => c.attachedRigidbody);
			var now = new HashSet<(int, int)>();
			var calls = new List<(Collider, Collider, string, Bounds, Bounds)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					if (bodies[i] == null && bodies[j] == null || bodies[i] == bodies[j]) continue;
					Bounds a = boxes[i], b = boxes[j];
					if (!(a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z)) continue;
					var key = (cols[i].GetInstanceID(), cols[j].GetInstanceID());
					now.Add(key);
					bool isNew = !pairs.Contains(key);
					// Unity also sends OnTriggerStay, OnTriggerExit and OnCollisionExit; none of
					// them are produced here.
					if (cols[i].isTrigger || cols[j].isTrigger) { if (isNew) calls.Add((cols[i], cols[j], "OnTriggerEnter", a, b)); }
					else calls.Add((cols[i], cols[j], isNew ? "OnCollisionEnter" : "OnCollisionStay", a, b));
				}
			pairs = now;
			foreach (var (a, b, msg, ba, bb) in calls)
			{
				Deliver(a, b, msg, ba, bb);
				Deliver(b, a, msg, bb, ba);
			}
		}

		static void Deliver(Collider self, Collider other, string msg, Bounds mine, Bounds theirs)
		{
			object arg = other;
			if (msg != "OnTriggerEnter")
			{
				Vector3 lo = Vector3.Max(mine.min, theirs.min), hi = Vector3.Min(mine.max, theirs.max), depth = hi - lo, n = Vector3.zero;
				int k = depth.x <= depth.y && depth.x <= depth.z ? 0 : depth.y <= depth.z ? 1 : 2;
				n[k] = mine.center[k] >= theirs.center[k] ? 1 : -1;
				arg = new Collision { collider = other, contacts = new[] { new ContactPoint { point = (lo + hi) * 0.5f, normal = n } } };
			}
			var rb = self.attachedRigidbody;
			SendTo(self.gameObject, msg, arg);
			if (rb != null && rb.gameObject != self.gameObject) SendTo(rb.gameObject, msg, arg);
		}

		static void SendTo(GameObject go, string msg, object arg)
		{
			foreach (var c in go.comps.ToArray())
				if (c is MonoBehaviour b && !b.destroyed && go.activeInHierarchy) Host.Send(b, msg, arg);
		}
	}
}
