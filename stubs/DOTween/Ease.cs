// Stand-in for DOTween's Ease: the easing functions (Penner's equations) and AnimationCurve eases.
using System;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Linear is 0 here, while DOTween's Ease begins with Unset, so an int cast to Ease gives a
	/// different ease than in DOTween. The elastic, bounce and flash eases are absent.
	/// </summary>
	public enum Ease
	{
		Linear,
		InSine,
		OutSine,
		InOutSine,
		InQuad,
		OutQuad,
		InOutQuad,
		InCubic,
		OutCubic,
		InOutCubic,
		InExpo,
		OutExpo,
		InOutExpo,
		InCirc,
		OutCirc,
		InOutCirc,
		InBack,
		OutBack,
		InOutBack,
	}

	static class Easing
	{
		const float Overshoot = 1.70158f;

		internal static float Evaluate(AnimationCurve curve, float t)
		{
			float length = curve.length > 0 ? curve[curve.length - 1].time : 1f;
			return curve.Evaluate(t * length);
		}

		// Maps 0..1 to eased 0..1; the ends are exact.
		internal static float Evaluate(Ease ease, float t)
		{
			if (t <= 0f)
				return 0f;
			if (t >= 1f)
				return 1f;
			double x = t;
			double s = Overshoot;
			double r;
			switch (ease)
			{
				case Ease.InSine: r = 1 - Math.Cos(x * Math.PI / 2); break;
				case Ease.OutSine: r = Math.Sin(x * Math.PI / 2); break;
				case Ease.InOutSine: r = -(Math.Cos(Math.PI * x) - 1) / 2; break;
				case Ease.InQuad: r = x * x; break;
				case Ease.OutQuad: r = 1 - (1 - x) * (1 - x); break;
				case Ease.InOutQuad: r = x < 0.5 ? 2 * x * x : 1 - Math.Pow(-2 * x + 2, 2) / 2; break;
				case Ease.InCubic: r = x * x * x; break;
				case Ease.OutCubic: r = 1 - Math.Pow(1 - x, 3); break;
				case Ease.InOutCubic: r = x < 0.5 ? 4 * x * x * x : 1 - Math.Pow(-2 * x + 2, 3) / 2; break;
				case Ease.InExpo: r = Math.Pow(2, 10 * x - 10); break;
				case Ease.OutExpo: r = 1 - Math.Pow(2, -10 * x); break;
				case Ease.InOutExpo: r = x < 0.5 ? Math.Pow(2, 20 * x - 10) / 2 : (2 - Math.Pow(2, -20 * x + 10)) / 2; break;
				case Ease.InCirc: r = 1 - Math.Sqrt(1 - x * x); break;
				case Ease.OutCirc: r = Math.Sqrt(1 - (x - 1) * (x - 1)); break;
				case Ease.InOutCirc: r = x < 0.5 ? (1 - Math.Sqrt(1 - 4 * x * x)) / 2 : (Math.Sqrt(1 - Math.Pow(-2 * x + 2, 2)) + 1) / 2; break;
				case Ease.InBack: r = (s + 1) * x * x * x - s * x * x; break;
				case Ease.OutBack: r = 1 + (s + 1) * Math.Pow(x - 1, 3) + s * Math.Pow(x - 1, 2); break;
				case Ease.InOutBack:
					s *= 1.525;
					r = x < 0.5
						? Math.Pow(2 * x, 2) * ((s + 1) * 2 * x - s) / 2
						: (Math.Pow(2 * x - 2, 2) * ((s + 1) * (x * 2 - 2) + s) + 2) / 2;
					break;
				default: r = x; break;
			}
			return (float)r;
		}
	}
}
