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
