// Stand-in for the Unity engine (UnityEngine): plain physics (rigidbody velocity, raycasts, trigger and collision
// messages, character controller), cameras and the frustum test. Not Unity: a plain replacement so the game's scripts run.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Moves each non-kinematic body by its velocity alone, with no gravity, forces or collision
	/// response, carries hinged bodies rigidly along, and tests contacts and rays against
	/// axis-aligned boxes; Unity simulates full rigid-body dynamics against the colliders' true
	/// shapes.
	/// </summary>
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public RigidbodyConstraints constraints;
		public bool useGravity = true, isKinematic;
	}

	public class Collider : Component
	{
		static int count;
		internal readonly int id = ++count;
		public bool enabled = true, isTrigger;
		internal virtual bool Solid => false;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override bool Solid => true;
		public override Bounds bounds
		{
			get
			{
				Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo, at = transform.position, scale = transform.lossyScale;
				Quaternion r = transform.rotation;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = at + r * Vector3.Scale(scale, center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
					lo = Vector3.Min(lo, p); hi = Vector3.Max(hi, p);
				}
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}
	}

	public class WheelCollider : Collider { }

	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class CharacterController : Collider
	{
		public float height = 2, radius = 0.5f, stepOffset = 0.3f;
		public Vector3 center;
		public bool isGrounded;
		internal override bool Solid => true;
		public override Bounds bounds => new Bounds(transform.position + center, new Vector3(radius * 2, height, radius * 2));

		// Moves by the motion and stops on the top of a solid collider below the feet.
		public CollisionFlags Move(Vector3 motion)
		{
			float oldFeet = bounds.min.y;
			Vector3 p = transform.position + motion;
			float feet = p.y + center.y - height / 2;
			isGrounded = false;
			foreach (Collider c in Physics.Solids())
			{
				if (c == this || c.isTrigger || c.transform.IsChildOf(transform)) continue;
				Bounds b = c.bounds;
				if (p.x < b.min.x || p.x > b.max.x || p.z < b.min.z || p.z > b.max.z) continue;
				if (b.max.y <= oldFeet + stepOffset && b.max.y >= feet) { p.y += b.max.y - feet; feet = b.max.y; isGrounded = true; }
			}
			transform.position = p;
			return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
		}
	}

	public struct JointSpring { public float spring, damper; }
	public struct JointLimits { public float min, max; }

	/// <summary>
	/// The axis, spring and limit settings are stored but never read, so the body cannot swing
	/// about its axis as a Unity hinge does.
	/// </summary>
	public class HingeJoint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 axis;
		public bool useSpring, useLimits;
		public JointSpring spring;
		public JointLimits limits;
		Rigidbody hitched;
		Vector3 offset;
		Quaternion turn;

		// A fixed hitch: the body keeps its place and heading relative to the connected body as when it was connected.
		internal void Follow()
		{
			if (connectedBody == null) return;
			Transform to = connectedBody.transform;
			if (hitched != connectedBody)
			{
				hitched = connectedBody;
				offset = Quaternion.Inverse(to.rotation) * (transform.position - to.position);
				turn = Quaternion.Inverse(to.rotation) * transform.rotation;
			}
			transform.position = to.position + to.rotation * offset;
			transform.rotation = to.rotation * turn;
		}
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject => collider.gameObject;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		internal static List<Collider> Solids() => Scene.Components().OfType<Collider>().Where(c => c.enabled && c.Solid).ToList();

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			foreach (Collider c in Solids())
			{
				float d = c.bounds.Hit(ray);
				if (d >= 0 && d <= maxDistance && d < hit.distance) hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
			}
			return hit.collider != null;
		}

		// One fixed step: velocities move their bodies, joints take theirs along, then new overlaps send their messages to both sides.
		internal static void Simulate()
		{
			// Only enter messages are sent, once per new overlap; Unity also sends
			// OnCollisionStay, OnCollisionExit, OnTriggerStay and OnTriggerExit, which never
			// arrive here.
			foreach (Rigidbody rb in Scene.Components().OfType<Rigidbody>().ToList())
				if (!rb.isKinematic && (rb.constraints & RigidbodyConstraints.FreezePosition) != RigidbodyConstraints.FreezePosition)
					rb.transform.position += rb.velocity * Time.deltaTime;
			foreach (HingeJoint j in Scene.Components().OfType<HingeJoint>().ToList()) j.Follow();

			List<Collider> solids = Solids();
			var box = solids.ToDictionary(c => c, c => c.bounds);
			var body = solids.ToDictionary(c => c, c => c.attachedRigidbody);
			var now = new HashSet<(Collider, Collider)>();
			foreach (Collider a in solids.Where(c => body[c] != null || c is CharacterController).ToList())
				foreach (Collider b in solids)
				{
					if (a == b || body[a] != null && body[a] == body[b]) continue;
					var key = a.id < b.id ? (a, b) : (b, a);
					if (now.Contains(key) || !box[a].Intersects(box[b])) continue;
					now.Add(key);
					if (contacts.Contains(key)) continue;
					if (a.isTrigger || b.isTrigger) { Deliver(a, "OnTriggerEnter", b); Deliver(b, "OnTriggerEnter", a); }
					else
					{
						Deliver(a, "OnCollisionEnter", new Collision { collider = b });
						Deliver(b, "OnCollisionEnter", new Collision { collider = a });
					}
				}
			contacts = now;
		}

		static void Deliver(Collider c, string message, object arg)
		{
			if (c.destroyed) return;
			Scene.Send(c.gameObject, message, arg);
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != c.gameObject) Scene.Send(rb.gameObject, message, arg);
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5;
		public bool orthographic;
		public float aspect => Screen.width / (float)Screen.height;
		public static Camera main => Scene.Components().OfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

		Vector3 Extent(float depth) => orthographic
			? new Vector3(orthographicSize * aspect, orthographicSize, depth)
			: new Vector3(Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2) * depth * aspect, Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2) * depth, depth);

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformDirection(p - transform.position);
			Vector3 e = Extent(l.z);
			return new Vector3((l.x / e.x + 1) / 2 * Screen.width, (l.y / e.y + 1) / 2 * Screen.height, l.z);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			float nx = s.x / Screen.width * 2 - 1, ny = s.y / Screen.height * 2 - 1;
			Vector3 e = Extent(1);
			if (orthographic) return new Ray(transform.TransformPoint(new Vector3(nx * e.x, ny * e.y, 0)), transform.forward);
			return new Ray(transform.position, transform.TransformDirection(new Vector3(nx * e.x, ny * e.y, 1)));
		}

		// The eight corners of the view volume, near plane first.
		internal Vector3[] Corners()
		{
			var r = new Vector3[8];
			for (int i = 0; i < 8; i++)
			{
				float d = i < 4 ? nearClipPlane : farClipPlane;
				Vector3 e = Extent(d);
				r[i] = transform.position + transform.TransformDirection(new Vector3(e.x * ((i & 1) * 2 - 1), e.y * ((i & 2) - 1), d));
			}
			return r;
		}
	}

	public static class GeometryUtility
	{
		// Left, right, bottom, top, near, far; each normal points into the view volume.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Vector3[] c = camera.Corners();
			Vector3 mid = (c[0] + c[7]) * 0.5f;
			Plane[] planes = { new Plane(c[0], c[2], c[4]), new Plane(c[1], c[3], c[5]), new Plane(c[0], c[1], c[4]), new Plane(c[2], c[3], c[6]), new Plane(c[0], c[1], c[2]), new Plane(c[4], c[5], c[6]) };
			for (int i = 0; i < planes.Length; i++)
				if (planes[i].GetDistanceToPoint(mid) < 0) planes[i] = new Plane { normal = -planes[i].normal, distance = -planes[i].distance };
			return planes;
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane p in planes)
			{
				Vector3 e = bounds.extents, n = p.normal;
				Vector3 far = bounds.center + new Vector3(n.x >= 0 ? e.x : -e.x, n.y >= 0 ? e.y : -e.y, n.z >= 0 ? e.z : -e.z);
				if (p.GetDistanceToPoint(far) < 0) return false;
			}
			return true;
		}
	}
}
