/*
 * Groups the gesture callbacks a component can raise, one EventoGesture per phase. There are
 * begin, keep, end and cancel events for the whole gesture, plus separate begin and changed events
 * for pinch, pan and rotate. The class is serialisable, so the fields can be wired in the Unity
 * inspector.
 */
using System;
using Il2CppDummyDll;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
[Token(Token = "0x20000F2")]
public class EventiGesture
{
	// Fields
	[Token(Token = "0x4000560")]
	[FieldOffset(Offset = "0x10")]
	public EventoGesture onGestureBegin;
	[Token(Token = "0x4000561")]
	[FieldOffset(Offset = "0x18")]
	public EventoGesture onGestureKeep;
	[Token(Token = "0x4000562")]
	[FieldOffset(Offset = "0x20")]
	public EventoGesture onPinchBegin;
	[Token(Token = "0x4000563")]
	[FieldOffset(Offset = "0x28")]
	public EventoGesture onPinchChanged;
	[Token(Token = "0x4000564")]
	[FieldOffset(Offset = "0x30")]
	public EventoGesture onPanBegin;
	[Token(Token = "0x4000565")]
	[FieldOffset(Offset = "0x38")]
	public EventoGesture onPanChanged;
	[Token(Token = "0x4000566")]
	[FieldOffset(Offset = "0x40")]
	public EventoGesture onRotateBegin;
	[Token(Token = "0x4000567")]
	[FieldOffset(Offset = "0x48")]
	public EventoGesture onRotateChanged;
	/// <summary>
	/// End and cancel are separate events, so a listener on only one of them misses the other way a
	/// gesture stops.
	/// </summary>
	[Token(Token = "0x4000568")]
	[FieldOffset(Offset = "0x50")]
	public EventoGesture onGestureEnd;
	[Token(Token = "0x4000569")]
	[FieldOffset(Offset = "0x58")]
	public EventoGesture onGestureCancel;
}
