// Part of the engine stand-in (Unity is not available here): raycasts, box and mesh colliders, rigidbodies moved by gravity and forces.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }
	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
		FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
			=> Cast(origin, direction, maxDistance, layerMask, null, out _);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
			=> Cast(origin, direction, maxDistance, layerMask, null, out hitInfo);
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
			=> Cast(ray.origin, ray.direction, maxDistance, layerMask, null, out _);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
			=> Cast(ray.origin, ray.direction, maxDistance, layerMask, null, out hitInfo);
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
			=> Cast(start, end - start, (end - start).magnitude, layerMask, null, out _);
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
			=> Cast(start, end - start, (end - start).magnitude, layerMask, null, out hitInfo);

		// Nearest hit among enabled colliders of active objects on the mask's layers, skipping those under `ignore`.
		// As in Unity, a collider that the ray starts inside of (or sees from the back of a mesh face) is not hit.
		internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, Transform ignore, out RaycastHit hit)
		{
			hit = default;
			float m = direction.magnitude;
			if (m < 1E-12f || !(maxDistance > 0)) return false;
			Vector3 dir = direction / m;
			bool found = false;
			Collider.all.RemoveAll(c => c == null || c.gameObject == null);
			foreach (Collider c in Collider.all)
			{
				GameObject go = c.gameObject;
				if (!c.enabled || !go.activeInHierarchy || ((layerMask >> go.layer) & 1) == 0 || Under(c.transform, ignore)) continue;
				RaycastHit h = default;
				if (c.Cast(origin, dir, found ? hit.m_Distance : maxDistance, ref h) && (!found || h.m_Distance < hit.m_Distance))
				{
					h.m_Collider = c; hit = h; found = true;
				}
			}
			return found;
		}

		// Called once a frame by the player loop: moves the rigidbodies.
		internal static void Step(float dt) => Rigidbody.Step(dt);

		internal static bool Under(Transform t, Transform root)
		{
			if (root == null) return false;
			for (; t != null; t = t.parent) if (t == root) return true;
			return false;
		}
	}

	public class Collider : Component
	{
		internal static readonly List<Collider> all = new List<Collider>();
		public bool enabled = true;
		internal override void OnAdded() { all.Add(this); }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) { Rigidbody rb = t.GetComponent<Rigidbody>(); if (rb != null) return rb; }
				return null;
			}
		}

		// World-space box around the collider (empty when disabled or inactive, as Unity).
		public Bounds bounds
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return default;
				Bounds b = default; bool first = true;
				foreach (Vector3 p in LocalPoints())
				{
					Vector3 w = ToWorld(p);
					if (first) { b = new Bounds(w, Vector3.zero); first = false; } else b.Encapsulate(w);
				}
				return b;
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			if (!Cast(ray.origin, ray.direction, maxDistance, ref hitInfo)) return false;
			hitInfo.m_Collider = this;
			return true;
		}

		internal Vector3 ToWorld(Vector3 local) => transform.position + transform.rotation * Vector3.Scale(local, transform.lossyScale);
		internal virtual IEnumerable<Vector3> LocalPoints() { yield break; }
		// dir is normalized; fills point, normal, distance, triangle of the nearest hit within maxDistance.
		internal virtual bool Cast(Vector3 origin, Vector3 dir, float maxDistance, ref RaycastHit hit) => false;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override IEnumerable<Vector3> LocalPoints()
		{
			for (int i = 0; i < 8; i++)
				yield return center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
		}

		// Slab test in the box's local space (the ray parameter is the same there as in world space).
		internal override bool Cast(Vector3 origin, Vector3 dir, float maxDistance, ref RaycastHit hit)
		{
			Transform t = transform;
			Quaternion rot = t.rotation, inv = Quaternion.Inverse(rot);
			Vector3 s = t.lossyScale;
			if (s.x == 0 || s.y == 0 || s.z == 0) return false;
			Vector3 o = Transform.Div(inv * (origin - t.position), s) - center, d = Transform.Div(inv * dir, s);
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity, sign = 0; int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float e = Math.Abs(size[i]) * 0.5f;
				if (Math.Abs(d[i]) < 1E-12f) { if (o[i] < -e || o[i] > e) return false; continue; }
				float t1 = (-e - o[i]) / d[i], t2 = (e - o[i]) / d[i], n = -1;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; n = 1; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = n; }
				if (t2 < tmax) tmax = t2;
			}
			if (axis < 0 || tmin > tmax || tmin < 0 || tmin > maxDistance) return false;
			Vector3 ln = Vector3.zero; ln[axis] = sign;
			hit.m_Distance = tmin;
			hit.m_Point = origin + dir * tmin;
			hit.m_Normal = (rot * Transform.Div(ln, s)).normalized;
			hit.m_Triangle = -1;
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		// Placeholder files give "sx,sz": a flat horizontal quad of that size centred on the object, facing up.
		string plane
		{
			get => m_Plane;
			set
			{
				m_Plane = value;
				string[] a = value.Split(',');
				float x = float.Parse(a[0], CultureInfo.InvariantCulture) / 2, z = float.Parse(a[1], CultureInfo.InvariantCulture) / 2;
				Mesh m = new Mesh();
				m.name = "plane";
				m.vertices = new[] { new Vector3(-x, 0, -z), new Vector3(-x, 0, z), new Vector3(x, 0, z), new Vector3(x, 0, -z) };
				m.triangles = new[] { 0, 1, 2, 0, 2, 3 };
				sharedMesh = m;
			}
		}
		string m_Plane;

		internal override IEnumerable<Vector3> LocalPoints() => sharedMesh != null ? sharedMesh.m_Vertices : new Vector3[0];

		// Front faces only (clockwise seen from the front, as Unity); triangleIndex counts over all submeshes.
		internal override bool Cast(Vector3 origin, Vector3 dir, float maxDistance, ref RaycastHit hit)
		{
			if (sharedMesh == null) return false;
			Vector3[] lv = sharedMesh.m_Vertices;
			int[] tri = sharedMesh.AllTriangles();
			Vector3[] v = new Vector3[lv.Length];
			for (int i = 0; i < lv.Length; i++) v[i] = ToWorld(lv[i]);
			bool found = false;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a, n = Vector3.Cross(e1, e2);
				if (Vector3.Dot(dir, n) >= 0) continue;
				Vector3 p = Vector3.Cross(dir, e2), tv = origin - a;
				float inv = 1 / Vector3.Dot(e1, p), u = Vector3.Dot(tv, p) * inv;
				if (u < 0 || u > 1) continue;
				Vector3 q = Vector3.Cross(tv, e1);
				float w = Vector3.Dot(dir, q) * inv, t = Vector3.Dot(e2, q) * inv;
				if (w < 0 || u + w > 1 || t < 0 || t > maxDistance) continue;
				maxDistance = t; found = true;
				hit.m_Distance = t; hit.m_Point = origin + dir * t; hit.m_Normal = n.normalized; hit.m_Triangle = i / 3;
			}
			return found;
		}
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point, m_Normal;
		internal Collider m_This, m_Other;
		public Vector3 point => m_Point;
		public Vector3 normal => m_Normal;
		public Collider thisCollider => m_This;
		public Collider otherCollider => m_Other;
		/// <summary>
		/// Here separation is always 0. Unity reports the distance between the two shapes at the
		/// contact point, which is negative when they overlap.
		/// </summary>
		public float separation => 0;
	}

	public class Collision
	{
		internal Collider m_Collider;
		internal Rigidbody m_Body;
		internal ContactPoint[] m_Contacts;
		internal Vector3 m_Relative;
		public Collider collider => m_Collider;
		public Rigidbody rigidbody => m_Body;
		public GameObject gameObject => m_Body != null ? m_Body.gameObject : m_Collider != null ? m_Collider.gameObject : null;
		public Transform transform => m_Body != null ? m_Body.transform : m_Collider != null ? m_Collider.transform : null;
		public Vector3 relativeVelocity => m_Relative;
		public ContactPoint[] contacts => m_Contacts;
		public int contactCount => m_Contacts.Length;
		public ContactPoint GetContact(int index) => m_Contacts[index];
	}

	public class Rigidbody : Component
	{
		internal static readonly List<Rigidbody> all = new List<Rigidbody>();
		const float FixedDeltaTime = 0.02f, Skin = 0.01f;

		Vector3 m_Velocity, m_Pending, m_RestPos;
		bool m_Resting, m_HitThisFrame;
		Collider m_Contact;

		public float mass = 1, drag = 0, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic = false;
		/// <summary>
		/// Advance never reads angularVelocity, constraints, collisionDetectionMode, interpolation
		/// or angularDrag; they are only stored. So the body never rotates, and frozen position
		/// axes still move, unlike Unity.
		/// </summary>
		public Vector3 angularVelocity;
		public RigidbodyConstraints constraints;
		public CollisionDetectionMode collisionDetectionMode;
		public RigidbodyInterpolation interpolation;

		internal override void OnAdded() { all.Add(this); m_Resting = false; m_Contact = null; }

		public Vector3 velocity { get => m_Velocity; set { m_Velocity = value; if (value != Vector3.zero) m_Resting = false; } }
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public bool freezeRotation
		{
			get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
			set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
		}

		// The velocity changes at the next physics step, as in Unity.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: m_Pending += force / mass * FixedDeltaTime; break;
				case ForceMode.Acceleration: m_Pending += force * FixedDeltaTime; break;
				case ForceMode.Impulse: m_Pending += force / mass; break;
				default: m_Pending += force; break;
			}
			m_Resting = false;
		}

		bool Live => this != null && gameObject != null && !isKinematic && gameObject.activeInHierarchy;

		// Called once a frame: moves every live body in steps of at most 0.02 s.
		internal static void Step(float dt)
		{
			all.RemoveAll(r => r == null || r.gameObject == null);
			if (!(dt > 0)) return;
			dt = Math.Min(dt, 1 / 3f);
			// Unity advances physics in steps of exactly 0.02 s and carries the leftover time into
			// the next frame. Here each frame's time is split into n equal substeps. For example,
			// dt 0.05 gives 2.5 - 0.0001 rounded up, so n = 3 steps of about 0.0167 s.
			int n = (int)Math.Ceiling(dt / FixedDeltaTime - 1E-04f);
			foreach (Rigidbody rb in all.ToArray())
			{
				if (!rb.Live) { rb.m_Pending = Vector3.zero; rb.m_Resting = false; rb.m_Contact = null; continue; }
				rb.m_HitThisFrame = false;
				for (int i = 0; i < n && rb.Live; i++) rb.Advance(dt / n);
				if (!rb.m_HitThisFrame) rb.m_Contact = null;
			}
		}

		void Advance(float h)
		{
			Transform tr = transform;
			if (m_Resting)
			{
				Collider c = m_Contact;
				if (m_Pending == Vector3.zero && m_Velocity == Vector3.zero && tr.position == m_RestPos
					&& c != null && c.enabled && c.gameObject.activeInHierarchy) { m_HitThisFrame = true; return; }
				m_Resting = false;
			}
			Vector3 v = m_Velocity + m_Pending;
			m_Pending = Vector3.zero;
			if (useGravity) v += Physics.gravity * h;
			v *= Mathf.Clamp01(1 - drag * h);
			Vector3 p = tr.position, d = v * h;
			float len = d.magnitude;
			m_Velocity = v;
			if (len <= 0) return;
			RaycastHit hit;
			// The body moves as a single point: a ray from its position over this step's distance
			// plus Skin, against all layers. Unity instead sweeps the body's collider shape and
			// filters by the layer collision matrix.
			if (!Physics.Cast(p, d, len + Skin, Physics.AllLayers, tr, out hit)) { tr.position = p + d; return; }
			Vector3 normal = hit.m_Normal;
			tr.position = hit.m_Point + normal * Skin;
			float vn = Vector3.Dot(v, normal);
			if (vn < 0) v -= normal * vn;
			// Unity's solver applies bounce and friction; here there is neither. Only the velocity
			// into the surface is removed. On a surface facing mostly up (normal.y above 0.7) the
			// body stops dead and rests until its velocity, pending force or position changes or
			// the contact goes away.
			if (normal.y > 0.7f) { v = Vector3.zero; m_Resting = true; m_RestPos = tr.position; }
			m_Velocity = v;
			m_HitThisFrame = true;
			if (hit.m_Collider == m_Contact) return;
			m_Contact = hit.m_Collider;
			// Only OnCollisionEnter is sent, and only when the contact collider changes. Unity
			// also sends OnCollisionStay and OnCollisionExit.
			Enter(hit, d / h);
		}

		void Enter(RaycastHit hit, Vector3 relative)
		{
			Collider other = hit.m_Collider, own = null;
			// A body with no collider of its own still collides here, and own stays null in both
			// messages. In Unity such a rigidbody does not collide at all.
			foreach (Collider c in Collider.all) if (c != null && c.gameObject != null && Physics.Under(c.transform, transform)) { own = c; break; }
			Rigidbody otherBody = other.attachedRigidbody;
			Vector3 rel = relative - (otherBody != null ? otherBody.m_Velocity : Vector3.zero);
			Send(gameObject, new Collision { m_Collider = other, m_Body = otherBody, m_Relative = rel,
				m_Contacts = new[] { new ContactPoint { m_Point = hit.m_Point, m_Normal = hit.m_Normal, m_This = own, m_Other = other } } });
			Send(other.gameObject, new Collision { m_Collider = own, m_Body = this, m_Relative = -rel,
				m_Contacts = new[] { new ContactPoint { m_Point = hit.m_Point, m_Normal = -hit.m_Normal, m_This = other, m_Other = own } } });
		}

		static void Send(GameObject go, Collision c)
		{
			if (go == null) return;
			try { go.SendMessage("OnCollisionEnter", c, SendMessageOptions.DontRequireReceiver); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
