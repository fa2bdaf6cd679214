// Stand-in for DOTween's chained settings, callbacks and Play/Pause on tweens.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		/// <summary>
		/// In this stub the setters write to killed tweens as well, while DOTween skips them on an
		/// inactive tween.
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			t.curve = null;
			return t;
		}

		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
		{
			t.curve = animCurve;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		// True: the tween runs on unscaled time, ignoring Time.timeScale.
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.unscaled = isIndependentUpdate;
			return t;
		}

		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
		{
			t.autoKill = autoKillOnCompletion;
			return t;
		}

		public static T SetId<T>(this T t, object objectId) where T : Tween
		{
			t.id = objectId;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			// This stub keeps loops as given, while DOTween turns 0 into 1 and anything below -1
			// into -1.
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onUpdate = action;
			return t;
		}

		public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onPlay = action;
			return t;
		}

		public static T Play<T>(this T t) where T : Tween
		{
			if (t.active)
				t.playing = true;
			return t;
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			if (t.active)
			{
				t.playing = false;
				t.playFired = false;
			}
			return t;
		}

		// Starts from fromValue instead of the current value (sent there at once when setImmediately).
		public static TweenerCore<T1, T2, TPlugOptions> From<T1, T2, TPlugOptions>(this TweenerCore<T1, T2, TPlugOptions> t, T2 fromValue, bool setImmediately = true)
			where TPlugOptions : struct
		{
			t.startValue = fromValue;
			t.fixedStart = true;
			if (setImmediately)
				t.setter(t.lerp(fromValue, fromValue, 0f));
			return t;
		}
	}
}
