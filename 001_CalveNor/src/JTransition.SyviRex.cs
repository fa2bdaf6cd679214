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
