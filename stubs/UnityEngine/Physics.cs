// Stand-in for the Unity engine (UnityEngine): rigid bodies, colliders and ray casts against boxes, with no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

	// Forces change velocity or angularVelocity at once (inertia is taken as the mass); bodies move only when code or the host moves them.
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		public int solverIterationCount = 6;
		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		public void Sleep() { velocity = angularVelocity = Vector3.zero; }

		Vector3 Change(Vector3 f, ForceMode m, int shift)
		{
			if (m == ForceMode.Force) f *= Time.fixedDeltaTime / mass;
			else if (m == ForceMode.Acceleration) f *= Time.fixedDeltaTime;
			else if (m == ForceMode.Impulse) f /= mass;
			int c = isKinematic ? 14 : (int)constraints >> shift;
			return new Vector3((c & 2) != 0 ? 0 : f.x, (c & 4) != 0 ? 0 : f.y, (c & 8) != 0 ? 0 : f.z);
		}
		public void AddForce(Vector3 f, ForceMode m = ForceMode.Force) { velocity += Change(f, m, 0); }
		public void AddTorque(Vector3 t, ForceMode m = ForceMode.Force) { angularVelocity += Change(t, m, 3); }
		public void AddRelativeTorque(Vector3 t, ForceMode m = ForceMode.Force) { AddTorque(transform.TransformDirection(t), m); }
		public void AddForceAtPosition(Vector3 f, Vector3 p, ForceMode m = ForceMode.Force)
		{
			AddForce(f, m);
			AddTorque(Vector3.Cross(p - worldCenterOfMass, f), m);
		}
		// Full force at the centre fading to none at radius (radius 0: full force); upwards lowers the explosion point.
		public void AddExplosionForce(float force, Vector3 at, float radius, float upwards = 0, ForceMode m = ForceMode.Force)
		{
			Vector3 c = worldCenterOfMass;
			float d = Vector3.Distance(c, at);
			if (radius > 0 && d > radius) return;
			AddForce((c - at + Vector3.up * upwards).normalized * force * (radius > 0 ? 1 - d / radius : 1), m);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; }
				return null;
			}
		}
		public Vector3 ClosestPointOnBounds(Vector3 p) { Bounds b = bounds; return Vector3.Max(b.min, Vector3.Min(b.max, p)); }

		// World axis-aligned box of a local box (centre, size) through the transform.
		internal static Bounds World(Transform t, Vector3 c, Vector3 s)
		{
			Vector3 l = t.lossyScale;
			Quaternion r = t.rotation;
			Vector3 x = r * new Vector3(s.x * l.x, 0, 0), y = r * new Vector3(0, s.y * l.y, 0), z = r * new Vector3(0, 0, s.z * l.z);
			return new Bounds(t.TransformPoint(c), new Vector3(A(x.x, y.x, z.x), A(x.y, y.y, z.y), A(x.z, y.z, z.z)));
		}
		static float A(float a, float b, float c) { return Mathf.Abs(a) + Mathf.Abs(b) + Mathf.Abs(c); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds { get { return World(transform, center, size); } }
	}

	public struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }
	public struct WheelHit { public Vector3 point, normal; public Collider collider; public float force, forwardSlip, sidewaysSlip; }

	// Grounded when a ray from the wheel's centre down its -up over radius + suspensionDistance hits a box that is no trigger and not of its own body.
	public class WheelCollider : Collider
	{
		public Vector3 center;
		/// <summary>
		/// In this stub, motorTorque, brakeTorque, steerAngle and mass are only stored, so they
		/// neither turn nor push the body, while Unity's wheel simulation drives, brakes and steers
		/// with them.
		/// </summary>
		public float radius = 0.5f, suspensionDistance = 0.1f, motorTorque, brakeTorque, steerAngle, mass = 1;
		public WheelFrictionCurve forwardFriction = Curve, sidewaysFriction = Curve;
		static WheelFrictionCurve Curve { get { return new WheelFrictionCurve { extremumSlip = 1, extremumValue = 20000, asymptoteSlip = 2, asymptoteValue = 10000, stiffness = 1 }; } }
		public bool isGrounded { get { WheelHit h; return GetGroundHit(out h); } }
		public float rpm
		{
			// Here rpm is the body's speed along the wheel's forward, times 60, divided by the
			// wheel's circumference, and it is 0 off the ground; for example, 10 m/s with radius
			// 0.5 gives 600 / 3.14, about 191. Unity instead reports the simulated wheel's own
			// spin, which keeps turning in the air.
			get { Rigidbody r = attachedRigidbody; return r != null && isGrounded ? Vector3.Dot(r.velocity, transform.forward) * 60 / (2 * Mathf.PI * radius) : 0; }
		}
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			if (!enabled || !gameObject.activeInHierarchy) return false;
			Rigidbody body = attachedRigidbody;
			List<RaycastHit> hits = Physics.Cast(new Ray(transform.TransformPoint(center), -transform.up), radius + suspensionDistance, -1,
				c => c.isTrigger || c.gameObject == gameObject || body != null && c.attachedRigidbody == body);
			if (hits.Count == 0) return false;
			// Only point, normal and collider are set in this stub, so force, forwardSlip and
			// sidewaysSlip stay 0, where Unity fills them from its tyre simulation.
			hit.point = hits[0].point; hit.normal = hits[0].normal; hit.collider = hits[0].collider;
			return true;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		/// <summary>
		/// In this stub, transform is the collider's transform even when the collider sits under a
		/// Rigidbody, whereas Unity's RaycastHit.transform gives the rigidbody's transform in that
		/// case.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public struct ContactPoint { public Vector3 point, normal; public Collider thisCollider, otherCollider; }

	// Built by the host (or a test) and delivered with SendMessage("OnCollisionEnter", collision).
	public class Collision
	{
		public Vector3 relativeVelocity, impactForceSum;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Collider collider;
		/// <summary>
		/// Here gameObject and transform come from the collider, whereas Unity's Collision returns
		/// the rigidbody's object and transform when the other collider has one.
		/// </summary>
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		// Unity's built-in layers, then the game's own from 8 up.
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", null, null, null, "Wheels" };
		public static int NameToLayer(string n) { return n == null ? -1 : Array.IndexOf(names, n); }
	}

	// Rays hit the enabled BoxColliders of active objects (triggers too) as world boxes turned with their objects, nearest first; a ray starting inside a box misses it.
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = ~4;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{ return Raycast(new Ray(origin, direction), out hit, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(ray, distance, layerMask, null);
			hit = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		internal static List<RaycastHit> Cast(Ray ray, float distance, int mask, Func<Collider, bool> skip)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dv = ray.direction.normalized;
			foreach (BoxCollider c in Object.FindObjectsOfType(typeof(BoxCollider)))
			{
				if (!c.enabled || ((1 << c.gameObject.layer) & mask) == 0 || skip != null && skip(c)) continue;
				// The ray in the box's own space, so a turned box is hit where it stands; t stays the world distance.
				Vector3 lo3 = c.transform.InverseTransformPoint(ray.origin), ld = c.transform.InverseTransformPoint(ray.origin + dv) - lo3, min = c.center - c.size * 0.5f, max = c.center + c.size * 0.5f;
				float[] o = { lo3.x, lo3.y, lo3.z }, d = { ld.x, ld.y, ld.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = 0;
				for (int i = 0; i < 3; i++)
				{
					if (d[i] == 0) { if (o[i] < lo[i] || o[i] > hi[i]) far = float.NegativeInfinity; continue; }
					float a = (lo[i] - o[i]) / d[i], z = (hi[i] - o[i]) / d[i];
					if (a > z) { float t = a; a = z; z = t; }
					if (a > near) { near = a; axis = i; }
					if (z < far) far = z;
				}
				if (near > far || near < 0 || near > distance) continue;
				float[] n = new float[3];
				n[axis] = d[axis] > 0 ? -1 : 1;
				hits.Add(new RaycastHit { point = ray.origin + dv * near, normal = c.transform.TransformDirection(new Vector3(n[0], n[1], n[2])), distance = near, collider = c });
			}
			hits.Sort((p, q) => p.distance.CompareTo(q.distance));
			return hits;
		}
	}
}
