// Stand-in for Unity's 3D physics (Rigidbody, colliders, Physics.Raycast, Collision, RaycastHit, ContactPoint), plain:
// world axis-aligned boxes, gravity and forces (over the body's mass) integrated in the fixed step, all overlaps found before
// any is resolved, friction (0.6, the default material's) on a body resting on a collider; no rotation or bounce.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public bool useGravity = true, isKinematic;
		public Vector3 velocity, angularVelocity;
		internal Vector3 dv;
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			float step = Time.fixedDeltaTime;
			switch (mode)
			{
				case ForceMode.Force: dv += force * (step / mass); break;
				case ForceMode.Acceleration: dv += force * step; break;
				case ForceMode.Impulse: dv += force / mass; break;
				default: dv += force; break;
			}
		}
		// Pushes away from the point, falling off linearly to nothing at the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 d = transform.position - explosionPosition;
			float dist = d.magnitude;
			if (explosionRadius > 0 && dist > explosionRadius) return;
			AddForce(d.normalized * explosionForce * (explosionRadius > 0 ? 1 - dist / explosionRadius : 1));
		}
		public void AddTorque(Vector3 torque) { angularVelocity += torque * (Time.fixedDeltaTime / mass); }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.gameObject.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		internal abstract Vector3 Half();
		internal abstract Vector3 Center();
		internal void Box(out Vector3 min, out Vector3 max) { Vector3 c = Center(), h = Half(); min = c - h; max = c + h; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 Center() { return transform.TransformPoint(center); }
		internal override Vector3 Half()
		{
			Vector3 s = Vector3.Scale(size, transform.lossyScale);
			return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 Center() { return transform.TransformPoint(center); }
		internal override Vector3 Half()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return new Vector3(r, r, r);
		}
	}

	public struct ContactPoint
	{
		internal Vector3 p;
		internal Collider self, other;
		public Vector3 point { get { return p; } }
		public Collider thisCollider { get { return self; } }
		public Collider otherCollider { get { return other; } }
	}

	public class Collision
	{
		internal Collider other;
		internal ContactPoint[] points;
		public Collider collider { get { return other; } }
		public Rigidbody rigidbody { get { return other.attachedRigidbody; } }
		public GameObject gameObject { get { Rigidbody r = rigidbody; return r != null ? r.gameObject : other.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }
		public ContactPoint[] contacts { get { return points; } }
	}

	public struct RaycastHit
	{
		internal Collider c;
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return c; } }
		public Rigidbody rigidbody { get { return c != null ? c.attachedRigidbody : null; } }
		// As in Unity: the rigidbody's transform when the collider has one, else the collider's.
		public Transform transform { get { Rigidbody r = rigidbody; return r != null ? r.transform : c != null ? c.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

		internal static void Clear() { touching.Clear(); }

		static List<Collider> Colliders()
		{
			List<Collider> l = new List<Collider>();
			foreach (Component c in Scene.comps)
			{
				Collider k = c as Collider;
				if (k != null && Valid(k)) l.Add(k);
			}
			return l;
		}
		// As in Unity, a collider that is disabled, deactivated or destroyed gets no OnTriggerExit.
		static bool Valid(Collider c) { return !c.IsDead && c.enabled && c.gameObject.activeInHierarchy; }
		static bool Dynamic(Rigidbody r) { return r != null && !r.isKinematic; }

		// One fixed step: integrate bodies, find overlaps, push dynamic bodies out of the rest, slow those resting on one, send the messages.
		internal static void Step(float dt)
		{
			foreach (Component c in Scene.comps.ToArray())
			{
				Rigidbody r = c as Rigidbody;
				if (r == null || r.IsDead || !r.gameObject.activeInHierarchy) continue;
				if (r.isKinematic) { r.dv = Vector3.zero; continue; }
				if (r.useGravity) r.velocity += gravity * dt;
				r.velocity += r.dv;
				r.dv = Vector3.zero;
				r.transform.position += r.velocity * dt;
			}
			List<Collider> cols = Colliders();
			int n = cols.Count;
			Rigidbody[] rb = new Rigidbody[n];
			Vector3[] min = new Vector3[n], max = new Vector3[n];
			for (int i = 0; i < n; i++) { rb[i] = cols[i].attachedRigidbody; cols[i].Box(out min[i], out max[i]); }
			Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
			List<Collision[]> entered = new List<Collision[]>();
			List<int[]> pushes = new List<int[]>();
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
				{
					if ((rb[i] == null && rb[j] == null) || ReferenceEquals(rb[i], rb[j]) || !Overlap(min[i], max[i], min[j], max[j])) continue;
					bool trigger = cols[i].isTrigger || cols[j].isTrigger;
					if (!trigger && !Dynamic(rb[i]) && !Dynamic(rb[j])) continue;
					(Collider, Collider) key = (cols[i], cols[j]);
					now[key] = trigger;
					if (trigger) continue;
					if (!touching.ContainsKey(key))
					{
						Vector3 p = (Vector3.Max(min[i], min[j]) + Vector3.Min(max[i], max[j])) / 2;
						entered.Add(new Collision[] { Hit(cols[i], cols[j], p), Hit(cols[j], cols[i], p) });
					}
					if (Dynamic(rb[i]) != Dynamic(rb[j])) pushes.Add(Dynamic(rb[i]) ? new int[] { i, j } : new int[] { j, i });
				}
			HashSet<Rigidbody> resting = new HashSet<Rigidbody>();
			foreach (int[] p in pushes)
				if (Push(p[0], p[1], cols, rb, min, max)) resting.Add(rb[p[0]]);
			foreach (Rigidbody r in resting)
			{
				Vector3 v = r.velocity, h = new Vector3(v.x, 0, v.z);
				float speed = h.magnitude, slow = 0.6f * gravity.magnitude * dt;
				r.velocity = v - (speed <= slow ? h : h * (slow / speed));
			}
			Dictionary<(Collider, Collider), bool> before = touching;
			touching = now;
			foreach (KeyValuePair<(Collider, Collider), bool> e in now)
				if (e.Value) Both(e.Key, before.ContainsKey(e.Key) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (Collision[] h in entered)
			{
				Notify(h[1].other, "OnCollisionEnter", h[0]);
				Notify(h[0].other, "OnCollisionEnter", h[1]);
			}
			foreach (KeyValuePair<(Collider, Collider), bool> e in before)
				if (e.Value && !now.ContainsKey(e.Key) && Valid(e.Key.Item1) && Valid(e.Key.Item2)) Both(e.Key, "OnTriggerExit");
		}
		static bool Overlap(Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1)
		{
			return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y && a0.z < b1.z && b0.z < a1.z;
		}
		static Collision Hit(Collider self, Collider other, Vector3 p)
		{
			ContactPoint cp = new ContactPoint();
			cp.p = p;
			cp.self = self;
			cp.other = other;
			Collision c = new Collision();
			c.other = other;
			c.points = new ContactPoint[] { cp };
			return c;
		}
		// Moves body a out of collider b along the axis of least penetration and stops it on that axis; true when pushed up (resting on b).
		static bool Push(int a, int b, List<Collider> cols, Rigidbody[] rb, Vector3[] min, Vector3[] max)
		{
			int axis = 0;
			float best = float.MaxValue, dir = 0;
			for (int k = 0; k < 3; k++)
			{
				float up = max[b][k] - min[a][k], down = max[a][k] - min[b][k];
				if (up < best) { best = up; axis = k; dir = 1; }
				if (down < best) { best = down; axis = k; dir = -1; }
			}
			if (best <= 0) return false;
			Vector3 move = Vector3.zero, v = rb[a].velocity;
			move[axis] = best * dir;
			v[axis] = 0;
			rb[a].velocity = v;
			rb[a].transform.position += move;
			for (int i = 0; i < cols.Count; i++)
				if (ReferenceEquals(rb[i], rb[a])) { min[i] += move; max[i] += move; }
			return axis == 1 && dir > 0;
		}
		static void Both((Collider, Collider) pair, string message)
		{
			if (pair.Item1.IsDead || pair.Item2.IsDead) return;
			Notify(pair.Item1, message, pair.Item2);
			Notify(pair.Item2, message, pair.Item1);
		}
		// To the collider's object and to its rigidbody's object when that is another one.
		static void Notify(Collider self, string message, object arg)
		{
			if (self.IsDead) return;
			Rigidbody r = self.attachedRigidbody;
			GameObject g = self.gameObject;
			g.SendMessage(message, arg);
			if (r != null && r.gameObject != g) r.gameObject.SendMessage(message, arg);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
		// The nearest collider box on a layer in the mask (triggers too); boxes containing the origin are not hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return false;
			float best = maxDistance;
			Collider found = null;
			foreach (Collider c in Colliders())
			{
				if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
				Vector3 lo, hi;
				c.Box(out lo, out hi);
				float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
				bool miss = false;
				for (int k = 0; k < 3 && !miss; k++)
				{
					if (Math.Abs(d[k]) < 1e-9f) { miss = origin[k] < lo[k] || origin[k] > hi[k]; continue; }
					float a = (lo[k] - origin[k]) / d[k], b = (hi[k] - origin[k]) / d[k];
					t0 = Math.Max(t0, Math.Min(a, b));
					t1 = Math.Min(t1, Math.Max(a, b));
					miss = t0 > t1;
				}
				if (miss || t0 < 0 || t0 > best) continue;
				best = t0;
				found = c;
			}
			if (found == null) return false;
			hitInfo.c = found;
			hitInfo.distance = best;
			hitInfo.point = origin + d * best;
			return true;
		}
	}
}
