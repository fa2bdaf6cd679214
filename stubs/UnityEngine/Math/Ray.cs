// Stand-in for UnityEngine.Ray and UnityEngine.Ray2D: origin plus normalized direction, with GetPoint.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public partial struct Ray : IFormattable
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get => m_Origin; set => m_Origin = value; }
		public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }

		public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;

		public override string ToString() => ToString(null, null);
		public string ToString(string format) => ToString(format, null);
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format)) format = "F2";
			if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
			return "Origin: " + m_Origin.ToString(format, formatProvider) + ", Dir: " + m_Direction.ToString(format, formatProvider);
		}
	}

	[Serializable]
	public partial struct Ray2D : IFormattable
	{
		Vector2 m_Origin;
		Vector2 m_Direction;

		public Ray2D(Vector2 origin, Vector2 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector2 origin { get => m_Origin; set => m_Origin = value; }
		public Vector2 direction { get => m_Direction; set => m_Direction = value.normalized; }

		public Vector2 GetPoint(float distance) => m_Origin + m_Direction * distance;

		public override string ToString() => ToString(null, null);
		public string ToString(string format) => ToString(format, null);
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format)) format = "F2";
			if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
			return "Origin: " + m_Origin.ToString(format, formatProvider) + ", Dir: " + m_Direction.ToString(format, formatProvider);
		}
	}
}
