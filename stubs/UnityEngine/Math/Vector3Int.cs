// Stand-in for UnityEngine.Vector3Int: 3D integer vector (grid/tilemap cells) with Unity's operators and helpers.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public partial struct Vector3Int : IEquatable<Vector3Int>, IFormattable
	{
		public int x;
		public int y;
		public int z;

		public Vector3Int(int x, int y) { this.x = x; this.y = y; z = 0; }
		public Vector3Int(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }

		public int this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3Int index addressed: " + index + "!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3Int index addressed: " + index + "!");
				}
			}
		}

		public void Set(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3Int zero => new Vector3Int(0, 0, 0);
		public static Vector3Int one => new Vector3Int(1, 1, 1);
		public static Vector3Int up => new Vector3Int(0, 1, 0);
		public static Vector3Int down => new Vector3Int(0, -1, 0);
		public static Vector3Int left => new Vector3Int(-1, 0, 0);
		public static Vector3Int right => new Vector3Int(1, 0, 0);
		public static Vector3Int forward => new Vector3Int(0, 0, 1);
		public static Vector3Int back => new Vector3Int(0, 0, -1);

		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public int sqrMagnitude => x * x + y * y + z * z;

		public static float Distance(Vector3Int a, Vector3Int b) => (a - b).magnitude;
		public static Vector3Int Min(Vector3Int a, Vector3Int b) => new Vector3Int(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		public static Vector3Int Max(Vector3Int a, Vector3Int b) => new Vector3Int(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
		public static Vector3Int Scale(Vector3Int a, Vector3Int b) => new Vector3Int(a.x * b.x, a.y * b.y, a.z * b.z);
		public void Scale(Vector3Int scale) { x *= scale.x; y *= scale.y; z *= scale.z; }

		public void Clamp(Vector3Int min, Vector3Int max)
		{
			x = Math.Min(max.x, Math.Max(min.x, x));
			y = Math.Min(max.y, Math.Max(min.y, y));
			z = Math.Min(max.z, Math.Max(min.z, z));
		}

		public static Vector3Int FloorToInt(Vector3 v) => new Vector3Int(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.y), Mathf.FloorToInt(v.z));
		public static Vector3Int CeilToInt(Vector3 v) => new Vector3Int(Mathf.CeilToInt(v.x), Mathf.CeilToInt(v.y), Mathf.CeilToInt(v.z));
		public static Vector3Int RoundToInt(Vector3 v) => new Vector3Int(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z));

		public static implicit operator Vector3(Vector3Int v) => new Vector3(v.x, v.y, v.z);
		public static explicit operator Vector2Int(Vector3Int v) => new Vector2Int(v.x, v.y);

		public static Vector3Int operator -(Vector3Int v) => new Vector3Int(-v.x, -v.y, -v.z);
		public static Vector3Int operator +(Vector3Int a, Vector3Int b) => new Vector3Int(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3Int operator -(Vector3Int a, Vector3Int b) => new Vector3Int(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3Int operator *(Vector3Int a, Vector3Int b) => new Vector3Int(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3Int operator *(Vector3Int a, int b) => new Vector3Int(a.x * b, a.y * b, a.z * b);
		public static Vector3Int operator *(int a, Vector3Int b) => new Vector3Int(a * b.x, a * b.y, a * b.z);
		public static Vector3Int operator /(Vector3Int a, int b) => new Vector3Int(a.x / b, a.y / b, a.z / b);
		public static bool operator ==(Vector3Int lhs, Vector3Int rhs) => lhs.x == rhs.x && lhs.y == rhs.y && lhs.z == rhs.z;
		public static bool operator !=(Vector3Int lhs, Vector3Int rhs) => !(lhs == rhs);

		public override bool Equals(object other) => other is Vector3Int v && Equals(v);
		public bool Equals(Vector3Int other) => this == other;
		public override int GetHashCode()
		{
			int yHash = y.GetHashCode(), zHash = z.GetHashCode();
			return x.GetHashCode() ^ (yHash << 4) ^ (yHash >> 28) ^ (zHash >> 4) ^ (zHash << 28);
		}

		public override string ToString() => ToString(null, null);
		public string ToString(string format) => ToString(format, null);
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
			return "(" + x.ToString(format, formatProvider) + ", " + y.ToString(format, formatProvider) + ", " + z.ToString(format, formatProvider) + ")";
		}
	}
}
