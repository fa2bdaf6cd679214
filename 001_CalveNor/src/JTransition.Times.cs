using System.Linq;
using UnityEngine;

// Timings and tween calls as the card games use them
public partial class JTransition
{
	public float AppearingTime => Longest(entryAnimation);
	public float DisappearingTime => Longest(exitAnimation);
	public float TMax => Mathf.Max(AppearingTime, DisappearingTime);

	public void TweenIn()
	{
		gameObject.SetActive(true);
		Appear();
	}

	// The time the exit takes
	public float TweenOut()
	{
		Disappear(false);
		return DisappearingTime;
	}

	public void SetStartState() => TweenIn();

	static float Longest(FullAnimation a) => a == null ? 0f : new[]
	{
		a.SCALE ? a.scale?.parameters : null, a.MOVEMENT ? a.movement?.parameters : null,
		a.ROTATION ? a.rotation?.parameters : null, a.OPACITY ? a.opacity?.parameters : null
	}.Max((p) => p?.OverallDuration() ?? 0f);
}
