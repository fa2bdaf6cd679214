// Stand-in for UnityEngine.Matrix4x4: 4x4 float matrix (m<row><col>) for TRS transforms, point/vector multiplication and inverse.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public partial struct Matrix4x4 : IEquatable<Matrix4x4>, IFormattable
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
		{
			m00 = column0.x; m01 = column1.x; m02 = column2.x; m03 = column3.x;
			m10 = column0.y; m11 = column1.y; m12 = column2.y; m13 = column3.y;
			m20 = column0.z; m21 = column1.z; m22 = column2.z; m23 = column3.z;
			m30 = column0.w; m31 = column1.w; m32 = column2.w; m33 = column3.w;
		}

		public float this[int row, int column]
		{
			get => this[row + column * 4];
			set => this[row + column * 4] = value;
		}

		// Column-major index, as in Unity: index = row + column * 4.
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public static Matrix4x4 zero => new Matrix4x4();
		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

		public Vector4 GetColumn(int index) => new Vector4(this[0, index], this[1, index], this[2, index], this[3, index]);
		public Vector4 GetRow(int index) => new Vector4(this[index, 0], this[index, 1], this[index, 2], this[index, 3]);
		public void SetColumn(int index, Vector4 column) { this[0, index] = column.x; this[1, index] = column.y; this[2, index] = column.z; this[3, index] = column.w; }
		public void SetRow(int index, Vector4 row) { this[index, 0] = row.x; this[index, 1] = row.y; this[index, 2] = row.z; this[index, 3] = row.w; }
		public Vector3 GetPosition() => new Vector3(m03, m13, m23);

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			Matrix4x4 res = new Matrix4x4();
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					res[r, c] = lhs[r, 0] * rhs[0, c] + lhs[r, 1] * rhs[1, c] + lhs[r, 2] * rhs[2, c] + lhs[r, 3] * rhs[3, c];
			return res;
		}

		public static Vector4 operator *(Matrix4x4 lhs, Vector4 v) => new Vector4(
			lhs.m00 * v.x + lhs.m01 * v.y + lhs.m02 * v.z + lhs.m03 * v.w,
			lhs.m10 * v.x + lhs.m11 * v.y + lhs.m12 * v.z + lhs.m13 * v.w,
			lhs.m20 * v.x + lhs.m21 * v.y + lhs.m22 * v.z + lhs.m23 * v.w,
			lhs.m30 * v.x + lhs.m31 * v.y + lhs.m32 * v.z + lhs.m33 * v.w);

		/// <summary>
		/// This stub compares all sixteen components exactly, unlike Unity, which compares column
		/// by column with Vector4 ==. That comparison treats columns whose difference is tiny as
		/// equal.
		/// </summary>
		public static bool operator ==(Matrix4x4 lhs, Matrix4x4 rhs) => lhs.Equals(rhs);
		public static bool operator !=(Matrix4x4 lhs, Matrix4x4 rhs) => !lhs.Equals(rhs);

		public Vector3 MultiplyPoint(Vector3 point)
		{
			float x = m00 * point.x + m01 * point.y + m02 * point.z + m03;
			float y = m10 * point.x + m11 * point.y + m12 * point.z + m13;
			float z = m20 * point.x + m21 * point.y + m22 * point.z + m23;
			float w = m30 * point.x + m31 * point.y + m32 * point.z + m33;
			w = 1f / w;
			return new Vector3(x * w, y * w, z * w);
		}

		public Vector3 MultiplyPoint3x4(Vector3 point) => new Vector3(
			m00 * point.x + m01 * point.y + m02 * point.z + m03,
			m10 * point.x + m11 * point.y + m12 * point.z + m13,
			m20 * point.x + m21 * point.y + m22 * point.z + m23);

		public Vector3 MultiplyVector(Vector3 vector) => new Vector3(
			m00 * vector.x + m01 * vector.y + m02 * vector.z,
			m10 * vector.x + m11 * vector.y + m12 * vector.z,
			m20 * vector.x + m21 * vector.y + m22 * vector.z);

		public static Matrix4x4 Translate(Vector3 v)
		{
			Matrix4x4 m = identity;
			m.m03 = v.x; m.m13 = v.y; m.m23 = v.z;
			return m;
		}

		public static Matrix4x4 Scale(Vector3 v)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = v.x; m.m11 = v.y; m.m22 = v.z; m.m33 = 1f;
			return m;
		}

		public static Matrix4x4 Rotate(Quaternion q) => TRS(Vector3.zero, q, Vector3.one);

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
			float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			Matrix4x4 m;
			m.m00 = (1f - (yy + zz)) * s.x; m.m01 = (xy - wz) * s.y; m.m02 = (xz + wy) * s.z; m.m03 = pos.x;
			m.m10 = (xy + wz) * s.x; m.m11 = (1f - (xx + zz)) * s.y; m.m12 = (yz - wx) * s.z; m.m13 = pos.y;
			m.m20 = (xz - wy) * s.x; m.m21 = (yz + wx) * s.y; m.m22 = (1f - (xx + yy)) * s.z; m.m23 = pos.z;
			m.m30 = 0f; m.m31 = 0f; m.m32 = 0f; m.m33 = 1f;
			return m;
		}

		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }

		public Matrix4x4 transpose
		{
			get
			{
				Matrix4x4 t = new Matrix4x4();
				for (int r = 0; r < 4; r++)
					for (int c = 0; c < 4; c++)
						t[r, c] = this[c, r];
				return t;
			}
		}

		public bool isIdentity => this == identity;

		public float determinant
		{
			get
			{
				double[] a = ToArray();
				return (float)Det(a);
			}
		}

		double[] ToArray()
		{
			double[] a = new double[16];
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					a[r * 4 + c] = this[r, c];
			return a;
		}

		static double Det(double[] m)
		{
			double s0 = m[0] * m[5] - m[4] * m[1], s1 = m[0] * m[6] - m[4] * m[2], s2 = m[0] * m[7] - m[4] * m[3];
			double s3 = m[1] * m[6] - m[5] * m[2], s4 = m[1] * m[7] - m[5] * m[3], s5 = m[2] * m[7] - m[6] * m[3];
			double c5 = m[10] * m[15] - m[14] * m[11], c4 = m[9] * m[15] - m[13] * m[11], c3 = m[9] * m[14] - m[13] * m[10];
			double c2 = m[8] * m[15] - m[12] * m[11], c1 = m[8] * m[14] - m[12] * m[10], c0 = m[8] * m[13] - m[12] * m[9];
			return s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
		}

		public static Matrix4x4 Inverse(Matrix4x4 m) => m.inverse;

		public Matrix4x4 inverse
		{
			get
			{
				// Row-major array a[r*4+c]; inverse via 2x2 sub-determinants.
				double[] a = ToArray();
				double s0 = a[0] * a[5] - a[4] * a[1], s1 = a[0] * a[6] - a[4] * a[2], s2 = a[0] * a[7] - a[4] * a[3];
				double s3 = a[1] * a[6] - a[5] * a[2], s4 = a[1] * a[7] - a[5] * a[3], s5 = a[2] * a[7] - a[6] * a[3];
				double c5 = a[10] * a[15] - a[14] * a[11], c4 = a[9] * a[15] - a[13] * a[11], c3 = a[9] * a[14] - a[13] * a[10];
				double c2 = a[8] * a[15] - a[12] * a[11], c1 = a[8] * a[14] - a[12] * a[10], c0 = a[8] * a[13] - a[12] * a[9];
				double det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
				if (Math.Abs(det) < 1e-30) return zero;
				double id = 1.0 / det;
				double[] b = new double[16];
				b[0] = (a[5] * c5 - a[6] * c4 + a[7] * c3) * id;
				b[1] = (-a[1] * c5 + a[2] * c4 - a[3] * c3) * id;
				b[2] = (a[13] * s5 - a[14] * s4 + a[15] * s3) * id;
				b[3] = (-a[9] * s5 + a[10] * s4 - a[11] * s3) * id;
				b[4] = (-a[4] * c5 + a[6] * c2 - a[7] * c1) * id;
				b[5] = (a[0] * c5 - a[2] * c2 + a[3] * c1) * id;
				b[6] = (-a[12] * s5 + a[14] * s2 - a[15] * s1) * id;
				b[7] = (a[8] * s5 - a[10] * s2 + a[11] * s1) * id;
				b[8] = (a[4] * c4 - a[5] * c2 + a[7] * c0) * id;
				b[9] = (-a[0] * c4 + a[1] * c2 - a[3] * c0) * id;
				b[10] = (a[12] * s4 - a[13] * s2 + a[15] * s0) * id;
				b[11] = (-a[8] * s4 + a[9] * s2 - a[11] * s0) * id;
				b[12] = (-a[4] * c3 + a[5] * c1 - a[6] * c0) * id;
				b[13] = (a[0] * c3 - a[1] * c1 + a[2] * c0) * id;
				b[14] = (-a[12] * s3 + a[13] * s1 - a[14] * s0) * id;
				b[15] = (a[8] * s3 - a[9] * s1 + a[10] * s0) * id;
				Matrix4x4 res = new Matrix4x4();
				for (int r = 0; r < 4; r++)
					for (int c = 0; c < 4; c++)
						res[r, c] = (float)b[r * 4 + c];
				return res;
			}
		}

		public Vector3 lossyScale => new Vector3(
			new Vector3(m00, m10, m20).magnitude * (determinant < 0f ? -1f : 1f),
			new Vector3(m01, m11, m21).magnitude,
			new Vector3(m02, m12, m22).magnitude);

		public Quaternion rotation
		{
			get
			{
				Vector3 c0 = new Vector3(m00, m10, m20).normalized, c1 = new Vector3(m01, m11, m21).normalized, c2 = new Vector3(m02, m12, m22).normalized;
				if (Vector3.Dot(Vector3.Cross(c0, c1), c2) < 0f) c0 = -c0;
				return Quaternion.FromRotationMatrix(c0.x, c1.x, c2.x, c0.y, c1.y, c2.y, c0.z, c1.z, c2.z);
			}
		}

		public override bool Equals(object other) => other is Matrix4x4 m && Equals(m);
		public bool Equals(Matrix4x4 other)
		{
			for (int i = 0; i < 16; i++) if (!this[i].Equals(other[i])) return false;
			return true;
		}

		public override int GetHashCode() => GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1);

		public override string ToString() => ToString(null, null);
		public string ToString(string format) => ToString(format, null);
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format)) format = "F5";
			if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
			var sb = new System.Text.StringBuilder();
			for (int r = 0; r < 4; r++)
			{
				for (int c = 0; c < 4; c++)
				{
					if (c > 0) sb.Append('\t');
					sb.Append(this[r, c].ToString(format, formatProvider));
				}
				sb.Append('\n');
			}
			return sb.ToString();
		}
	}
}
