// Stand-in for the Unity engine: colliders, bodies and raycasts. Contacts are not simulated:
// the host sends the trigger and collision messages itself (Engine.Touch).
using System;
using System.Linq;

namespace UnityEngine {
	public partial struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}

	public partial struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public partial struct RaycastHit2D {
		public Collider2D collider;
		public Vector2 point;
		public float distance;
	}

	public partial class Collider : Component {
		public bool enabled = true;
		/// <summary>
		/// Subclasses that keep these defaults, such as CapsuleCollider and MeshCollider here, act
		/// as a unit box at the transform. Unity would size their bounds from the real shape.
		/// </summary>
		public virtual Vector3 localSize { get { return Vector3.one; } }
		public virtual Vector3 localCenter { get { return Vector3.zero; } }
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(localCenter), new Vector3(Math.Abs(s.x * localSize.x), Math.Abs(s.y * localSize.y), Math.Abs(s.z * localSize.z)));
			}
		}
	}
	public partial class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		public override Vector3 localSize { get { return size; } }
		public override Vector3 localCenter { get { return center; } }
	}
	public partial class SphereCollider : Collider {
		public Vector3 center; public float radius = 0.5f;
		public override Vector3 localSize { get { return Vector3.one * radius * 2; } }
		public override Vector3 localCenter { get { return center; } }
	}
	public partial class CapsuleCollider : Collider { }
	public partial class MeshCollider : Collider { }

	public partial class Collider2D : Behaviour {
		public virtual Vector2 localSize { get { return Vector2.one; } }
		public virtual Vector2 localOffset { get { return Vector2.zero; } }
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(localOffset), new Vector3(Math.Abs(s.x * localSize.x), Math.Abs(s.y * localSize.y), 0));
			}
		}
	}
	public partial class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one, offset;
		public override Vector2 localSize { get { return size; } }
		public override Vector2 localOffset { get { return offset; } }
	}
	public partial class CircleCollider2D : Collider2D {
		public float radius = 0.5f; public Vector2 offset;
		public override Vector2 localSize { get { return Vector2.one * radius * 2; } }
		public override Vector2 localOffset { get { return offset; } }
	}
	public partial class PolygonCollider2D : Collider2D { }

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum ForceMode2D { Force, Impulse }

	// Bodies keep velocity and position and move by their velocity each fixed step.
	public partial class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1;
		public bool isKinematic;
		public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
		public void AddForce(Vector3 f, ForceMode mode) {
			if (mode == ForceMode.Force) velocity += f / mass * Time.fixedDeltaTime;
			else if (mode == ForceMode.Acceleration) velocity += f * Time.fixedDeltaTime;
			else if (mode == ForceMode.Impulse) velocity += f / mass;
			else velocity += f;
		}
		/// <summary>
		/// No gravity and no collision response are applied. In Unity, a non-kinematic body with
		/// useGravity falls, and it is pushed out of other colliders.
		/// </summary>
		internal override void EngineFixedUpdate() { if (!isKinematic) transform.position += velocity * Time.fixedDeltaTime; }
	}

	public partial class Rigidbody2D : Component {
		public Vector2 velocity;
		public float mass = 1, gravityScale = 1;
		public bool isKinematic;
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		// As in Unity, a force waits for the next physics step; an impulse changes the velocity at once.
		internal Vector2 force;
		public void AddForce(Vector2 f, ForceMode2D mode) { if (mode == ForceMode2D.Force) force += f; else velocity += f / mass; }
		internal override void EngineFixedUpdate() {
			// gravityScale is never read, so bodies do not fall as they would in Unity.
			if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime;
			force = Vector2.zero;
			if (!isKinematic) transform.position += (Vector3)(velocity * Time.fixedDeltaTime);
		}
	}

	public partial class Collision {
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}
	public partial class Collision2D {
		public Collider2D collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static partial class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) {
			hit = new RaycastHit();
			float best = maxDistance; bool found = false;
			foreach (var c in Object.FindObjectsOfType<Collider>()) {
				float d;
				// Each collider is tested by its axis-aligned bounds, so spheres and rotated boxes
				// answer as their enclosing box. A ray that starts inside a box hits it at
				// distance 0, whereas Unity ignores colliders that contain the ray's origin.
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !Intersect(ray.origin, ray.direction, c.bounds, out d) || d > best) continue;
				best = d; found = true;
				hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
			}
			return found;
		}

		// The slab test of a ray against an axis-aligned box; flat boxes count as thin slabs.
		internal static bool Intersect(Vector3 o, Vector3 dir, Bounds b, out float dist) {
			float tmin = 0, tmax = float.PositiveInfinity;
			dist = 0;
			for (int i = 0; i < 3; i++) {
				float min = b.min[i] - 1e-4f, max = b.max[i] + 1e-4f;
				if (Math.Abs(dir[i]) < 1e-8f) { if (o[i] < min || o[i] > max) return false; continue; }
				float t1 = (min - o[i]) / dir[i], t2 = (max - o[i]) / dir[i];
				if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			dist = tmin;
			return true;
		}
	}

	public static partial class Physics2D {
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, -1); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
			var hit = new RaycastHit2D();
			float best = distance;
			Vector3 o = origin, dir = ((Vector3)direction).normalized;
			foreach (var c in Object.FindObjectsOfType<Collider2D>()) {
				float d;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				var b = c.bounds; b.size = new Vector3(b.size.x, b.size.y, 1); b.center = new Vector3(b.center.x, b.center.y, 0);
				if (!Physics.Intersect(o, dir, b, out d) || d > best) continue;
				best = d;
				hit = new RaycastHit2D { collider = c, distance = d, point = o + dir * d };
			}
			return hit;
		}
	}

	// Moves straight to its destination at its speed (no navigation mesh).
	public partial class NavMeshAgent : Behaviour {
		Vector3 dest; bool hasDest;
		public float speed = 3.5f;
		public bool isStopped;
		public Vector3 velocity;
		public Vector3 destination { get { return hasDest ? dest : transform.position; } set { dest = value; hasDest = true; } }
		public float remainingDistance { get { return hasDest ? Vector3.Distance(transform.position, dest) : 0; } }
		internal override void EngineUpdate() {
			if (!isEnabled || isStopped || !hasDest) { velocity = Vector3.zero; return; }
			Vector3 before = transform.position;
			transform.position = Vector3.MoveTowards(before, dest, speed * Time.deltaTime);
			velocity = Time.deltaTime > 0 ? (transform.position - before) / Time.deltaTime : Vector3.zero;
		}
	}
}
