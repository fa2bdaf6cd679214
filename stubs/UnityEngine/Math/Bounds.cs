// Stand-in for UnityEngine.Bounds: axis-aligned 3D box (center/extents) with Contains, Intersects, Encapsulate, Expand.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public partial struct Bounds : IEquatable<Bounds>, IFormattable
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 center { get => m_Center; set => m_Center = value; }
		public Vector3 size { get => m_Extents * 2f; set => m_Extents = value * 0.5f; }
		public Vector3 extents { get => m_Extents; set => m_Extents = value; }
		public Vector3 min { get => center - extents; set => SetMinMax(value, max); }
		public Vector3 max { get => center + extents; set => SetMinMax(min, value); }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			extents = (max - min) * 0.5f;
			center = min + extents;
		}

		public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.center - bounds.extents);
			Encapsulate(bounds.center + bounds.extents);
		}

		public void Expand(float amount)
		{
			amount *= 0.5f;
			extents += new Vector3(amount, amount, amount);
		}

		public void Expand(Vector3 amount) => extents += amount * 0.5f;

		public bool Contains(Vector3 point)
		{
			Vector3 mn = min, mx = max;
			return point.x >= mn.x && point.x <= mx.x && point.y >= mn.y && point.y <= mx.y && point.z >= mn.z && point.z <= mx.z;
		}

		public bool Intersects(Bounds bounds)
		{
			Vector3 mn = min, mx = max, bmn = bounds.min, bmx = bounds.max;
			return mn.x <= bmx.x && mx.x >= bmn.x && mn.y <= bmx.y && mx.y >= bmn.y && mn.z <= bmx.z && mx.z >= bmn.z;
		}

		public Vector3 ClosestPoint(Vector3 point)
		{
			Vector3 mn = min, mx = max;
			return new Vector3(Mathf.Clamp(point.x, mn.x, mx.x), Mathf.Clamp(point.y, mn.y, mx.y), Mathf.Clamp(point.z, mn.z, mx.z));
		}

		public float SqrDistance(Vector3 point) => (ClosestPoint(point) - point).sqrMagnitude;

		public bool IntersectRay(Ray ray) => IntersectRay(ray, out _);

		public bool IntersectRay(Ray ray, out float distance)
		{
			// Slab test.
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 mn = min, mx = max;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Math.Abs(d) < 1e-12f)
				{
					if (o < mn[i] || o > mx[i]) { distance = 0f; return false; }
					continue;
				}
				float t1 = (mn[i] - o) / d, t2 = (mx[i] - o) / d;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) { distance = 0f; return false; }
			}
			if (tmax < 0f) { distance = 0f; return false; }
			distance = tmin < 0f ? 0f : tmin;
			return true;
		}

		public static bool operator ==(Bounds lhs, Bounds rhs) => lhs.center == rhs.center && lhs.extents == rhs.extents;
		public static bool operator !=(Bounds lhs, Bounds rhs) => !(lhs == rhs);
		public override bool Equals(object other) => other is Bounds b && Equals(b);
		public bool Equals(Bounds other) => center.Equals(other.center) && extents.Equals(other.extents);
		public override int GetHashCode() => center.GetHashCode() ^ (extents.GetHashCode() << 2);

		public override string ToString() => ToString(null, null);
		public string ToString(string format) => ToString(format, null);
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format)) format = "F2";
			if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
			return "Center: " + m_Center.ToString(format, formatProvider) + ", Extents: " + m_Extents.ToString(format, formatProvider);
		}
	}
}
