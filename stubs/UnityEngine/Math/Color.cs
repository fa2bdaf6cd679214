// Stand-in for UnityEngine.Color: RGBA float colour with Unity's constants, operators, HSV conversion and formatting.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public partial struct Color : IEquatable<Color>, IFormattable
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }

		public static Color red => new Color(1f, 0f, 0f, 1f);
		public static Color green => new Color(0f, 1f, 0f, 1f);
		public static Color blue => new Color(0f, 0f, 1f, 1f);
		public static Color white => new Color(1f, 1f, 1f, 1f);
		public static Color black => new Color(0f, 0f, 0f, 1f);
		public static Color yellow => new Color(1f, 0.921568632f, 0.0156862754f, 1f);
		public static Color cyan => new Color(0f, 1f, 1f, 1f);
		public static Color magenta => new Color(1f, 0f, 1f, 1f);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
		public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1f);
		public static Color clear => new Color(0f, 0f, 0f, 0f);

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return r;
					case 1: return g;
					case 2: return b;
					case 3: return a;
					default: throw new IndexOutOfRangeException("Invalid Color index(" + index + ")!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: r = value; break;
					case 1: g = value; break;
					case 2: b = value; break;
					case 3: a = value; break;
					default: throw new IndexOutOfRangeException("Invalid Color index(" + index + ")!");
				}
			}
		}

		public float grayscale => 0.299f * r + 0.587f * g + 0.114f * b;
		public float maxColorComponent => Math.Max(Math.Max(r, g), b);
		public Color linear => new Color(Mathf.GammaToLinearSpace(r), Mathf.GammaToLinearSpace(g), Mathf.GammaToLinearSpace(b), a);
		public Color gamma => new Color(Mathf.LinearToGammaSpace(r), Mathf.LinearToGammaSpace(g), Mathf.LinearToGammaSpace(b), a);

		public static Color Lerp(Color a, Color b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
		public static Color LerpUnclamped(Color a, Color b, float t) =>
			new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

		public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
		public static Color operator -(Color a, Color b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
		public static Color operator *(Color a, Color b) => new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
		public static Color operator *(Color a, float b) => new Color(a.r * b, a.g * b, a.b * b, a.a * b);
		public static Color operator *(float b, Color a) => new Color(a.r * b, a.g * b, a.b * b, a.a * b);
		public static Color operator /(Color a, float b) => new Color(a.r / b, a.g / b, a.b / b, a.a / b);
		public static bool operator ==(Color lhs, Color rhs) => (Vector4)lhs == (Vector4)rhs;
		public static bool operator !=(Color lhs, Color rhs) => !(lhs == rhs);

		public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
		public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);

		public static Color HSVToRGB(float H, float S, float V) => HSVToRGB(H, S, V, true);

		public static Color HSVToRGB(float H, float S, float V, bool hdr)
		{
			Color c = white;
			if (S == 0f) { c.r = V; c.g = V; c.b = V; return c; }
			if (V == 0f) { c.r = 0f; c.g = 0f; c.b = 0f; return c; }
			float h = H * 6f;
			int sector = (int)Math.Floor(h);
			float t = h - sector;
			float v1 = V * (1f - S), v2 = V * (1f - S * t), v3 = V * (1f - S * (1f - t));
			switch (sector)
			{
				case 0: c.r = V; c.g = v3; c.b = v1; break;
				case 1: c.r = v2; c.g = V; c.b = v1; break;
				case 2: c.r = v1; c.g = V; c.b = v3; break;
				case 3: c.r = v1; c.g = v2; c.b = V; break;
				case 4: c.r = v3; c.g = v1; c.b = V; break;
				case 5: c.r = V; c.g = v1; c.b = v2; break;
				case 6: c.r = V; c.g = v3; c.b = v1; break;
				case -1: c.r = V; c.g = v1; c.b = v2; break;
				default: c.r = 0f; c.g = 0f; c.b = 0f; break;
			}
			if (!hdr)
			{
				c.r = Mathf.Clamp01(c.r);
				c.g = Mathf.Clamp01(c.g);
				c.b = Mathf.Clamp01(c.b);
			}
			return c;
		}

		public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
		{
			if (rgbColor.b > rgbColor.g && rgbColor.b > rgbColor.r)
				RGBToHSVHelper(4f, rgbColor.b, rgbColor.r, rgbColor.g, out H, out S, out V);
			else if (rgbColor.g > rgbColor.r)
				RGBToHSVHelper(2f, rgbColor.g, rgbColor.b, rgbColor.r, out H, out S, out V);
			else
				RGBToHSVHelper(0f, rgbColor.r, rgbColor.g, rgbColor.b, out H, out S, out V);
		}

		static void RGBToHSVHelper(float offset, float dominant, float colorOne, float colorTwo, out float H, out float S, out float V)
		{
			V = dominant;
			if (V != 0f)
			{
				float small = colorOne > colorTwo ? colorTwo : colorOne;
				float diff = V - small;
				if (diff != 0f)
				{
					S = diff / V;
					H = offset + (colorOne - colorTwo) / diff;
				}
				else
				{
					S = 0f;
					H = offset + (colorOne - colorTwo);
				}
				H /= 6f;
				if (H < 0f) H += 1f;
			}
			else
			{
				S = 0f;
				H = 0f;
			}
		}

		public override bool Equals(object other) => other is Color c && Equals(c);
		/// <summary>
		/// Components are compared with ==, so a colour holding NaN is never equal to itself in
		/// this stub, while Unity's Color compares with float.Equals, which treats two NaN
		/// components as equal.
		/// </summary>
		public bool Equals(Color other) => r == other.r && g == other.g && b == other.b && a == other.a;
		public override int GetHashCode() => ((Vector4)this).GetHashCode();

		public override string ToString() => ToString(null, null);
		public string ToString(string format) => ToString(format, null);
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format)) format = "F3";
			if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
			return "RGBA(" + r.ToString(format, formatProvider) + ", " + g.ToString(format, formatProvider) + ", "
				+ b.ToString(format, formatProvider) + ", " + a.ToString(format, formatProvider) + ")";
		}
	}
}
