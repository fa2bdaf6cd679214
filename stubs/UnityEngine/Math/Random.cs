// Stand-in for UnityEngine.Random: static random source (repeatable via InitState) with Unity's Range semantics and helpers.
using System;

namespace UnityEngine
{
	public static partial class Random
	{
		static System.Random rng = new System.Random(Environment.TickCount);

		/// <summary>
		/// A given seed repeats the same sequence in this stub, but it is System.Random's sequence,
		/// so the numbers differ from those Unity's own generator produces for that seed.
		/// </summary>
		public static void InitState(int seed) { rng = new System.Random(seed); }

		// Uniform float in [0, 1], both ends inclusive as in Unity.
		public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

		public static float Range(float minInclusive, float maxInclusive)
		{
			float t = value;
			if (t >= 1f) return maxInclusive;
			return minInclusive + (maxInclusive - minInclusive) * t;
		}

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive >= maxExclusive) return minInclusive;
			return rng.Next(minInclusive, maxExclusive);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float r = (float)Math.Sqrt(value);
				float angle = value * 2f * Mathf.PI;
				return new Vector2(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle));
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = value * 2f - 1f;
				float angle = value * 2f * Mathf.PI;
				float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
				return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
			}
		}

		public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);

		public static Quaternion rotation
		{
			get
			{
				// Shoemake's uniform random rotation.
				double u1 = value, u2 = value * 2 * Math.PI, u3 = value * 2 * Math.PI;
				double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}

		public static Quaternion rotationUniform => rotation;

		public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
		public static Color ColorHSV(float hueMin, float hueMax) => ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f);
		public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax) =>
			ColorHSV(hueMin, hueMax, saturationMin, saturationMax, 0f, 1f, 1f, 1f);
		public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax) =>
			ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);

		public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
		{
			float h = Mathf.Lerp(hueMin, hueMax, value);
			float s = Mathf.Lerp(saturationMin, saturationMax, value);
			float v = Mathf.Lerp(valueMin, valueMax, value);
			Color result = Color.HSVToRGB(h, s, v, true);
			result.a = Mathf.Lerp(alphaMin, alphaMax, value);
			return result;
		}
	}
}
