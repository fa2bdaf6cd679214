// Stand-in for UnityEngine.Gradient, GradientColorKey, GradientAlphaKey and GradientMode: colour/alpha keys evaluated over 0..1.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum GradientMode
	{
		Blend = 0,
		Fixed = 1,
		PerceptualBlend = 2,
	}

	[Serializable]
	public partial struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public partial struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public partial class Gradient : IEquatable<Gradient>
	{
		GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public Gradient() { }

		public GradientMode mode { get; set; } = GradientMode.Blend;

		public GradientColorKey[] colorKeys
		{
			get => (GradientColorKey[])m_ColorKeys.Clone();
			set => m_ColorKeys = (value ?? new GradientColorKey[0]).OrderBy(k => k.time).ToArray();
		}

		public GradientAlphaKey[] alphaKeys
		{
			get => (GradientAlphaKey[])m_AlphaKeys.Clone();
			set => m_AlphaKeys = (value ?? new GradientAlphaKey[0]).OrderBy(k => k.time).ToArray();
		}

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		public Color Evaluate(float time)
		{
			Color c = EvaluateColor(time);
			c.a = EvaluateAlpha(time);
			return c;
		}

		Color EvaluateColor(float time)
		{
			GradientColorKey[] k = m_ColorKeys;
			if (k.Length == 0) return Color.white;
			int i = Locate(k.Length, j => k[j].time, time, out float t);
			return t <= 0f ? k[i].color : Color.LerpUnclamped(k[i].color, k[i + 1].color, t);
		}

		float EvaluateAlpha(float time)
		{
			GradientAlphaKey[] k = m_AlphaKeys;
			if (k.Length == 0) return 1f;
			int i = Locate(k.Length, j => k[j].time, time, out float t);
			return t <= 0f ? k[i].alpha : k[i].alpha + (k[i + 1].alpha - k[i].alpha) * t;
		}

		// Returns key index i and blend factor t toward key i + 1 (t = 0 means key i alone).
		// Fixed mode uses the first key at or after the time (step), like Unity.
		int Locate(int n, Func<int, float> timeOf, float time, out float t)
		{
			t = 0f;
			if (mode == GradientMode.Fixed)
			{
				for (int j = 0; j < n; j++)
					if (time <= timeOf(j)) return j;
				return n - 1;
			}
			// PerceptualBlend takes this same plain linear blend as Blend in this stub, unlike
			// Unity, which blends colour keys in a perceptual colour space for that mode.
			if (time <= timeOf(0)) return 0;
			if (time >= timeOf(n - 1)) return n - 1;
			int i = 0;
			while (i < n - 2 && time >= timeOf(i + 1)) i++;
			float span = timeOf(i + 1) - timeOf(i);
			t = span > 0f ? (time - timeOf(i)) / span : 1f;
			if (t >= 1f) { t = 0f; return i + 1; }
			return i;
		}

		public override bool Equals(object o) => o is Gradient g && Equals(g);

		public bool Equals(Gradient other)
		{
			if (ReferenceEquals(other, null)) return false;
			if (ReferenceEquals(this, other)) return true;
			return mode == other.mode && m_ColorKeys.SequenceEqual(other.m_ColorKeys) && m_AlphaKeys.SequenceEqual(other.m_AlphaKeys);
		}

		public override int GetHashCode() => m_ColorKeys.Length ^ (m_AlphaKeys.Length << 4) ^ ((int)mode << 8);
	}
}
