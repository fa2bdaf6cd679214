/// <summary>
/// Which end of a transition Move goes from.
/// </summary>
public enum DirectionTrs
{
	Start,
	End,
}

public partial class JTransition
{
	public TransitionEvent onBegin = new TransitionEvent();
	public TransitionEvent onEnd = new TransitionEvent();

	// Appears: onBegin as it starts, onEnd once it has played.
	public void StartTransition()
	{
		onBegin.Invoke();
		Appear(() => onEnd.Invoke());
	}

	/// <summary>
	/// From the start, true plays the entry (Appear) and false the exit (Disappear); from the end,
	/// the other way round.
	/// </summary>
	public void Move(DirectionTrs from, bool forward)
	{
		if (forward == (from == DirectionTrs.Start))
			Appear();
		else
			Disappear();
	}
}

public class TransitionEvent : UnityEngine.Events.UnityEvent
{
	public void RemoveAll() => RemoveAllListeners();
}

public partial class JTransition
{
	/// <summary>
	/// The button the transition carries, with its fill bar.
	/// </summary>
	public SmartButton SmartBtn;

	// The transition as SyviRex code names it: Play takes it away when it is up, else brings it in; IsShown while it is up.
	public JTransition transition => this;
	public bool IsShown => gameObject.activeSelf && !isDisappearing;

	public void Play()
	{
		if (IsShown)
		{
			Disappear();
			return;
		}
		gameObject.SetActive(true);
		Appear(() => _events?.Invoke());
	}

	[System.Serializable]
	public class SmartButton
	{
		public UnityEngine.UI.Image filler;
	}
}
