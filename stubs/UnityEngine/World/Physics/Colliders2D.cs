// Stand-in for UnityEngine's 2D colliders: world shapes from the transform, point tests, registered in the 2D world.
using System;
using System.Linq;

namespace UnityEngine
{
	public partial class Collider2D : Behaviour, ISimCollider
	{
		public Collider2D()
		{
			Physics2D.World.Add(this);
		}

		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; }

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
					if (rb != null)
						return rb;
				}
				return null;
			}
		}

		public Bounds bounds => Shape.Bounds;

		internal virtual SimShape Shape => new SimShape { box = new Bounds(Flat(transform.TransformPoint(offset)), Vector3.zero) };

		internal static Vector3 Flat(Vector3 v) => new Vector3(v.x, v.y, 0f);

		internal Vector3 Local(Vector2 point) => transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));

		internal SimShape BoxOf(Vector2[] localPoints, float grow)
		{
			Vector3[] world = localPoints.Select(p => Flat(transform.TransformPoint(p + offset))).ToArray();
			Bounds b = new Bounds(world[0], Vector3.zero);
			foreach (Vector3 p in world)
				b.Encapsulate(p);
			b.Expand(new Vector3(grow * 2f, grow * 2f, 0f));
			return new SimShape { box = b };
		}

		public virtual bool OverlapPoint(Vector2 point)
		{
			Bounds b = bounds;
			return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
		}

		bool ISimCollider.SimLive
		{
			get
			{
				if (!enabled || !gameObject.Live)
					return false;
				Rigidbody2D rb = attachedRigidbody;
				return rb == null || rb.simulated;
			}
		}

		SimShape ISimCollider.SimShape => Shape;
		ISimBody ISimCollider.SimBody => attachedRigidbody;
		float ISimCollider.SimBounciness => (sharedMaterial ?? attachedRigidbody?.sharedMaterial)?.bounciness ?? 0f;
	}

	public partial class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		Vector2[] Corners
		{
			get
			{
				Vector2 h = size * 0.5f;
				return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
			}
		}

		/// <summary>
		/// A rotated or skewed box is reduced to the axis-aligned box around its four world
		/// corners, which is larger than the oriented box Unity collides with.
		/// </summary>
		internal override SimShape Shape => BoxOf(Corners, 0f);

		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 local = Local(point);
			Vector2 h = size * 0.5f;
			return Mathf.Abs(local.x - offset.x) <= h.x && Mathf.Abs(local.y - offset.y) <= h.y;
		}
	}

	public partial class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		internal override SimShape Shape
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new SimShape { circle = true, center = Flat(transform.TransformPoint(offset)), radius = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)) };
			}
		}

		public override bool OverlapPoint(Vector2 point)
		{
			SimShape s = Shape;
			return ((Vector2)s.center - point).sqrMagnitude <= s.radius * s.radius;
		}
	}

	public partial class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

		/// <summary>
		/// For contacts and shape queries, the polygon is reduced to the axis-aligned box around
		/// its world points, whereas Unity collides with the polygon itself; only OverlapPoint
		/// tests the exact outline.
		/// </summary>
		internal override SimShape Shape => BoxOf(points, 0f);

		public override bool OverlapPoint(Vector2 point)
		{
			Vector2 p = (Vector2)Local(point) - offset;
			bool inside = false;
			Vector2[] path = points;
			for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
				if ((path[i].y > p.y) != (path[j].y > p.y) && p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
					inside = !inside;
			return inside;
		}
	}

	public partial class EdgeCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = new[] { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

		internal override SimShape Shape => BoxOf(points, 0.005f);
	}
}
