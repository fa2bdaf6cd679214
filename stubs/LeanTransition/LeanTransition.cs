// Stand-in for Lean Transition's delayed invoke, timed by the stand-in player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Transition
{
	public static class LeanTransition
	{
		sealed class Pending
		{
			internal Component target;
			internal float left;
			internal Action action;
		}

		static readonly List<Pending> pending = new List<Pending>();
		static bool hooked;

		// Runs the action once the delay has passed, unless the target was destroyed first.
		public static void DelayThenInvoke(Component target, float delay, Action action)
		{
			if (!hooked)
			{
				hooked = true;
				PlayerLoop.BeforeLateUpdate += Update;
				PlayerLoop.Resetting += pending.Clear;
			}
			pending.Add(new Pending { target = target, left = delay, action = action });
		}

		static void Update()
		{
			foreach (Pending p in pending.ToArray())
			{
				p.left -= Time.deltaTime;
				if (!p.target)
					pending.Remove(p);
				else if (p.left <= 0f)
				{
					pending.Remove(p);
					p.action();
				}
			}
		}
	}
}
