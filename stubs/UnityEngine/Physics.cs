// A stand-in for the Unity engine (not the engine): colliders are boxes or spheres around their
// transform; Physics tests rays, lines, swept spheres and spheres against them by layer mask, and
// raises OnTriggerEnter / OnTriggerStay for overlaps. Rays, lines and sphere casts pass through
// trigger colliders and through a collider they start inside; OverlapSphere finds triggers too.
// As in the engine, trigger messages need a Rigidbody or CharacterController on one of the two objects
// (or a parent).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public class Collider : Component
	{
		static int count;
		internal readonly int id = ++count;
		internal static readonly List<Collider> all = new List<Collider>();

		public Collider() { all.Add(this); }

		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The shape in local space: a box (center, half size) or, with a radius, a sphere.
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalHalf { get { return Vector3.zero; } }
		internal virtual float LocalRadius { get { return -1; } }

		internal Vector3 Center { get { return transform.TransformPoint(LocalCenter); } }

		internal float Radius
		{
			get { Vector3 s = transform.lossyScale; return LocalRadius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}

		internal Vector3 Half { get { Vector3 s = Vector3.Scale(LocalHalf, transform.lossyScale); return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); } }

		/// <summary>Distance along a unit ray to the shape grown by inflate; none when the origin is inside.</summary>
		internal bool Ray(Vector3 origin, Vector3 dir, float inflate, out float distance)
		{
			distance = 0;
			if (LocalRadius >= 0)
			{
				float r = Radius + inflate;
				Vector3 m = origin - Center;
				float b = Vector3.Dot(m, dir), c = Vector3.Dot(m, m) - r * r;
				if (c <= 0 || b > 0) return false;
				float disc = b * b - c;
				if (disc < 0) return false;
				distance = -b - (float)Math.Sqrt(disc);
				return true;
			}
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 o = inv * (origin - Center), d = inv * dir, h = Half + new Vector3(inflate, inflate, inflate);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
				if (Math.Abs(di) < 1e-9f) { if (Math.Abs(oi) > hi) return false; continue; }
				float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far && near > 0;
		}

		/// <summary>The point of the shape nearest to p (p itself when inside).</summary>
		internal Vector3 Closest(Vector3 p)
		{
			if (LocalRadius >= 0)
			{
				Vector3 m = p - Center;
				return m.magnitude <= Radius ? p : Center + m.normalized * Radius;
			}
			Quaternion rot = transform.rotation;
			Vector3 l = Quaternion.Inverse(rot) * (p - Center), h = Half;
			l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
			return Center + rot * l;
		}

		internal void Aabb(out Vector3 min, out Vector3 max)
		{
			Vector3 c = Center;
			Vector3 e = LocalRadius >= 0 ? new Vector3(Radius, Radius, Radius) : Vector3.zero;
			if (LocalRadius < 0)
			{
				Quaternion r = transform.rotation;
				Vector3 h = Half, ax = r * new Vector3(h.x, 0, 0), ay = r * new Vector3(0, h.y, 0), az = r * new Vector3(0, 0, h.z);
				e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			}
			min = c - e; max = c + e;
		}

		internal bool Overlaps(Collider o)
		{
			// Two boxes are tested by their axis-aligned bounds, so rotated boxes can count as
			// overlapping where Unity, which tests the exact shapes, finds no overlap.
			if (LocalRadius >= 0) return (o.Closest(Center) - Center).magnitude <= Radius;
			if (o.LocalRadius >= 0) return o.Overlaps(this);
			Aabb(out Vector3 a0, out Vector3 a1);
			o.Aabb(out Vector3 b0, out Vector3 b1);
			return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y && a0.z <= b1.z && b0.z <= a1.z;
		}

		internal Component Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Component body = (Component)t.gameObject.GetComponent<Rigidbody>() ?? t.gameObject.GetComponent<CharacterController>();
					if (body != null) return body;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = new Vector3(1, 1, 1);
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalHalf { get { return size / 2; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override float LocalRadius { get { return radius; } }
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	/// <summary>Moves its object by its velocity each frame, falling when useGravity and not kinematic; it collides with nothing.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		internal Vector3 angularVelocity;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); }

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode); }

		// A mass of 1: a force acts over the frame's time, an impulse at once.
		static Vector3 Change(Vector3 v, ForceMode mode)
		{
			return mode == ForceMode.Force || mode == ForceMode.Acceleration ? v * Time.deltaTime : v;
		}

		internal void Step()
		{
			if (isKinematic) return;
			if (useGravity) velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
			transform.position += velocity * Time.deltaTime;
			if (angularVelocity != Vector3.zero)
				transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * Time.deltaTime * Mathf.Rad2Deg, angularVelocity.normalized) * transform.rotation;
		}
	}

	/// <summary>A capsule taken as an upright box (2 radius wide, height tall); Move moves its transform.</summary>
	public class CharacterController : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 center { get; set; }
		public Vector3 velocity { get; private set; }
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalHalf { get { return new Vector3(radius, height / 2, radius); } }

		public void Move(Vector3 motion)
		{
			// Move here goes through every collider and returns nothing, unlike Unity, whose
			// CharacterController.Move is stopped by colliders and returns CollisionFlags.
			transform.position += motion;
			velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
		}
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);

		static IEnumerable<Collider> Colliders(int mask)
		{
			Collider.all.RemoveAll(c => c.Dead && c.go != null);
			return Collider.all.Where(c => c.go != null && c.enabled && !c.Dead && (mask & (1 << c.go.layer)) != 0 && c.go.InScene && c.go.activeInHierarchy).ToList();
		}

		static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int mask)
		{
			hit = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = maxDistance;
			// The casts always skip triggers here, unlike Unity, where casts hit trigger colliders
			// by default unless Physics.queriesHitTriggers is turned off.
			foreach (Collider c in Colliders(mask))
				if (!c.isTrigger && c.Ray(origin, dir, radius, out float d) && d <= best)
				{
					best = d;
					Vector3 at = origin + dir * d;
					hit = new RaycastHit { collider = c, distance = d, point = radius > 0 ? c.Closest(at) : at };
				}
			return hit.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, 0, direction, out hitInfo, maxDistance, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			return Cast(start, 0, end - start, out RaycastHit hit, (end - start).magnitude, layerMask);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0)
		{
			return Colliders(layerMask).Where(c => (c.Closest(position) - position).magnitude <= radius).ToArray();
		}

		// Trigger pairs (lower collider id first) that overlapped in the last frame.
		static HashSet<Tuple<Collider, Collider>> pairs = new HashSet<Tuple<Collider, Collider>>();

		internal static void Clear() { pairs.Clear(); }

		internal static void Step()
		{
			foreach (Rigidbody b in Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody>().ToList())
				if (!b.Dead) b.Step();
		}

		/// <summary>OnTriggerEnter the first frame a trigger overlaps another collider, OnTriggerStay the frames after.</summary>
		internal static void Triggers()
		{
			var all = Colliders(~0).Select(c => { c.Aabb(out Vector3 min, out Vector3 max); return (c, min, max, body: c.Body != null); }).ToList();
			var now = new HashSet<Tuple<Collider, Collider>>();
			foreach (var t in all.Where(x => x.c.isTrigger))
				foreach (var o in all)
					if (o.c.go != t.c.go && (t.body || o.body) && t.min.x <= o.max.x && o.min.x <= t.max.x && t.min.y <= o.max.y
						&& o.min.y <= t.max.y && t.min.z <= o.max.z && o.min.z <= t.max.z && t.c.Overlaps(o.c))
						now.Add(t.c.id < o.c.id ? Tuple.Create(t.c, o.c) : Tuple.Create(o.c, t.c));
			foreach (var p in now)
			{
				// A pair that stops overlapping just drops out of pairs: no OnTriggerExit is sent,
				// unlike Unity, which sends one.
				string message = pairs.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter";
				Send(p.Item1, p.Item2, message);
				Send(p.Item2, p.Item1, message);
			}
			pairs = now;
		}

		static void Send(Collider to, Collider other, string message)
		{
			if (to.Dead || other.Dead) return;
			var receivers = new List<GameObject> { to.go };
			Component body = to.Body;
			if (body != null && body.go != to.go) receivers.Add(body.go);
			foreach (GameObject g in receivers)
				foreach (Component c in g.components.ToList()) if (!c.Dead) Engine.Call(c, message, other);
		}
	}
}
