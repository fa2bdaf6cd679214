// Stand-in for UnityEngine.Physics2D, RaycastHit2D, LayerMask and the 2D contact types: queries go over the colliders' shapes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static partial class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;

		internal static readonly SimWorld World = new SimWorld(true, (self, other, c, hasContact) => new Collision2D((Collider2D)self, (Collider2D)other, c, hasContact));

		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
		public static bool queriesHitTriggers { get; set; } = true;
		public static bool queriesStartInColliders { get; set; } = true;

		internal static IEnumerable<Collider2D> Candidates(int layerMask)
		{
			return World.Live.Cast<Collider2D>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger));
		}

		static RaycastHit2D[] Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector3 dir = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Candidates(layerMask))
			{
				float d;
				Vector3 normal;
				if (dir == Vector3.zero)
				{
					if (!c.OverlapPoint(origin))
						continue;
					d = 0f;
					normal = Vector3.zero;
				}
				else if (!SimWorld.Ray(c.Shape, origin, dir, out d, out normal) || d > distance || d == 0f && !queriesStartInColliders)
					continue;
				hits.Add(new RaycastHit2D(c, origin + (Vector2)(dir * d), normal, d, float.IsInfinity(distance) ? 0f : d / distance));
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, layerMask).FirstOrDefault();
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, layerMask);
		}

		public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			if (ray.direction.z == 0f)
				return Raycast(ray.origin, ray.direction, distance, layerMask);
			RaycastHit2D best = default;
			float bestT = float.MaxValue;
			foreach (Collider2D c in Candidates(layerMask))
			{
				float t = (c.transform.position.z - ray.origin.z) / ray.direction.z;
				Vector3 p = ray.GetPoint(t);
				if (t < 0f || t > distance || t >= bestT || !c.OverlapPoint(p))
					continue;
				bestT = t;
				best = new RaycastHit2D(c, p, -(Vector2)ray.direction, t, 0f);
			}
			return best;
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			return OverlapPointAll(point, layerMask).FirstOrDefault();
		}

		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			return Candidates(layerMask).Where(c => c.OverlapPoint(point)).ToArray();
		}

		public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask = DefaultRaycastLayers)
		{
			int n = 0;
			foreach (Collider2D c in OverlapPointAll(point, layerMask))
			{
				if (n >= results.Length)
					break;
				results[n++] = c;
			}
			return n;
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			SimShape circle = new SimShape { circle = true, center = point, radius = radius };
			return Candidates(layerMask).Where(c => SimWorld.Overlap(circle, c.Shape, 0f, out _, out _, out _, true)).ToArray();
		}

		public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
		{
			// The angle argument is ignored, so the box stays axis-aligned, whereas Unity rotates
			// the query box by that angle.
			SimShape box = new SimShape { box = new Bounds(point, size) };
			return Candidates(layerMask).FirstOrDefault(c => SimWorld.Overlap(box, c.Shape, 0f, out _, out _, out _, true));
		}
	}

	public partial struct RaycastHit2D
	{
		Collider2D hitCollider;

		internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction)
		{
			hitCollider = collider;
			this.point = point;
			this.normal = normal;
			this.distance = distance;
			this.fraction = fraction;
		}

		public Collider2D collider => hitCollider;
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
		public float fraction { get; set; }
		public Vector2 centroid => point;
		public Rigidbody2D rigidbody => hitCollider != null ? hitCollider.attachedRigidbody : null;
		public Transform transform => hitCollider != null ? hitCollider.transform : null;

		public static implicit operator bool(RaycastHit2D hit) => hit.hitCollider != null;
	}

	public partial struct LayerMask
	{
		static readonly string[] names = new string[32];
		int mask;

		static LayerMask()
		{
			string[] table = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", "Ship", "InputTrigger", "Walls", "FruitCollider", "OthersCollider", "PallinaNord", "PallinaSud", "Barriera", "Pavimento" };
			Array.Copy(table, names, table.Length);
		}

		public int value
		{
			get { return mask; }
			set { mask = value; }
		}

		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int i) => new LayerMask { mask = i };

		public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
		public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";

		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0)
					m |= 1 << layer;
			}
			return m;
		}
	}

	public partial struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public Vector2 relativeVelocity { get; internal set; }
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
		public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
		public Rigidbody2D otherRigidbody => otherCollider != null ? otherCollider.attachedRigidbody : null;
		public float separation { get; internal set; }
	}

	public partial class Collision2D
	{
		readonly ContactPoint2D[] contactPoints;

		internal Collision2D(Collider2D self, Collider2D other, SimContact c, bool hasContact)
		{
			otherCollider = self;
			collider = other;
			relativeVelocity = c.relativeVelocity;
			// A collision here carries at most one contact, and its separation stays 0, whereas
			// Unity can report several contacts, each with its measured separation.
			contactPoints = hasContact
				? new[] { new ContactPoint2D { point = c.point, normal = c.normal, relativeVelocity = c.relativeVelocity, collider = other, otherCollider = self } }
				: new ContactPoint2D[0];
		}

		public Collider2D collider { get; }
		public Collider2D otherCollider { get; }
		public Rigidbody2D rigidbody => collider.attachedRigidbody;
		public Rigidbody2D otherRigidbody => otherCollider.attachedRigidbody;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		public Vector2 relativeVelocity { get; }
		public bool enabled => true;
		public ContactPoint2D[] contacts => (ContactPoint2D[])contactPoints.Clone();
		public int contactCount => contactPoints.Length;
		public ContactPoint2D GetContact(int index) => contactPoints[index];

		public int GetContacts(ContactPoint2D[] contacts)
		{
			int n = Math.Min(contacts.Length, contactPoints.Length);
			Array.Copy(contactPoints, contacts, n);
			return n;
		}
	}

	public enum ForceMode2D
	{
		Force,
		Impulse
	}

	public partial class PhysicsMaterial2D : Object
	{
		public PhysicsMaterial2D() { }

		public PhysicsMaterial2D(string name)
		{
			this.name = name;
		}

		public float bounciness { get; set; }
		public float friction { get; set; } = 0.4f;
	}
}
