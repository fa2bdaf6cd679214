using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The names the SyviRex keys use for the button's events: a click is a tap, pressed down and up
/// are press and release.
/// </summary>
public partial class JButton
{
	public WrappedEvent onClick => callback.onTap;
	public WrappedEvent onPressedDown => callback.onPress;
	public WrappedEvent onPressedUp => callback.onRelease;
	public WrappedEvent onReleased => callback.onRelease;

	/// <summary>
	/// Whether the button's graphic takes pointer hits.
	/// </summary>
	public bool raycastTarget
	{
		get => TryGetComponent(out Graphic graphic) && graphic.raycastTarget;
		set
		{
			if (TryGetComponent(out Graphic graphic))
				graphic.raycastTarget = value;
		}
	}
}

public static class WrappedEventListeners
{
	// Added as runtime listeners, so the button knows it has handlers.
	public static void AddListener(this WrappedEvent wrappedEvent, UnityAction function) => wrappedEvent.AddRuntimeListener(function);
}
