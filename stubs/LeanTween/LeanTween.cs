// Stand-in for LeanTween: value, move, scale and delayed-call tweens (LTDescr) advanced after Update by the stand-in player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
	easeInOutQuad,
}

public class LTDescr
{
	internal GameObject gameObject;
	internal float time, passed;
	internal Func<float, float> ease = t => t;
	internal Action<float> apply;
	internal Action<LTDescr> startup;
	internal Action onStart, onComplete;
	internal bool started, done;

	/// <summary>
	/// This stub ignores easeType and always sets in-out quadratic easing, unlike LeanTween, which
	/// uses the curve the type names.
	/// </summary>
	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = t => t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
		return this;
	}

	public LTDescr setEase(AnimationCurve curve)
	{
		ease = curve.Evaluate;
		return this;
	}

	public LTDescr setOnStart(Action onStart)
	{
		this.onStart = onStart;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	// Advances the tween; the last step lands on the end value exactly.
	internal void Update(float dt)
	{
		if (!started)
		{
			started = true;
			startup?.Invoke(this);
			onStart?.Invoke();
		}
		passed = Math.Min(passed + dt, time);
		float t = time > 0f ? passed / time : 1f;
		apply?.Invoke(t >= 1f ? 1f : ease(t));
		if (t >= 1f)
		{
			done = true;
			onComplete?.Invoke();
		}
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static bool hooked;

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Add(gameObject, time, d => d.apply = t => callOnUpdate(t >= 1f ? to : from + (to - from) * t));
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Transform tr = gameObject.transform;
		return Add(gameObject, time, d =>
		{
			Vector3 from = tr.position;
			d.apply = t => tr.position = t >= 1f ? to : Vector3.LerpUnclamped(from, to, t);
		});
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform tr = gameObject.transform;
		return Add(gameObject, time, d =>
		{
			Vector3 from = tr.localScale;
			d.apply = t => tr.localScale = t >= 1f ? to : Vector3.LerpUnclamped(from, to, t);
		});
	}

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		return Add(null, delayTime, null).setOnComplete(callback);
	}

	// Stops the object's tweens without completing them.
	public static void cancel(GameObject gameObject)
	{
		foreach (LTDescr d in tweens)
			if (d.gameObject == gameObject && !ReferenceEquals(gameObject, null))
				d.done = true;
	}

	static LTDescr Add(GameObject gameObject, float time, Action<LTDescr> startup)
	{
		if (!hooked)
		{
			hooked = true;
			PlayerLoop.BeforeLateUpdate += Update;
			PlayerLoop.Resetting += tweens.Clear;
		}
		LTDescr d = new LTDescr { gameObject = gameObject, time = time, startup = startup };
		tweens.Add(d);
		return d;
	}

	static void Update()
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (d.done)
				continue;
			if (!ReferenceEquals(d.gameObject, null) && !d.gameObject)
				d.done = true;
			else
				d.Update(Time.deltaTime);
		}
		tweens.RemoveAll(d => d.done);
	}
}
