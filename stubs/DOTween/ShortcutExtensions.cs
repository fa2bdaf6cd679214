// Stand-in for DOTween's shortcut tweens on Transform and RectTransform, and DOKill/DOGetTweens on components.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public enum RotateMode
	{
		Fast,
		LocalAxisAdd,
	}

	public enum AxisConstraint
	{
		None,
	}

	public static partial class ShortcutExtensions
	{
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		// Kills only the tweens on this target that carry the given id.
		public static int DOKill(this Component target, object id)
		{
			int n = 0;
			foreach (Tween t in TweenManager.OnTarget(target))
				if (Equals(t.id, id))
				{
					t.Kill();
					n++;
				}
			return n;
		}

		public static List<Tween> DOGetTweens(this Component target)
		{
			return TweenManager.OnTarget(target);
		}

		public static TweenerCore<Vector3, Vector3, NoOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.Make(() => target.position, x => target.position = snapping ? Round(x) : x, endValue, duration, Lerp.Vector3, target);
		}

		public static TweenerCore<float, float, NoOptions> DOMoveX(this Transform target, float endValue, float duration)
		{
			return Axis(target, () => target.position, v => target.position = v, 0, endValue, duration);
		}

		public static TweenerCore<float, float, NoOptions> DOMoveY(this Transform target, float endValue, float duration)
		{
			return Axis(target, () => target.position, v => target.position = v, 1, endValue, duration);
		}

		public static TweenerCore<Vector3, Vector3, NoOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Make(() => target.localPosition, x => target.localPosition = x, endValue, duration, Lerp.Vector3, target);
		}

		public static TweenerCore<float, float, NoOptions> DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return Axis(target, () => target.localPosition, v => target.localPosition = v, 0, endValue, duration);
		}

		public static TweenerCore<float, float, NoOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return Axis(target, () => target.localPosition, v => target.localPosition = v, 1, endValue, duration);
		}

		public static TweenerCore<float, float, NoOptions> DOLocalMoveZ(this Transform target, float endValue, float duration)
		{
			return Axis(target, () => target.localPosition, v => target.localPosition = v, 2, endValue, duration);
		}

		public static TweenerCore<Vector3, Vector3, NoOptions> DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Make(() => target.localScale, x => target.localScale = x, endValue, duration, Lerp.Vector3, target);
		}

		public static TweenerCore<Vector3, Vector3, NoOptions> DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static TweenerCore<float, float, NoOptions> DOScaleY(this Transform target, float endValue, float duration)
		{
			return Axis(target, () => target.localScale, v => target.localScale = v, 1, endValue, duration);
		}

		public static TweenerCore<Quaternion, Vector3, NoOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(target, () => target.rotation, x => target.rotation = x, endValue, duration, mode);
		}

		public static TweenerCore<Quaternion, Vector3, NoOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(target, () => target.localRotation, x => target.localRotation = x, endValue, duration, mode);
		}

		public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
		{
			return DOTween.Make(() => target.rotation, x => target.rotation = x, endValue, duration, Lerp.Quaternion, target);
		}

		// Turns the transform's forward towards a world point.
		public static TweenerCore<Quaternion, Vector3, NoOptions> DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
		{
			TweenerCore<Quaternion, Vector3, NoOptions> t = Rotate(target, () => target.rotation, x => target.rotation = x, Vector3.zero, duration, RotateMode.Fast);
			Action<TweenerCore<Quaternion, Vector3, NoOptions>> shortest = t.onStartup;
			t.onStartup = c =>
			{
				c.endValue = Quaternion.LookRotation(towards - target.position, up ?? Vector3.up).eulerAngles;
				shortest(c);
			};
			return t;
		}

		// Like DOLookAt, but aims from wherever the transform is on each update.
		public static TweenerCore<Quaternion, Quaternion, NoOptions> DODynamicLookAt(this Transform target, Vector3 towards, float duration)
		{
			TweenerCore<Quaternion, Quaternion, NoOptions> t = DOTween.Make(() => target.rotation, x => target.rotation = x, Quaternion.identity, duration, null, target);
			t.lerp = (a, b, f) => Lerp.Quaternion(a, Quaternion.LookRotation(towards - target.position, Vector3.up), f);
			return t;
		}

		public static TweenerCore<Vector3, Vector3, NoOptions> DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			return Punch(target, () => target.localScale, x => target.localScale = x, punch, duration, vibrato, elasticity);
		}

		public static TweenerCore<Vector3, Vector3, NoOptions> DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			return Punch(target, () => target.localEulerAngles, x => target.localRotation = Quaternion.Euler(x), punch, duration, vibrato, elasticity);
		}

		// Adds to the scale rather than setting it, so several of these can run on one transform.
		public static TweenerCore<Vector3, Vector3, NoOptions> DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration)
		{
			Vector3 done = Vector3.zero;
			return DOTween.Make(() => done, x =>
			{
				target.localScale += x - done;
				done = x;
			}, byValue, duration, Lerp.Vector3, target);
		}

		public static TweenerCore<float, float, NoOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration)
		{
			return DOTween.Make(() => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, Lerp.Float, target);
		}

		static Vector3 Round(Vector3 v)
		{
			return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
		}

		// Tweens one axis of a vector, leaving the others as they are at each step.
		static TweenerCore<float, float, NoOptions> Axis(Transform target, Func<Vector3> get, Action<Vector3> set, int axis, float endValue, float duration)
		{
			return DOTween.Make(() => get()[axis], x =>
			{
				Vector3 v = get();
				v[axis] = x;
				set(v);
			}, endValue, duration, Lerp.Float, target);
		}

		static TweenerCore<Quaternion, Vector3, NoOptions> Rotate(Transform target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
		{
			TweenerCore<Quaternion, Vector3, NoOptions> t = new TweenerCore<Quaternion, Vector3, NoOptions>
			{
				getter = getter,
				setter = setter,
				endValue = endValue,
				duration = duration,
				read = q => q.eulerAngles,
				target = target,
			};
			if (mode == RotateMode.LocalAxisAdd)
				t.lerp = (a, b, f) => Quaternion.Euler(a) * Quaternion.Euler(b * f);
			else
			{
				t.lerp = (a, b, f) => Quaternion.Euler(Lerp.Vector3(a, b, f));
				// The shortest way: each angle turns by at most 180 degrees.
				t.onStartup = c =>
				{
					Vector3 end = c.endValue;
					for (int i = 0; i < 3; i++)
						end[i] = c.startValue[i] + Mathf.DeltaAngle(c.startValue[i], end[i]);
					c.endValue = end;
				};
			}
			return t;
		}

		// Shakes away from the start by the punch vector, swinging back and forth vibrato times with a shrinking swing;
		// elasticity scales the swings past the start.
		static TweenerCore<Vector3, Vector3, NoOptions> Punch(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			// The swing count here follows vibrato alone, whatever the duration. DOTween's punch
			// makes about vibrato times duration iterations, so a longer punch vibrates more there
			// but not here.
			TweenerCore<Vector3, Vector3, NoOptions> t = DOTween.Make(getter, setter, punch, duration, (a, b, f) =>
			{
				if (f >= 1f)
					return a;
				float swing = Mathf.Sin(f * Mathf.PI * Math.Max(vibrato, 1));
				if (swing < 0f)
					swing *= elasticity;
				return a + b * (swing * (1f - f));
			}, target);
			t.ease = Ease.Linear;
			return t;
		}
	}
}
