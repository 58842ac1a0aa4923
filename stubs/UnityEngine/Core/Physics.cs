// Stand-in for UnityEngine's Physics, colliders, Rigidbody and Camera (engine not available).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	/// <summary>
	/// Only the collider and its transform are filled in here. Unity's RaycastHit also reports
	/// point, normal and distance.
	/// </summary>
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	// Each collider is a core (a segment, or a box) grown by a radius, in world space.
	public class Collider : Component
	{
		internal Vector3 a, b;
		internal float r;

		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		internal virtual void Shape() { a = b = transform.position; r = 0; }
		internal virtual Vector3 Core(Vector3 p) { return Physics.OnSegment(a, b, p); }
		internal virtual float Reach() { return r + (b - a).magnitude * 0.5f; }

		internal virtual bool Cast(Ray ray, out float t)
		{
			Vector3 u = ray.direction, v = b - a, w = ray.origin - a;
			float vv = Vector3.Dot(v, v), uv = Vector3.Dot(u, v), uw = Vector3.Dot(u, w), den = vv - uv * uv;
			float s = den > 1e-8f ? Mathf.Clamp01((Vector3.Dot(v, w) - uw * uv) / den) : 0;
			float tc = s * uv - uw;
			float d2 = (ray.GetPoint(tc) - (a + v * s)).sqrMagnitude;
			t = 0;
			if (d2 > r * r)
				return false;
			float half = Mathf.Sqrt(r * r - d2);
			t = Mathf.Max(tc - half, 0);
			return tc + half >= 0;
		}

		internal static float Scale(Transform t, int skip)
		{
			Vector3 s = t.lossyScale;
			float m = 0;
			for (int i = 0; i < 3; i++)
				if (i != skip)
					m = Mathf.Max(m, Mathf.Abs(i == 0 ? s.x : i == 1 ? s.y : s.z));
			return m;
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override void Shape() { a = b = transform.TransformPoint(center); r = radius * Scale(transform, -1); }
	}

	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2;
		public int direction { get; set; } = 1;

		internal override void Shape()
		{
			Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
			Vector3 axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
			float len = Mathf.Abs(direction == 0 ? s.x : direction == 1 ? s.y : s.z);
			r = radius * Scale(transform, direction);
			axis = transform.rotation * axis * Mathf.Max(height * len * 0.5f - r, 0);
			a = c - axis;
			b = c + axis;
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		Vector3[] axes = new Vector3[3];
		float[] half = new float[3];

		internal override void Shape()
		{
			a = b = transform.TransformPoint(center);
			r = 0;
			Vector3 s = Vector3.Scale(size, transform.lossyScale);
			Quaternion q = transform.rotation;
			axes[0] = q * Vector3.right;
			axes[1] = q * Vector3.up;
			axes[2] = q * Vector3.forward;
			half[0] = Mathf.Abs(s.x) / 2;
			half[1] = Mathf.Abs(s.y) / 2;
			half[2] = Mathf.Abs(s.z) / 2;
		}

		internal override Vector3 Core(Vector3 p)
		{
			Vector3 q = a;
			for (int i = 0; i < 3; i++)
				q += axes[i] * Mathf.Clamp(Vector3.Dot(p - a, axes[i]), -half[i], half[i]);
			return q;
		}

		internal override float Reach() { return new Vector3(half[0], half[1], half[2]).magnitude; }

		internal override bool Cast(Ray ray, out float t)
		{
			float t0 = 0, t1 = float.MaxValue;
			t = 0;
			for (int i = 0; i < 3; i++)
			{
				float o = Vector3.Dot(ray.origin - a, axes[i]), d = Vector3.Dot(ray.direction, axes[i]);
				if (Mathf.Abs(d) < 1e-8f)
				{
					if (Mathf.Abs(o) > half[i])
						return false;
					continue;
				}
				float ta = (-half[i] - o) / d, tb = (half[i] - o) / d;
				t0 = Mathf.Max(t0, Mathf.Min(ta, tb));
				t1 = Mathf.Min(t1, Mathf.Max(ta, tb));
				if (t0 > t1)
					return false;
			}
			t = t0;
			return true;
		}
	}

	public sealed class Rigidbody : Component
	{
		Vector3 force;

		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }

		public void AddForce(Vector3 force) { this.force += force; }

		/// <summary>
		/// Only gravity and the accumulated force move the body here, with no collision response
		/// and no rotation, unlike Unity's Rigidbody.
		/// </summary>
		internal void Integrate(float dt)
		{
			if (!isKinematic)
			{
				if (useGravity)
					velocity += Physics.gravity * dt;
				velocity += force / mass * dt;
				transform.position += velocity * dt;
			}
			force = Vector3.zero;
		}
	}

	public class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<long> contacts = new HashSet<long>();

		internal static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 v = b - a;
			float vv = v.sqrMagnitude;
			return vv < 1e-12f ? a : a + v * Mathf.Clamp01(Vector3.Dot(p - a, v) / vv);
		}

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.comps)
						if (c is Collider && ((Collider)c).enabled && !c.destroyed)
						{
							((Collider)c).Shape();
							list.Add((Collider)c);
						}
			return list;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> hits = new List<Collider>();
			foreach (Collider c in Colliders())
				if ((c.Core(position) - position).magnitude <= radius + c.r)
					hits.Add(c);
			return hits.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity); }

		/// <summary>
		/// A ray whose origin lies inside a shape hits it at distance 0 here. Unity's raycast does
		/// not detect a collider that contains the ray origin.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance, t;
			foreach (Collider c in Colliders())
				if (c.Cast(ray, out t) && t <= best)
				{
					best = t;
					hitInfo = new RaycastHit { collider = c };
				}
			return hitInfo.collider != null;
		}

		static bool Overlap(Collider x, Collider y)
		{
			if ((x.a + x.b - y.a - y.b).magnitude * 0.5f > x.Reach() + y.Reach())
				return false;
			Vector3 p = (y.a + y.b) * 0.5f;
			float reach = x.r + y.r + 1e-4f;
			for (int i = 0; i < 24; i++)
			{
				Vector3 px = x.Core(p), py = y.Core(px);
				if ((px - py).magnitude <= reach)
					return true;
				if ((py - p).sqrMagnitude < 1e-12f)
					break;
				p = py;
			}
			return false;
		}

		static bool Related(Transform x, Transform y)
		{
			for (Transform t = x; t != null; t = t.parent)
				if (t == y)
					return true;
			for (Transform t = y; t != null; t = t.parent)
				if (t == x)
					return true;
			return false;
		}

		// One fixed step: rigidbodies move, then OnTriggerEnter goes to both objects of each new overlapping pair with a trigger.
		internal static void Step()
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.comps)
						if (c is Rigidbody)
							((Rigidbody)c).Integrate(Time.fixedDeltaTime);
			List<Collider> list = Colliders();
			HashSet<long> now = new HashSet<long>();
			List<Collider> enter = new List<Collider>();
			for (int i = 0; i < list.Count; i++)
				for (int j = i + 1; j < list.Count; j++)
				{
					Collider x = list[i], y = list[j];
					// Neither object needs a Rigidbody here, and only OnTriggerEnter is sent.
					// Unity needs a Rigidbody on one side for trigger messages and also sends
					// OnTriggerStay and OnTriggerExit.
					if ((x.isTrigger || y.isTrigger) && !Related(x.transform, y.transform) && Overlap(x, y))
					{
						long key = ((long)Mathf.Min(x.id, y.id) << 32) | (long)Mathf.Max(x.id, y.id);
						now.Add(key);
						if (!contacts.Contains(key))
						{
							enter.Add(x);
							enter.Add(y);
						}
					}
				}
			contacts = now;
			for (int i = 0; i < enter.Count; i += 2)
			{
				if (enter[i] && enter[i + 1])
					enter[i].gameObject.SendMessage("OnTriggerEnter", enter[i + 1], SendMessageOptions.DontRequireReceiver);
				if (enter[i] && enter[i + 1])
					enter[i + 1].gameObject.SendMessage("OnTriggerEnter", enter[i], SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public sealed class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.CompareTag("MainCamera") && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled)
							return c;
					}
				return null;
			}
		}

		float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hy = HalfHeight(l.z), hx = hy * aspect;
			return new Vector3((l.x / hx + 1) * 0.5f * Screen.width, (l.y / hy + 1) * 0.5f * Screen.height, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float hy = HalfHeight(position.z), hx = hy * aspect;
			Vector3 l = new Vector3((position.x / Screen.width * 2 - 1) * hx, (position.y / Screen.height * 2 - 1) * hy, position.z);
			return transform.position + transform.rotation * l;
		}

		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector3 o = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.forward : o - transform.position);
		}
	}
}
