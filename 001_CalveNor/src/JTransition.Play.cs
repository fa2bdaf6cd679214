using System;
using System.Collections;
using UnityEngine;

// How a hidden transition leaves its object: switched off, or left active.
public enum HideType
{
	Disable,
	Hide,
}

// A moment in a transition's timeline (in or out), placed on a child of the transition.
public class JTransitionEvent : MonoBehaviour
{
	public JTransition.TransitionType Transition;
	public float Time;
}

// Playing a transition in and out, as the card games' effects use it
public partial class JTransition
{
	public enum TransitionType
	{
		In,
		Out,
	}

	public HideType hideType;
	private Action _events;

	// One that starts hidden switches its object off once it has woken.
	private void Start()
	{
		if (startHiden)
			gameObject.SetActive(false);
	}

	public RectTransform rectTransform => transform as RectTransform;

	public JTransitionEvent[] TransitionEvents => GetComponentsInChildren<JTransitionEvent>(true);

	// The action runs once the played entry is over.
	public void SetEvents(Action events) => _events = events;

	public void Out() => Disappear(hideType == HideType.Disable);

	// Puts the effect where it plays; hideCards hides the cards it carries (its children after the first).
	public void Setup(Vector3 position, bool hideCards)
	{
		transform.position = position;
		for (int i = 1; i < transform.childCount; i++)
			transform.GetChild(i).gameObject.SetActive(!hideCards);
	}

	// Shows now; the enumerator waits the given seconds.
	public IEnumerator Show(float seconds)
	{
		Show();
		return Wait(seconds);
	}

	public void Hide(float seconds) => Disappear(hideType == HideType.Disable);

	static IEnumerator Wait(float seconds)
	{
		yield return new WaitForSeconds(seconds);
	}
}
