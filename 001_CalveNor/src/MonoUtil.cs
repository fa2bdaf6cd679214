using System;
using System.Collections;
using UnityEngine;

// Delayed calls run on a component's own behaviour
public static class MonoUtil
{
	public static void PerformAfterDelay(Component owner, float delay, Action action)
	{
		Behaviour(owner).StartCoroutine(After(new WaitForSeconds(delay), action));
	}

	// On unscaled time: it runs while the game's time scale is 0.
	public static void InvokeAfterDelay(this Component owner, float delay, Action action)
	{
		Behaviour(owner).StartCoroutine(After(new WaitForSecondsRealtime(delay), action));
	}

	public static T[] GetComponentsInChildrenRecursively<T>(this Component owner) => owner.GetComponentsInChildren<T>(true);

	static MonoBehaviour Behaviour(Component owner) => owner as MonoBehaviour ?? owner.GetComponent<MonoBehaviour>();

	static IEnumerator After(object wait, Action action)
	{
		yield return wait;
		action();
	}
}
