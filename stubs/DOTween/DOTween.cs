// Stand-in for DOTween's static API (DOTween, DOVirtual) and the manager that advances tweens each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public enum LogBehaviour
	{
		Verbose,
	}

	public interface IDOTweenInit
	{
		IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
	}

	public static class DOTween
	{
		sealed class Settings : IDOTweenInit
		{
			/// <summary>
			/// The requested capacities are ignored, since this stub keeps no tween pools to size.
			/// DOTween uses them to preallocate its tweener and sequence pools.
			/// </summary>
			public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity) => this;
		}

		/// <summary>
		/// All three arguments are ignored, and the same settings object is returned whatever is
		/// passed. DOTween applies them as its global recycling, safe-mode and logging settings.
		/// </summary>
		public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			return new Settings();
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		public static TweenerCore<float, float, NoOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Make(getter, setter, endValue, duration, Lerp.Float, null);
		}

		public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return Make(getter, setter, endValue, duration, Lerp.Int, null);
		}

		public static TweenerCore<Vector2, Vector2, NoOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return Make(getter, setter, endValue, duration, Lerp.Vector2, null);
		}

		// A virtual tween: runs a value from startValue to endValue through the setter.
		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return Make(() => startValue, setter, endValue, duration, Lerp.Float, null);
		}

		public static int Kill(object targetOrId, bool complete = false)
		{
			int n = 0;
			foreach (Tween t in TweenManager.Live(targetOrId))
			{
				t.Kill(complete);
				n++;
			}
			return n;
		}

		public static int Complete(object targetOrId)
		{
			int n = 0;
			foreach (Tween t in TweenManager.Live(targetOrId))
			{
				t.Complete();
				n++;
			}
			return n;
		}

		public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
		{
			return TweenManager.Live(targetOrId).Any(t => !t.complete && (!alsoCheckIfIsPlaying || t.playing));
		}

		internal static TweenerCore<T, T, NoOptions> Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, object target)
		{
			return new TweenerCore<T, T, NoOptions>
			{
				getter = getter,
				setter = setter,
				endValue = endValue,
				duration = duration,
				read = v => v,
				lerp = lerp,
				target = target,
			};
		}
	}

	public static class DOVirtual
	{
		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
		{
			return DOTween.Make(() => from, x => onVirtualUpdate(x), to, duration, Lerp.Float, null);
		}

		public static Tweener Color(UnityEngine.Color from, UnityEngine.Color to, float duration, TweenCallback<UnityEngine.Color> onVirtualUpdate)
		{
			return DOTween.Make(() => from, x => onVirtualUpdate(x), to, duration, Lerp.Color, null);
		}

		// Runs the callback after the delay, in unscaled time unless told otherwise.
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			return DOTween.Sequence().AppendInterval(delay).AppendCallback(callback).SetUpdate(ignoreTimeScale);
		}
	}

	// Interpolations that land exactly on the end value.
	static class Lerp
	{
		internal static readonly Func<float, float, float, float> Float = (a, b, t) => t == 1f ? b : a + (b - a) * t;
		internal static readonly Func<int, int, float, int> Int = (a, b, t) => t == 1f ? b : (int)Math.Round(a + (b - a) * t);
		internal static readonly Func<Vector2, Vector2, float, Vector2> Vector2 = (a, b, t) => t == 1f ? b : UnityEngine.Vector2.LerpUnclamped(a, b, t);
		internal static readonly Func<Vector3, Vector3, float, Vector3> Vector3 = (a, b, t) => t == 1f ? b : UnityEngine.Vector3.LerpUnclamped(a, b, t);
		internal static readonly Func<Color, Color, float, Color> Color = (a, b, t) => t == 1f ? b : UnityEngine.Color.LerpUnclamped(a, b, t);
		internal static readonly Func<Quaternion, Quaternion, float, Quaternion> Quaternion = (a, b, t) => t == 1f ? b : UnityEngine.Quaternion.SlerpUnclamped(a, b, t);
	}

	// Keeps the running tweens and advances them after Update (PlayerLoop.BeforeLateUpdate).
	static class TweenManager
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static bool hooked;

		internal static void Add(Tween t)
		{
			if (!hooked)
			{
				hooked = true;
				PlayerLoop.BeforeLateUpdate += Update;
				PlayerLoop.Resetting += () => { foreach (Tween x in tweens) x.active = false; tweens.Clear(); };
			}
			tweens.Add(t);
		}

		internal static List<Tween> Live(object targetOrId)
		{
			return tweens.Where(t => t.active && t.parent == null && t.Matches(targetOrId)).ToList();
		}

		internal static List<Tween> OnTarget(object target)
		{
			return tweens.Where(t => t.active && t.parent == null && Equals(t.target, target)).ToList();
		}

		internal static bool IsDead(object target)
		{
			return target is UnityEngine.Object o && !o;
		}

		internal static void Fire(TweenCallback callback)
		{
			if (callback == null)
				return;
			try
			{
				callback();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		static void Update()
		{
			tweens.RemoveAll(t => !t.active || t.parent != null);
			foreach (Tween t in tweens.ToArray())
			{
				if (!t.active || !t.playing)
					continue;
				if (IsDead(t.target))
				{
					t.Kill();
					continue;
				}
				try
				{
					t.Update(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
				}
				catch (Exception e)
				{
					Debug.LogWarning("DOTween: tween killed after an error: " + e);
					t.Kill();
				}
			}
		}
	}
}
