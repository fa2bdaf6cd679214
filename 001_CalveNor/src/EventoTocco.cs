using System;
using UnityEngine.Events;

/// <summary>
/// A touch phase callback: listeners receive the Tocco.
/// </summary>
[Serializable]
public class EventoTocco : UnityEvent<Tocco>
{
}

[Serializable]
public class EventoGesture : UnityEvent<Gesture>
{
}

/// <summary>
/// What a Draggable reports with its drag events: itself and the touch that moved it. It is passed
/// on as its touch.
/// </summary>
public class OutputEventTocco
{
	public Draggable draggable;
	public Tocco tocco;

	public OutputEventTocco(Draggable draggable, Tocco tocco)
	{
		this.draggable = draggable;
		this.tocco = tocco;
	}

	public static implicit operator Tocco(OutputEventTocco output) => output.tocco;
}

namespace CalveNor.SyviRex
{
	// The English twins, used by JTouchable's TouchEvents and GestureEvents.
	[Serializable]
	public class TouchEvent : UnityEvent<JTouch>
	{
	}

	[Serializable]
	public class GestureEvent : UnityEvent<Gesture>
	{
	}
}
