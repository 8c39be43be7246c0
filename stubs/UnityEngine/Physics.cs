// Engine stand-in (not Unity): sphere and axis-aligned box colliders with the queries the game makes,
// trigger enter messages, rigidbody velocities (no simulation), and a straight-line NavMeshAgent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public struct SoftJointLimit
	{
		public float limit;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		[NonSerialized] internal HashSet<Collider> touching = new HashSet<Collider>();

		internal Vector3 WorldCenter => transform.TransformPoint(center);
		internal virtual Vector3 HalfSize => Vector3.zero;
		internal virtual float Radius => -1f;
		internal Vector3 Min => WorldCenter - HalfSize;
		internal Vector3 Max => WorldCenter + HalfSize;
		internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.asset;

		internal Vector3 ClosestPoint(Vector3 p)
		{
			if (Radius >= 0f)
			{
				Vector3 d = p - WorldCenter;
				return d.magnitude <= Radius ? p : WorldCenter + d.normalized * Radius;
			}
			return Vector3.Max(Min, Vector3.Min(Max, p));
		}
		internal bool Contains(Vector3 p) => (ClosestPoint(p) - p).sqrMagnitude < 1e-10f;

		internal bool IntersectRay(Vector3 o, Vector3 d, out float dist)
		{
			dist = 0f;
			if (Radius >= 0f)
			{
				Vector3 oc = o - WorldCenter;
				float b = Vector3.Dot(oc, d), c = oc.sqrMagnitude - Radius * Radius, disc = b * b - c;
				if (disc < 0f) return false;
				dist = -b - (float)Math.Sqrt(disc);
				return dist >= 0f;
			}
			float tmin = 0f, tmax = float.PositiveInfinity;
			Vector3 min = Min, max = Max;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-8f)
				{
					if (os[i] < mins[i] || os[i] > maxs[i]) return false;
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			dist = tmin;
			return tmin <= tmax;
		}

		/// <summary>Overlap with a box given by its corners, or with another collider.</summary>
		internal bool Overlaps(Vector3 min, Vector3 max)
		{
			if (Radius >= 0f)
			{
				Vector3 c = WorldCenter;
				return (Vector3.Max(min, Vector3.Min(max, c)) - c).magnitude <= Radius;
			}
			Vector3 a = Min, b = Max;
			return a.x <= max.x && b.x >= min.x && a.y <= max.y && b.y >= min.y && a.z <= max.z && b.z >= min.z;
		}
		internal bool Overlaps(Collider o) =>
			o.Radius >= 0f ? (ClosestPoint(o.WorldCenter) - o.WorldCenter).magnitude <= o.Radius : Overlaps(o.Min, o.Max);
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override float Radius => radius;
		internal override Vector3 HalfSize => new Vector3(radius, radius, radius);
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);
		internal override Vector3 HalfSize => size * 0.5f;
	}

	/// <summary>Its capsule is taken as the box around it.</summary>
	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public CharacterController() { center = new Vector3(0, 1, 0); }
		internal override Vector3 HalfSize => new Vector3(radius, height * 0.5f, radius);
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;

		static IEnumerable<Collider> Live(int layerMask) =>
			EngineHost.colliders.Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

		/// <summary>The nearest hit; colliders that hold the origin are skipped.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			Vector3 d = direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Live(layerMask))
				if (!c.Contains(origin) && c.IntersectRay(origin, d, out float dist) && dist <= best)
				{
					best = dist;
					found = true;
					hitInfo = new RaycastHit { collider = c, distance = dist, point = origin + d * dist };
				}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
			Live(layerMask).Where(c => (c.ClosestPoint(position) - position).magnitude <= radius).ToArray();

		/// <summary>The turned box is taken as the axis-aligned box around it.</summary>
		public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layermask = DefaultRaycastLayers)
		{
			Vector3 e = Vector3.zero;
			foreach (Vector3 axis in new[] { Vector3.right * halfExtents.x, Vector3.up * halfExtents.y, Vector3.forward * halfExtents.z })
			{
				Vector3 r = orientation * axis;
				e += new Vector3(Math.Abs(r.x), Math.Abs(r.y), Math.Abs(r.z));
			}
			return Live(layermask).Any(c => c.Overlaps(center - e, center + e));
		}

		/// <summary>
		/// Does nothing in this stub, unlike Unity, where it makes the two colliders stop colliding
		/// with each other.
		/// </summary>
		public static void IgnoreCollision(Collider a, Collider b) { }

		/// <summary>OnTriggerEnter goes to a trigger's object when another collider starts to overlap it.</summary>
		internal static void StepTriggers()
		{
			List<Collider> live = Live(AllLayers).ToList();
			foreach (Collider t in live.Where(c => c.isTrigger))
			{
				var now = new HashSet<Collider>(live.Where(c => c.gameObject != t.gameObject && t.Overlaps(c)));
				foreach (Collider other in now.Where(c => !t.touching.Contains(c)).ToList())
					foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
						if (!t.destroyed && mb.enabled && !mb.destroyed) EngineHost.Send(mb, "OnTriggerEnter", other);
				t.touching = now;
			}
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public float mass = 1f;
		public Vector3 velocity;

		/// <summary>
		/// Changes velocity even on a kinematic body, unlike Unity, where forces have no effect on
		/// kinematic rigidbodies; nothing in this stub moves the body by its velocity.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force * Time.deltaTime / mass; break;
				case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}

		/// <summary>Falls off linearly to nothing at the radius; the push comes from below by upwardsModifier.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 from = explosionPosition - new Vector3(0, upwardsModifier, 0);
			float dist = Vector3.Distance(transform.position, explosionPosition);
			if (dist > explosionRadius) return;
			AddForce((transform.position - from).normalized * explosionForce * (1f - dist / explosionRadius), mode);
		}
	}

	public class CharacterJoint : Component
	{
		public Rigidbody connectedBody;
		public SoftJointLimit lowTwistLimit, highTwistLimit, swing1Limit, swing2Limit;
	}

	public struct NavMeshHit
	{
		public Vector3 position;
		public bool hit;
	}

	public static class NavMesh
	{
		/// <summary>The surface of the static colliders below the point, within maxDistance.</summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = default;
			float best = maxDistance;
			foreach (Collider c in EngineHost.colliders.Where(c => c.Live && c.gameObject.isStatic && !c.isTrigger).ToList())
				if (c.IntersectRay(sourcePosition, -Vector3.up, out float d) && d <= best)
				{
					best = d;
					hit = new NavMeshHit { position = sourcePosition - Vector3.up * d, hit = true };
				}
			return hit.hit;
		}
	}

	/// <summary>
	/// The old agent API. While not stopped it moves straight toward its destination at its speed,
	/// facing it; this stands in for path following and for the animation's root motion.
	/// </summary>
	public class NavMeshAgent : Behaviour, IStep
	{
		public float speed = 3.5f;
		public float radius = 0.5f;
		public float stoppingDistance;
		public bool updatePosition = true;
		public bool updateRotation = true;
		[NonSerialized] bool stopped, hasPath;
		[NonSerialized] Vector3 target;

		public Vector3 destination { get => target; set => SetDestination(value); }
		/// <summary>
		/// Setting does nothing and getting gives the transform's position; in Unity this is the
		/// agent's simulated position, which can differ from the transform when updatePosition is
		/// off.
		/// </summary>
		public Vector3 nextPosition { get => transform.position; set { } }

		public bool SetDestination(Vector3 d)
		{
			target = d;
			hasPath = true;
			return true;
		}
		public void Stop() => stopped = true;
		public void Resume() => stopped = false;

		void IStep.Step()
		{
			if (stopped || !hasPath) return;
			Vector3 to = target - transform.position;
			to.y = 0f;
			float dist = to.magnitude - stoppingDistance;
			if (dist <= 1e-4f) return;
			if (updateRotation) transform.rotation = Quaternion.LookRotation(to);
			// Moves the transform whatever updatePosition says, unlike Unity, which leaves the
			// transform in place when updatePosition is false.
			transform.position += to.normalized * Math.Min(dist, speed * Time.deltaTime);
		}
	}
}
