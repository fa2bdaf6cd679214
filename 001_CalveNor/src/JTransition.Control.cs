using System;

public partial class JTransition
{
	public enum ControlOptions
	{
		None,
		Instant,
	}

	// Whether the shown transition takes the touches under it, and whether it starts hidden.
	public bool blocksInput;
	public bool startHiden;

	public void Hide(Action beforeComplete = null, ControlOptions options = ControlOptions.None)
	{
		if (options == ControlOptions.Instant)
		{
			beforeComplete?.Invoke();
			gameObject.SetActive(false);
		}
		else
			Disappear(true, beforeComplete);
	}

	// Returns the time the entry takes.
	public float Show(Action callback = null, ControlOptions options = ControlOptions.None)
	{
		gameObject.SetActive(true);
		if (options == ControlOptions.Instant)
			callback?.Invoke();
		else
			Appear(callback);
		return AppearingTime;
	}
}
