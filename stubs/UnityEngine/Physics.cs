// Stand-in for the Unity engine: plain physics (rigidbodies, box and sphere colliders, overlaps, raycasts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
		internal Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t._parent) { Rigidbody r = t.go.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
		// World axis-aligned box around the collider.
		internal virtual void bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		/// <summary>
		/// Boxes collide and take raycasts as this world axis-aligned box around them, so a rotated
		/// box acts as its larger enclosing box, unlike Unity, which tests the rotated box itself.
		/// </summary>
		internal override void bounds(out Vector3 min, out Vector3 max)
		{
			Transform t = transform;
			Vector3 c = t.TransformPoint(center), h = Vector3.Scale(size * 0.5f, t.lossyScale), e = Vector3.zero;
			Quaternion r = t.rotation;
			for (int i = 0; i < 3; i++)
			{
				Vector3 ax = Vector3.zero; ax[i] = 1; ax = r * ax * Math.Abs(h[i]);
				e += new Vector3(Math.Abs(ax.x), Math.Abs(ax.y), Math.Abs(ax.z));
			}
			min = c - e; max = c + e;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }
		internal float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		internal override void bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = worldCenter, r = Vector3.one * worldRadius; min = c - r; max = c + r;
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1, drag;
		internal float angularDrag = 0.05f;
		public bool isKinematic;
		internal bool useGravity = true;
		public Vector3 velocity;
		internal Vector3 angularVelocity;
		public RigidbodyConstraints constraints;
		[NonSerialized] internal Vector3 force;
		public void AddForce(Vector3 f) { force += f; }
		public void AddRelativeForce(Vector3 f) { AddForce(transform.TransformDirection(f)); }
		public void AddForceAtPosition(Vector3 f, Vector3 position) { AddForce(f); angularVelocity += Vector3.Cross(position - transform.position, f) / inertia() * Time.deltaTime; }
		// Body-local size of its colliders (each taken as aligned with the body), and a plain inertia from it.
		internal Vector3 extents()
		{
			Vector3 e = Vector3.zero;
			foreach (Collider c in GetComponentsInChildren<Collider>())
			{
				SphereCollider s = c as SphereCollider; BoxCollider b = c as BoxCollider;
				Vector3 z = s != null ? Vector3.one * s.worldRadius * 2 : b != null ? Vector3.Scale(b.size, c.transform.lossyScale) : Vector3.zero;
				e = Vector3.Max(e, new Vector3(Math.Abs(z.x), Math.Abs(z.y), Math.Abs(z.z)));
			}
			return e;
		}
		/// <summary>
		/// This stub uses one number for all axes, unlike Unity, which gives each body an inertia
		/// tensor with a value per axis.
		/// </summary>
		internal float inertia() { return Math.Max(mass, 1e-4f) * Math.Max(extents().sqrMagnitude / 12, 0.01f); }
		// A contact's impulse j at point p: moves and turns the body.
		internal void impulse(Vector3 j, Vector3 p)
		{
			if (j.sqrMagnitude == 0) return;
			velocity += j / Math.Max(mass, 1e-4f);
			if ((constraints & RigidbodyConstraints.FreezeRotation) == 0) angularVelocity += Vector3.Cross(p - transform.position, j) / inertia();
		}
		// Resting on something: no spin about the vertical, and lying on one of its thinnest faces it stops turning.
		internal void settle()
		{
			angularVelocity.y = 0;
			Vector3 e = extents(); int k = 0; float best = -1;
			for (int i = 0; i < 3; i++) { Vector3 ax = Vector3.zero; ax[i] = 1; float d = Math.Abs((transform.rotation * ax).y); if (d > best) { best = d; k = i; } }
			if (best > 0.985f && e[k] <= Math.Min(e[(k + 1) % 3], e[(k + 2) % 3])) angularVelocity = Vector3.zero;
		}
	}

	public struct ContactPoint
	{
		internal Vector3 _point;
		public Vector3 point { get { return _point; } }
	}

	public class Collision
	{
		internal Collider _collider;
		internal Vector3 _relativeVelocity;
		internal ContactPoint[] _contacts;
		public Collider collider { get { return _collider; } }
		internal Rigidbody rigidbody { get { return _collider.attachedRigidbody; } }
		public GameObject gameObject { get { Rigidbody r = rigidbody; return r != null ? r.gameObject : _collider.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }
		public Vector3 relativeVelocity { get { return _relativeVelocity; } }
		public ContactPoint[] contacts { get { return _contacts; } }
	}

	public struct RaycastHit
	{
		internal Collider _collider;
		Vector3 _point;
		public Vector3 point { get { return _point; } set { _point = value; } }
		public Collider collider { get { return _collider; } }
		internal Rigidbody rigidbody { get { return _collider == null ? null : _collider.attachedRigidbody; } }
		public Transform transform { get { Rigidbody r = rigidbody; return r != null ? r.transform : _collider == null ? null : _collider.transform; } }
	}

	public static class Physics
	{
		internal const int DefaultRaycastLayers = ~4;
		internal static Vector3 gravity = new Vector3(0, -9.81f, 0);
		// Pairs of colliders touching in the last step: triggers and solid contacts.
		static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>(), contactPairs = new HashSet<(Collider, Collider)>();

		internal static void reset() { triggerPairs.Clear(); contactPairs.Clear(); gravity = new Vector3(0, -9.81f, 0); }

		internal static List<Collider> liveColliders()
		{
			List<Collider> l = new List<Collider>();
			foreach (GameObject g in World.liveObjects())
				foreach (Component c in g.comps) if (c is Collider && !c.dead) l.Add((Collider)c);
			return l;
		}

		internal static void step(float dt)
		{
			foreach (GameObject g in World.liveObjects())
			{
				Rigidbody rb = g.GetComponent<Rigidbody>();
				if (rb == null || rb.dead) continue;
				if (!rb.isKinematic)
				{
					if (rb.useGravity) rb.velocity += gravity * dt;
					rb.velocity += rb.force / Math.Max(rb.mass, 1e-4f) * dt;
					rb.velocity *= Math.Max(0, 1 - rb.drag * dt);
					rb.angularVelocity *= Math.Max(0, 1 - rb.angularDrag * dt);
					if ((rb.constraints & RigidbodyConstraints.FreezePositionX) != 0) rb.velocity.x = 0;
					if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) rb.velocity.y = 0;
					if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) rb.velocity.z = 0;
					g.transform.position += rb.velocity * dt;
					float w = rb.angularVelocity.magnitude;
					if (w > 1e-6f && (rb.constraints & RigidbodyConstraints.FreezeRotation) == 0)
						g.transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity) * g.transform.rotation;
				}
				rb.force = Vector3.zero;
			}
			List<Collider> cols = liveColliders();
			HashSet<(Collider, Collider)> trig = new HashSet<(Collider, Collider)>(), cont = new HashSet<(Collider, Collider)>();
			List<Action> msgs = new List<Action>();
			List<Rigidbody> rest = new List<Rigidbody>();
			int nc = cols.Count;
			Rigidbody[] rbs = new Rigidbody[nc]; Vector3[] mins = new Vector3[nc], maxs = new Vector3[nc];
			for (int i = 0; i < nc; i++) { rbs[i] = cols[i].attachedRigidbody; cols[i].bounds(out mins[i], out maxs[i]); }
			// Sweep along x: only pairs whose x ranges meet are tested.
			int[] order = new int[nc];
			for (int i = 0; i < nc; i++) order[i] = i;
			Array.Sort(order, (p, q) => mins[p].x.CompareTo(mins[q].x));
			for (int oi = 0; oi < nc; oi++)
				for (int oj = oi + 1; oj < nc && mins[order[oj]].x <= maxs[order[oi]].x; oj++)
				{
					int i = Math.Min(order[oi], order[oj]), j = Math.Max(order[oi], order[oj]);
					Collider a = cols[i], b = cols[j];
					Rigidbody ra = rbs[i], rb = rbs[j];
					if ((object)ra == rb) continue;
					Vector3 a0 = mins[i], a1 = maxs[i], b0 = mins[j], b1 = maxs[j];
					if (a0.x > b1.x || a0.y > b1.y || a0.z > b1.z || b0.x > a1.x || b0.y > a1.y || b0.z > a1.z) continue;
					Vector3 n; float depth;
					if (!overlap(a, b, out n, out depth)) continue;
					var key = (a, b);
					if (a.isTrigger || b.isTrigger)
					{
						trig.Add(key);
						string m = triggerPairs.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter";
						msgs.Add(() => { send(a, m, b); send(b, m, a); });
						continue;
					}
					bool da = ra != null && !ra.isKinematic, db = rb != null && !rb.isKinematic;
					if (!da && !db) continue;
					Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
					// The contact point: the point of the slower one's box nearest the faster (moving) one's centre.
					bool am = !db || da && va.sqrMagnitude >= vb.sqrMagnitude;
					Vector3 mn, mx, on, ox; (am ? b : a).bounds(out on, out ox); (am ? a : b).bounds(out mn, out mx);
					Vector3 p = Vector3.Max(on, Vector3.Min((mn + mx) * 0.5f, ox));
					// n points from b towards a; push the dynamic bodies apart and stop their approach, split by
					// mass (a static or kinematic side counts as infinitely heavy), as an impulse at the contact point.
					float ia = da ? 1 / Math.Max(ra.mass, 1e-4f) : 0, ib = db ? 1 / Math.Max(rb.mass, 1e-4f) : 0, sa = ia / (ia + ib);
					float vn = Vector3.Dot((da ? va : Vector3.zero) - (db ? vb : Vector3.zero), n);
					Vector3 imp = vn < 0 ? n * (-vn / (ia + ib)) : Vector3.zero;
					if (da) { ra.transform.position += n * depth * sa; ra.impulse(imp, p); if (n.y > 0.5f) rest.Add(ra); }
					if (db) { rb.transform.position -= n * depth * (1 - sa); rb.impulse(-imp, p); if (n.y < -0.5f) rest.Add(rb); }
					cont.Add(key);
					// Only OnCollisionEnter is sent, and OnCollisionStay and OnCollisionExit never
					// are in this stub, unlike Unity, which sends both.
					if (!contactPairs.Contains(key))
					{
						// relativeVelocity: the other body's velocity relative to the receiver.
						msgs.Add(() =>
						{
							send(a, "OnCollisionEnter", new Collision { _collider = b, _relativeVelocity = vb - va, _contacts = new[] { new ContactPoint { _point = p } } });
							send(b, "OnCollisionEnter", new Collision { _collider = a, _relativeVelocity = va - vb, _contacts = new[] { new ContactPoint { _point = p } } });
						});
					}
				}
			foreach (Rigidbody r in rest) r.settle();
			foreach (var k in triggerPairs)
				if (!trig.Contains(k)) msgs.Add(() => { if (alive(k.Item1) && alive(k.Item2)) { send(k.Item1, "OnTriggerExit", k.Item2); send(k.Item2, "OnTriggerExit", k.Item1); } });
			triggerPairs = trig; contactPairs = cont;
			foreach (Action m in msgs) m();
		}

		static bool alive(Collider c) { return !c.dead && World.isLive(c.go); }

		// The message goes to the collider's object and to its rigidbody's object, as Unity does.
		static void send(Collider c, string msg, object arg)
		{
			if (!alive(c)) return;
			World.message(c.go, msg, arg);
			Rigidbody r = c.attachedRigidbody;
			if (r != null && r.go != c.go && World.isLive(r.go)) World.message(r.go, msg, arg);
		}

		// Overlap of a and b: n is the unit direction to push a out of b, depth how far.
		static bool overlap(Collider a, Collider b, out Vector3 n, out float depth)
		{
			n = Vector3.up; depth = 0;
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null && sb != null)
			{
				Vector3 d = sa.worldCenter - sb.worldCenter; float r = sa.worldRadius + sb.worldRadius, m = d.magnitude;
				if (m > r) return false;
				n = m > 1e-6f ? d / m : Vector3.up; depth = r - m; return true;
			}
			if (sa != null || sb != null)
			{
				SphereCollider s = sa ?? sb; Collider box = sa != null ? b : a;
				Vector3 mn, mx; box.bounds(out mn, out mx);
				Vector3 c = s.worldCenter; float r = s.worldRadius;
				Vector3 q = Vector3.Max(mn, Vector3.Min(c, mx));
				Vector3 d = c - q; float m = d.magnitude;
				if (m > r) return false;
				if (m > 1e-6f) { n = d / m; depth = r - m; }
				else boxPush(c - Vector3.one * r, c + Vector3.one * r, mn, mx, out n, out depth);
				if (sb != null) n = -n;
				return true;
			}
			Vector3 amn, amx, bmn, bmx; a.bounds(out amn, out amx); b.bounds(out bmn, out bmx);
			if (amn.x > bmx.x || amn.y > bmx.y || amn.z > bmx.z || bmn.x > amx.x || bmn.y > amx.y || bmn.z > amx.z) return false;
			boxPush(amn, amx, bmn, bmx, out n, out depth);
			return true;
		}

		static void boxPush(Vector3 amn, Vector3 amx, Vector3 bmn, Vector3 bmx, out Vector3 n, out float depth)
		{
			n = Vector3.up; depth = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float up = bmx[i] - amn[i], down = amx[i] - bmn[i];
				Vector3 axis = Vector3.zero; axis[i] = 1;
				if (up < depth) { depth = up; n = axis; }
				if (down < depth) { depth = down; n = -axis; }
			}
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = distance; bool hit = false;
			foreach (Collider c in liveColliders())
			{
				if ((layerMask & (1 << c.go.layer)) == 0) continue;
				float t;
				if (!rayHit(c, origin, d, out t) || t > best) continue;
				best = t; hit = true;
				hitInfo = new RaycastHit { _collider = c, point = origin + d * t };
			}
			return hit;
		}

		static bool rayHit(Collider c, Vector3 o, Vector3 d, out float t)
		{
			t = 0;
			SphereCollider s = c as SphereCollider;
			if (s != null)
			{
				Vector3 oc = o - s.worldCenter; float r = s.worldRadius;
				float bq = Vector3.Dot(oc, d), cq = oc.sqrMagnitude - r * r;
				if (cq <= 0) return false;
				float disc = bq * bq - cq;
				if (bq > 0 || disc < 0) return false;
				t = -bq - (float)Math.Sqrt(disc); return true;
			}
			Vector3 mn, mx; c.bounds(out mn, out mx);
			float t0 = 0, t1 = float.MaxValue; bool entered = false;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < mn[i] || o[i] > mx[i]) return false; continue; }
				float a = (mn[i] - o[i]) / d[i], b = (mx[i] - o[i]) / d[i];
				if (a > b) { float tmp = a; a = b; b = tmp; }
				if (a >= t0) { t0 = a; entered = true; }
				t1 = Math.Min(t1, b);
				if (t0 > t1) return false;
			}
			t = t0; return entered;
		}
	}
}
