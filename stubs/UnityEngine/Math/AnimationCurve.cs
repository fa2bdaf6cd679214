// Stand-in for UnityEngine.AnimationCurve, Keyframe, WrapMode and WeightedMode: keyed curve evaluated by cubic Hermite interpolation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1,
	}

	public enum WeightedMode
	{
		None = 0,
		In = 1,
		Out = 2,
		Both = 3,
	}

	// Weights are stored but ignored by Evaluate (plain Hermite interpolation).
	[Serializable]
	public partial struct Keyframe
	{
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
		public float inWeight { get; set; }
		public float outWeight { get; set; }
		public WeightedMode weightedMode { get; set; }

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
			inWeight = 1f / 3f;
			outWeight = 1f / 3f;
			weightedMode = WeightedMode.None;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight)
			: this(time, value, inTangent, outTangent)
		{
			this.inWeight = inWeight;
			this.outWeight = outWeight;
			weightedMode = WeightedMode.Both;
		}
	}

	[Serializable]
	public partial class AnimationCurve : IEquatable<AnimationCurve>
	{
		List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve() { }

		public AnimationCurve(params Keyframe[] keys)
		{
			if (keys != null) SetKeys(keys);
		}

		void SetKeys(IEnumerable<Keyframe> keys) { m_Keys = keys.OrderBy(k => k.time).ToList(); }

		public Keyframe[] keys
		{
			get => m_Keys.ToArray();
			set => SetKeys(value ?? new Keyframe[0]);
		}

		public int length => m_Keys.Count;
		public Keyframe this[int index] => m_Keys[index];

		public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
		public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

		public void ClearKeys() { m_Keys.Clear(); }

		// Inserts the key in time order; returns its index, or -1 when a key already exists at that time.
		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
			if (i < m_Keys.Count && m_Keys[i].time == key.time) return -1;
			m_Keys.Insert(i, key);
			return i;
		}

		// Adds a key with smooth tangents computed from its neighbours, as Unity does.
		public int AddKey(float time, float value)
		{
			int index = AddKey(new Keyframe(time, value));
			if (index != -1) RecalculateSplineSlope(index);
			return index;
		}

		void RecalculateSplineSlope(int index)
		{
			if (m_Keys.Count < 2) return;
			Keyframe key = m_Keys[index];
			float m;
			if (index == 0)
				m = SafeDiv(m_Keys[1].value - key.value, m_Keys[1].time - key.time);
			else if (index == m_Keys.Count - 1)
				m = SafeDiv(key.value - m_Keys[index - 1].value, key.time - m_Keys[index - 1].time);
			else
			{
				float m1 = SafeDiv(key.value - m_Keys[index - 1].value, key.time - m_Keys[index - 1].time);
				float m2 = SafeDiv(m_Keys[index + 1].value - key.value, m_Keys[index + 1].time - key.time);
				m = 0.5f * m1 + 0.5f * m2;
			}
			key.inTangent = m;
			key.outTangent = m;
			m_Keys[index] = key;
		}

		static float SafeDiv(float y, float x) => Math.Abs(x) > 1e-6f ? y / x : 0f;

		// Replaces the key at index; if another key already sits at key.time the old key's time is kept.
		public int MoveKey(int index, Keyframe key)
		{
			Keyframe old = m_Keys[index];
			m_Keys.RemoveAt(index);
			if (m_Keys.Any(k => k.time == key.time)) key.time = old.time;
			int result = AddKey(key);
			return result;
		}

		public void RemoveKey(int index) { m_Keys.RemoveAt(index); }

		public void SmoothTangents(int index, float weight)
		{
			if (m_Keys.Count < 2 || index <= 0 || index >= m_Keys.Count - 1) return;
			// The weight argument is never used in this stub, so each call sets both tangents to
			// the plain average of the two neighbour slopes, unlike Unity, where weight sets how
			// strongly the tangents are smoothed.
			RecalculateSplineSlope(index);
		}

		public float Evaluate(float time)
		{
			int n = m_Keys.Count;
			if (n == 0) return 0f;
			if (n == 1) return m_Keys[0].value;
			Keyframe first = m_Keys[0], last = m_Keys[n - 1];
			float span = last.time - first.time;
			if (time < first.time) time = Wrap(time, first.time, span, preWrapMode);
			else if (time > last.time) time = Wrap(time, first.time, span, postWrapMode);
			if (time <= first.time) return first.value;
			if (time >= last.time) return last.value;

			int i = 0;
			while (i < n - 2 && time >= m_Keys[i + 1].time) i++;
			return HermiteInterpolate(m_Keys[i], m_Keys[i + 1], time);
		}

		static float Wrap(float time, float start, float span, WrapMode mode)
		{
			if (span <= 0f) return start;
			switch (mode)
			{
				case WrapMode.Loop: return start + Mathf.Repeat(time - start, span);
				case WrapMode.PingPong: return start + Mathf.PingPong(time - start, span);
				default: return time;
			}
		}

		static float HermiteInterpolate(Keyframe k0, Keyframe k1, float time)
		{
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k0.value;
			float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
			if (float.IsInfinity(m0) || float.IsInfinity(m1)) return k0.value;
			float t = (time - k0.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			float a = 2f * t3 - 3f * t2 + 1f;
			float b = t3 - 2f * t2 + t;
			float c = t3 - t2;
			float d = -2f * t3 + 3f * t2;
			return a * k0.value + b * m0 + c * m1 + d * k1.value;
		}

		public static AnimationCurve Constant(float timeStart, float timeEnd, float value) =>
			Linear(timeStart, value, timeEnd, value);

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		public override bool Equals(object o) => o is AnimationCurve c && Equals(c);

		public bool Equals(AnimationCurve other)
		{
			if (ReferenceEquals(other, null)) return false;
			if (ReferenceEquals(this, other)) return true;
			return preWrapMode == other.preWrapMode && postWrapMode == other.postWrapMode && m_Keys.SequenceEqual(other.m_Keys);
		}

		public override int GetHashCode()
		{
			int h = 17;
			foreach (Keyframe k in m_Keys) h = h * 31 + k.GetHashCode();
			return h;
		}
	}
}
