// Stand-in for DOTween's Tween and Tweener: delay, ease, loops, callbacks and controls, advanced by TweenManager.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);

	/// <summary>
	/// Only Restart and Yoyo exist in this stub; DOTween's LoopType also has Incremental.
	/// </summary>
	public enum LoopType
	{
		Restart,
		Yoyo,
	}

	public abstract class Tween
	{
		public float timeScale = 1f;
		public TweenCallback onComplete;
		internal TweenCallback onUpdate, onPlay;
		internal object id, target;
		internal float delay, duration;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal AnimationCurve curve;
		internal bool autoKill = true, unscaled;
		internal bool active = true, playing = true, started, complete, playFired;
		internal float position, delayElapsed;
		internal Sequence parent;

		protected Tween()
		{
			TweenManager.Add(this);
		}

		internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

		// Captures start values the first time the tween renders.
		internal virtual void Startup()
		{
		}

		// Renders a time inside one loop (0..duration).
		internal abstract void Apply(float loopTime, int loop, bool callbacks);

		// Sends the tween back to its start without callbacks.
		internal virtual void Reset()
		{
			if (started)
				Apply(0f, 0, false);
			position = 0f;
			complete = false;
			playFired = false;
		}

		internal float EasedTime(float loopTime, int loop)
		{
			float t = duration > 0f ? loopTime / duration : 1f;
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
				t = 1f - t;
			return curve != null ? Easing.Evaluate(curve, t) : Easing.Evaluate(ease, t);
		}

		internal bool Matches(object targetOrId)
		{
			return targetOrId != null && (Equals(target, targetOrId) || Equals(id, targetOrId) || ReferenceEquals(this, targetOrId));
		}

		internal void Update(float dt)
		{
			dt *= timeScale;
			if (delayElapsed < delay)
			{
				delayElapsed += dt;
				if (delayElapsed < delay)
					return;
				dt = delayElapsed - delay;
				delayElapsed = delay;
			}
			Render(position + dt, true);
		}

		// Moves the tween to a position on its timeline (delay excluded).
		internal void Render(float to, bool callbacks)
		{
			if (!started)
			{
				started = true;
				Startup();
			}
			if (callbacks && playing && !playFired)
			{
				playFired = true;
				TweenManager.Fire(onPlay);
			}
			float full = FullDuration;
			position = Math.Clamp(to, 0f, full);
			bool end = position >= full;
			int loop;
			float loopTime;
			if (duration <= 0f || end)
			{
				loop = Math.Max(loops, 1) - 1;
				loopTime = duration;
			}
			else
			{
				loop = (int)(position / duration);
				loopTime = position - loop * duration;
			}
			Apply(loopTime, loop, callbacks);
			if (!active)
				return;
			if (callbacks)
				TweenManager.Fire(onUpdate);
			if (!end || complete)
				return;
			complete = true;
			if (parent == null)
				playing = false;
			if (callbacks)
				TweenManager.Fire(onComplete);
			if (autoKill && parent == null)
				Kill();
		}

		public void Kill(bool complete = false)
		{
			if (!active)
				return;
			if (complete)
				Complete();
			active = false;
		}

		public void Complete()
		{
			if (!active || parent != null || loops < 0)
				return;
			delayElapsed = delay;
			Render(FullDuration, true);
		}

		public void Rewind(bool includeDelay = true)
		{
			if (!active)
				return;
			playing = false;
			if (includeDelay)
				delayElapsed = 0f;
			Reset();
		}

		public void Restart(bool includeDelay = true)
		{
			if (!active)
				return;
			Rewind(includeDelay);
			playing = true;
		}

		public void Goto(float to, bool andPlay = false)
		{
			if (!active || parent != null)
				return;
			delayElapsed = delay;
			playing = andPlay;
			if (to < position)
				Reset();
			Render(to, true);
		}

		public float Duration(bool includeLoops = true)
		{
			return includeLoops ? FullDuration : duration;
		}

		public float ElapsedPercentage(bool includeLoops = true)
		{
			if (duration <= 0f)
				return complete ? 1f : 0f;
			if (includeLoops && loops >= 0)
				return position / FullDuration;
			float loopTime = position % duration;
			return loopTime == 0f && position > 0f ? 1f : loopTime / duration;
		}

		/// <summary>
		/// This stub always returns a CustomYieldInstruction that a coroutine can yield directly,
		/// while DOTween's parameterless WaitForCompletion starts a coroutine and returns it as a
		/// YieldInstruction.
		/// </summary>
		public CustomYieldInstruction WaitForCompletion()
		{
			return new Wait(this, false);
		}

		public CustomYieldInstruction WaitForKill()
		{
			return new Wait(this, true);
		}

		sealed class Wait : CustomYieldInstruction
		{
			readonly Tween tween;
			readonly bool untilKilled;

			internal Wait(Tween tween, bool untilKilled)
			{
				this.tween = tween;
				this.untilKilled = untilKilled;
			}

			public override bool keepWaiting => tween.active && (untilKilled || !tween.complete);
		}
	}

	/// <summary>
	/// This stub's Tweener adds nothing, unlike DOTween's Tweener, which carries ChangeStartValue,
	/// ChangeEndValue and ChangeValues.
	/// </summary>
	public abstract class Tweener : Tween
	{
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	// A tween of a value read through a getter and written through a setter; T2 is the form it is interpolated in.
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		internal T2 startValue, endValue;
		internal DOGetter<T1> getter;
		internal DOSetter<T1> setter;
		internal Func<T1, T2> read;
		internal Func<T2, T2, float, T1> lerp;
		internal Action<TweenerCore<T1, T2, TPlugOptions>> onStartup;
		internal bool fixedStart;

		internal override void Startup()
		{
			if (!fixedStart)
				startValue = read(getter());
			onStartup?.Invoke(this);
		}

		internal override void Apply(float loopTime, int loop, bool callbacks)
		{
			setter(lerp(startValue, endValue, EasedTime(loopTime, loop)));
		}
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct NoOptions
	{
	}
}
