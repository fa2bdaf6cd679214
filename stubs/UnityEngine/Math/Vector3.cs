// Stand-in for UnityEngine.Vector3: 3D float vector with Unity's operators, constants and helpers.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public partial struct Vector3 : IEquatable<Vector3>, IFormattable
	{
		public const float kEpsilon = 0.00001f;
		public const float kEpsilonNormalSqrt = 1e-15f;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		public void Set(float newX, float newY, float newZ) { x = newX; y = newY; z = newZ; }

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 down => new Vector3(0f, -1f, 0f);
		public static Vector3 left => new Vector3(-1f, 0f, 0f);
		public static Vector3 right => new Vector3(1f, 0f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);
		public static Vector3 back => new Vector3(0f, 0f, -1f);
		public static Vector3 positiveInfinity => new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
		public static Vector3 negativeInfinity => new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);

		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public float sqrMagnitude => x * x + y * y + z * z;
		public Vector3 normalized => Normalize(this);
		public void Normalize() { this = Normalize(this); }

		public static float Magnitude(Vector3 v) => v.magnitude;
		public static float SqrMagnitude(Vector3 v) => v.sqrMagnitude;

		public static Vector3 Normalize(Vector3 value)
		{
			float mag = value.magnitude;
			return mag > kEpsilon ? value / mag : zero;
		}

		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) =>
			new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public void Scale(Vector3 scale) { x *= scale.x; y *= scale.y; z *= scale.z; }
		public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
		public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) =>
			new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float sqdist = d.sqrMagnitude;
			if (sqdist == 0f || (maxDistanceDelta >= 0f && sqdist <= maxDistanceDelta * maxDistanceDelta))
				return target;
			float dist = (float)Math.Sqrt(sqdist);
			return current + d / dist * maxDistanceDelta;
		}

		public static float Angle(Vector3 from, Vector3 to)
		{
			float denominator = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (denominator < kEpsilonNormalSqrt) return 0f;
			float dot = Mathf.Clamp(Dot(from, to) / denominator, -1f, 1f);
			return (float)Math.Acos(dot) * Mathf.Rad2Deg;
		}

		public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
		{
			float unsigned = Angle(from, to);
			return unsigned * Mathf.Sign(Dot(axis, Cross(from, to)));
		}

		public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
		{
			float sqrmag = vector.sqrMagnitude;
			if (sqrmag > maxLength * maxLength)
			{
				float mag = (float)Math.Sqrt(sqrmag);
				return vector / mag * maxLength;
			}
			return vector;
		}

		public static Vector3 Project(Vector3 vector, Vector3 onNormal)
		{
			float sqrMag = Dot(onNormal, onNormal);
			if (sqrMag < Mathf.Epsilon) return zero;
			return onNormal * (Dot(vector, onNormal) / sqrMag);
		}

		public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal) => vector - Project(vector, planeNormal);

		public static Vector3 Reflect(Vector3 inDirection, Vector3 inNormal) =>
			-2f * Dot(inNormal, inDirection) * inNormal + inDirection;

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) =>
			SmoothDamp(current, target, ref currentVelocity, smoothTime, Mathf.Infinity, Time.deltaTime);
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed) =>
			SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Math.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float k = omega * deltaTime;
			float exp = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
			Vector3 change = current - target;
			Vector3 originalTo = target;
			float maxChange = maxSpeed * smoothTime;
			float sqrmag = change.sqrMagnitude;
			if (sqrmag > maxChange * maxChange)
				change = change / (float)Math.Sqrt(sqrmag) * maxChange;
			target = current - change;
			Vector3 temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			Vector3 output = target + (change + temp) * exp;
			if (Dot(originalTo - current, output - originalTo) > 0f)
			{
				output = originalTo;
				currentVelocity = zero;
			}
			return output;
		}

		static Vector3 OrthoNormalVectorFast(Vector3 n)
		{
			if (Math.Abs(n.z) > 0.70710678f)
			{
				float k = 1f / (float)Math.Sqrt(n.y * n.y + n.z * n.z);
				return new Vector3(0f, -n.z * k, n.y * k);
			}
			else
			{
				float k = 1f / (float)Math.Sqrt(n.x * n.x + n.y * n.y);
				return new Vector3(-n.y * k, n.x * k, 0f);
			}
		}

		static float ClampedMove(float lhs, float rhs, float clampedDelta)
		{
			float delta = rhs - lhs;
			return delta > 0f ? lhs + Math.Min(delta, clampedDelta) : lhs - Math.Min(-delta, clampedDelta);
		}

		static Vector3 RotateAround(Vector3 v, Vector3 axis, float radians) =>
			Quaternion.AngleAxis(radians * Mathf.Rad2Deg, axis) * v;

		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
		{
			float lhsMag = current.magnitude, rhsMag = target.magnitude;
			if (lhsMag > kEpsilon && rhsMag > kEpsilon)
			{
				Vector3 lhsNorm = current / lhsMag, rhsNorm = target / rhsMag;
				float dot = Dot(lhsNorm, rhsNorm);
				if (dot > 1f - kEpsilon)
					return MoveTowards(current, target, maxMagnitudeDelta);
				Vector3 axis;
				float angle;
				if (dot < -1f + kEpsilon)
				{
					axis = OrthoNormalVectorFast(lhsNorm);
					angle = maxRadiansDelta;
				}
				else
				{
					axis = Cross(lhsNorm, rhsNorm).normalized;
					angle = Math.Min(maxRadiansDelta, (float)Math.Acos(dot));
				}
				return RotateAround(lhsNorm, axis, angle) * ClampedMove(lhsMag, rhsMag, maxMagnitudeDelta);
			}
			return MoveTowards(current, target, maxMagnitudeDelta);
		}

		public static Vector3 Slerp(Vector3 a, Vector3 b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));

		public static Vector3 SlerpUnclamped(Vector3 a, Vector3 b, float t)
		{
			float lhsMag = a.magnitude, rhsMag = b.magnitude;
			if (lhsMag < kEpsilon || rhsMag < kEpsilon) return LerpUnclamped(a, b, t);
			float lerpedMagnitude = lhsMag + (rhsMag - lhsMag) * t;
			float dot = Dot(a, b) / (lhsMag * rhsMag);
			if (dot > 1f - kEpsilon) return LerpUnclamped(a, b, t);
			Vector3 lhsNorm = a / lhsMag;
			if (dot < -1f + kEpsilon)
				return RotateAround(lhsNorm, OrthoNormalVectorFast(lhsNorm), (float)Math.PI * t) * lerpedMagnitude;
			return RotateAround(lhsNorm, Cross(a, b).normalized, (float)Math.Acos(dot) * t) * lerpedMagnitude;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

		public static bool operator ==(Vector3 lhs, Vector3 rhs)
		{
			float dx = lhs.x - rhs.x, dy = lhs.y - rhs.y, dz = lhs.z - rhs.z;
			return dx * dx + dy * dy + dz * dz < kEpsilon * kEpsilon;
		}
		public static bool operator !=(Vector3 lhs, Vector3 rhs) => !(lhs == rhs);

		public override bool Equals(object other) => other is Vector3 v && Equals(v);
		public bool Equals(Vector3 other) => x == other.x && y == other.y && z == other.z;
		public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);

		public override string ToString() => ToString(null, null);
		public string ToString(string format) => ToString(format, null);
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format)) format = "F2";
			if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
			return "(" + x.ToString(format, formatProvider) + ", " + y.ToString(format, formatProvider) + ", " + z.ToString(format, formatProvider) + ")";
		}
	}
}
