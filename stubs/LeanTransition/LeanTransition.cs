// Stand-in for Lean Transition: a delayed call runs on the target's coroutines after the delay.
using System;
using System.Collections;
using UnityEngine;

namespace Lean.Transition
{
	public static class LeanTransition
	{
		public static void DelayThenInvoke(MonoBehaviour target, float delay, Action action)
		{
			target.StartCoroutine(DelayThenInvokeCo(delay, action));
		}

		private static IEnumerator DelayThenInvokeCo(float delay, Action action)
		{
			yield return new WaitForSeconds(delay);
			action();
		}
	}
}
