// Stand-in for the engine's physics, plain: colliders are boxes in world space (their bounds), rays and
// spheres are tested against those boxes, a Rigidbody moves by its velocity and stops on solid scenery,
// and trigger and collision messages follow the pairs of bounds that start, keep or stop touching.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, VelocityChange }

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class Collider : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool isTrigger { get; set; }
		public Vector3 center;

		// The world box around the collider's corners, as the object is scaled and turned.
		public Bounds bounds
		{
			get
			{
				Vector3 e = LocalSize() * 0.5f, min = Vector3.zero, max = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
					min = i == 0 ? p : new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
					max = i == 0 ? p : new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		internal virtual Vector3 LocalSize() { return Vector3.one; }

		internal bool Live { get { return isEnabled && !destroyed && go.activeInHierarchy; } }

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentT)
				{
					Rigidbody body = t.go.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float d;
			Vector3 normal;
			if (!Live || !bounds.IntersectRay(ray, out d, out normal) || d > distance) return false;
			hitInfo = new RaycastHit { hitCollider = this, hitPoint = ray.GetPoint(d), hitDistance = d, hitNormal = normal };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalSize() { return size; }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		/// <summary>
		/// A sphere is handled as the cube around it, and a capsule as the box around it. Rays,
		/// overlaps and blocking can therefore hit corners that Unity's round shapes would miss.
		/// </summary>
		internal override Vector3 LocalSize() { return new Vector3(radius * 2, radius * 2, radius * 2); }
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height { get; set; } = 2f;
		internal override Vector3 LocalSize() { return new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2); }
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		bool grounded;

		internal override Vector3 LocalSize() { return new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2); }

		public bool isGrounded { get { return grounded; } }

		// Moves axis by axis and stops where a solid collider is in the way.
		public CollisionFlags Move(Vector3 motion)
		{
			CollisionFlags flags = CollisionFlags.None;
			List<Collider> hits = new List<Collider>();
			Collider[] blockers = Physics.MoveByAxes(transform, this, motion, false);
			for (int axis = 0; axis < 3; axis++)
			{
				Collider blocker = blockers[axis];
				if (blocker == null) continue;
				if (!hits.Contains(blocker)) hits.Add(blocker);
				flags |= axis == 1 ? (motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above) : CollisionFlags.Sides;
			}
			grounded = (flags & CollisionFlags.Below) != 0;
			foreach (Collider hit in hits)
			{
				Vector3 normal = (transform.position - hit.bounds.ClosestPoint(transform.position)).normalized;
				Engine.SendToObject(go, "OnControllerColliderHit", new ControllerColliderHit { controller = this, hitCollider = hit, direction = motion.normalized, hitNormal = normal });
			}
			return flags;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity = true;
		public float mass = 1f;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity = velocity + (mode == ForceMode.Force ? force * (Time.fixedDeltaTime / mass) : force);
		}
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;
		internal Vector3 hitPoint;
		internal Vector3 hitNormal;
		internal float hitDistance;

		public Collider collider { get { return hitCollider; } }
		public Transform transform { get { return hitCollider == null ? null : hitCollider.transform; } }
		public Vector3 point { get { return hitPoint; } }
		/// <summary>
		/// hitNormal is filled in, but no property exposes it, whereas Unity's RaycastHit has a
		/// public normal.
		/// </summary>
		public float distance { get { return hitDistance; } }
	}

	/// <summary>
	/// Carries only the other collider. Unity's Collision also gives contact points and relative
	/// velocity.
	/// </summary>
	public class Collision
	{
		internal Collider other;

		public Collider collider { get { return other; } }
		public GameObject gameObject { get { return other.gameObject; } }
		public Transform transform { get { return other.transform; } }
	}

	public class ControllerColliderHit
	{
		internal CharacterController controller;
		internal Collider hitCollider;
		internal Vector3 direction;
		internal Vector3 hitNormal;

		public GameObject gameObject { get { return hitCollider.gameObject; } }
		public Transform transform { get { return hitCollider.transform; } }
		public Vector3 moveDirection { get { return direction; } }
		public Vector3 normal { get { return hitNormal; } }
	}

	public static class Physics
	{
		internal static readonly HashSet<long> ignoredLayers = new HashSet<long>();
		internal static readonly HashSet<Tuple<Collider, Collider>> ignoredPairs = new HashSet<Tuple<Collider, Collider>>();
		static readonly Dictionary<Tuple<Collider, Collider>, bool> contacts = new Dictionary<Tuple<Collider, Collider>, bool>();
		internal static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

		internal static void Reset()
		{
			ignoredLayers.Clear();
			ignoredPairs.Clear();
			contacts.Clear();
		}

		static long LayerKey(int a, int b) { return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a; }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore) ignoredLayers.Add(LayerKey(layer1, layer2));
			else ignoredLayers.Remove(LayerKey(layer1, layer2));
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (ignore) { ignoredPairs.Add(Tuple.Create(collider1, collider2)); ignoredPairs.Add(Tuple.Create(collider2, collider1)); }
			else { ignoredPairs.Remove(Tuple.Create(collider1, collider2)); ignoredPairs.Remove(Tuple.Create(collider2, collider1)); }
		}

		internal static bool Ignored(Collider a, Collider b)
		{
			return ignoredLayers.Contains(LayerKey(a.go.layer, b.go.layer)) || ignoredPairs.Contains(Tuple.Create(a, b));
		}

		internal static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
					{
						Collider col = c as Collider;
						if (col != null && col.Live) list.Add(col);
					}
			return list;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in LiveColliders())
			{
				RaycastHit hit;
				if (((1 << c.go.layer) & layerMask) != 0 && c.Raycast(ray, out hit, distance) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return LiveColliders().Where(c => ((1 << c.go.layer) & layerMask) != 0
				&& (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}

		// The nearest solid collider that the mover's bounds would pass into on a step along one axis;
		// the step is cut short where they meet. A body stops on scenery only: it falls past agents and
		// other bodies (touching them), as a rock rolls off what it lands on.
		internal static Collider Blocker(Collider mover, ref Vector3 step, bool sceneryOnly = false)
		{
			Bounds now = mover.bounds;
			Bounds swept = new Bounds(now.center + step * 0.5f, now.size + new Vector3(Math.Abs(step.x), Math.Abs(step.y), Math.Abs(step.z))).Expanded(-0.001f);
			float length = step.magnitude;
			Vector3 direction = step.normalized, axis = new Vector3(Math.Abs(direction.x), Math.Abs(direction.y), Math.Abs(direction.z));
			Collider nearest = null;
			foreach (Collider c in LiveColliders())
			{
				if (c == mover || c.isTrigger || Ignored(mover, c) || c.transform.Root() == mover.transform.Root() || sceneryOnly && Moving(c)) continue;
				Bounds b = c.bounds;
				if (!swept.Intersects(b) || now.Expanded(-0.001f).Intersects(b)) continue;
				float gap = Vector3.Dot(direction, b.center - now.center) - Vector3.Dot(axis, now.extents + b.extents);
				if (gap < length) { length = Math.Max(gap, 0); nearest = c; }
			}
			if (nearest != null) step = direction * length;
			return nearest;
		}

		// Moves the object axis by axis, each step cut short at the solid collider in the shape's way;
		// answers the blocker of each axis (null where the way was free).
		internal static Collider[] MoveByAxes(Transform moved, Collider shape, Vector3 motion, bool sceneryOnly)
		{
			Collider[] blockers = new Collider[3];
			for (int axis = 0; axis < 3; axis++)
			{
				Vector3 step = Vector3.zero;
				if (axis == 0) step.x = motion.x; else if (axis == 1) step.y = motion.y; else step.z = motion.z;
				if ((axis == 0 ? motion.x : axis == 1 ? motion.y : motion.z) == 0) continue;
				if (shape != null) blockers[axis] = Blocker(shape, ref step, sceneryOnly);
				moved.position = moved.position + step;
			}
			return blockers;
		}

		internal static void Step(float dt)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				Rigidbody body = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
				if (body == null || body.isKinematic) continue;
				if (body.useGravity) body.velocity = body.velocity + gravity * dt;
				Collider shape = go.GetComponentsInChildren<Collider>().FirstOrDefault(c => c.Live && !c.isTrigger);
				if (shape != null) PushOut(go.tr, shape);
				Vector3 v = body.velocity;
				Collider[] blockers = MoveByAxes(go.tr, shape, v * dt, true);
				// A blocked axis loses its speed outright: bodies never bounce, turn, or feel drag
				// or friction, unlike Unity's rigidbodies.
				if (blockers[0] != null) v.x = 0;
				if (blockers[1] != null) v.y = 0;
				if (blockers[2] != null) v.z = 0;
				body.velocity = v;
			}
			Contacts();
		}

		// A body found inside a solid piece of scenery (it grew, or was put there) is pushed out the shortest
		// way; agents walk straight, through bodies, so moving colliders push nothing.
		static void PushOut(Transform body, Collider shape)
		{
			foreach (Collider c in LiveColliders())
			{
				if (c == shape || c.isTrigger || Ignored(shape, c) || c.transform.Root() == shape.transform.Root() || Moving(c)) continue;
				Bounds a = shape.bounds, b = c.bounds;
				if (!a.Expanded(-0.001f).Intersects(b)) continue;
				Vector3 d = b.center - a.center, depth = a.extents + b.extents - new Vector3(Math.Abs(d.x), Math.Abs(d.y), Math.Abs(d.z));
				body.position = body.position + (depth.x <= depth.y && depth.x <= depth.z ? new Vector3(d.x > 0 ? -depth.x : depth.x, 0, 0)
					: depth.y <= depth.z ? new Vector3(0, d.y > 0 ? -depth.y : depth.y, 0) : new Vector3(0, 0, d.z > 0 ? -depth.z : depth.z));
			}
		}

		internal static bool Moving(Collider c)
		{
			if (c.attachedRigidbody != null) return true;
			for (Transform t = c.transform; t != null; t = t.parentT)
				if (t.go.GetComponent<NavMeshAgent>() != null) return true;
			return false;
		}

		// Enter, stay and exit messages for the pairs where one side moves (a Rigidbody or a CharacterController).
		static void Contacts()
		{
			List<Collider> live = LiveColliders();
			Bounds[] bounds = live.Select(c => c.bounds).ToArray();
			Rigidbody[] bodies = live.Select(c => c.attachedRigidbody).ToArray();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					bool moverA = ra != null || a is CharacterController, moverB = rb != null || b is CharacterController;
					if (!moverA && !moverB || a.transform.Root() == b.transform.Root() || Ignored(a, b)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !(ra != null && !ra.isKinematic || rb != null && !rb.isKinematic)) continue;
					if (!bounds[i].Expanded(trigger ? 0 : 0.01f).Intersects(bounds[j])) continue;
					Tuple<Collider, Collider> pair = Tuple.Create(a, b);
					now.Add(pair);
					bool wasTrigger;
					bool had = contacts.TryGetValue(pair, out wasTrigger);
					contacts[pair] = trigger;
					Notify(a, b, trigger, had ? "Stay" : "Enter");
				}
			foreach (Tuple<Collider, Collider> pair in contacts.Keys.ToArray())
			{
				if (now.Contains(pair)) continue;
				bool trigger = contacts[pair];
				contacts.Remove(pair);
				if (pair.Item1.Live && pair.Item2.Live) Notify(pair.Item1, pair.Item2, trigger, "Exit");
			}
		}

		static void Notify(Collider a, Collider b, bool trigger, string phase)
		{
			if (trigger)
			{
				Engine.SendToObject(a.go, "OnTrigger" + phase, b);
				Engine.SendToObject(b.go, "OnTrigger" + phase, a);
			}
			else
			{
				Engine.SendToObject(a.go, "OnCollision" + phase, new Collision { other = b });
				Engine.SendToObject(b.go, "OnCollision" + phase, new Collision { other = a });
			}
		}
	}
}
