/*
 * Groups the touch callbacks a component can raise, one EventoTocco each, wired in the Unity
 * inspector. They cover pressing and releasing, entering, staying and leaving, dragging, tap-style
 * gestures and cancel.
 */
using System;
using Il2CppDummyDll;
using UnityEngine;
using UnityEngine.Events;

[Token(Token = "0x20000F1")]
[System.Serializable]
public class EventiTocco
{
	// Fields
	[Token(Token = "0x4000554")]
	[FieldOffset(Offset = "0x10")]
	public EventoTocco onPress;
	[Token(Token = "0x4000555")]
	[FieldOffset(Offset = "0x18")]
	public EventoTocco onEnter;
	[Token(Token = "0x4000556")]
	[FieldOffset(Offset = "0x20")]
	public EventoTocco onKeep;
	[Token(Token = "0x4000557")]
	[FieldOffset(Offset = "0x28")]
	public EventoTocco onExit;
	[Token(Token = "0x4000558")]
	[FieldOffset(Offset = "0x30")]
	public EventoTocco onRelease;
	[Token(Token = "0x4000559")]
	[FieldOffset(Offset = "0x38")]
	public EventoTocco onBeginDrag;
	[Token(Token = "0x400055A")]
	[FieldOffset(Offset = "0x40")]
	public EventoTocco onDrag;
	[Token(Token = "0x400055B")]
	[FieldOffset(Offset = "0x48")]
	public EventoTocco onTap;
	[Token(Token = "0x400055C")]
	[FieldOffset(Offset = "0x50")]
	public EventoTocco onLongPress;
	[Token(Token = "0x400055D")]
	[FieldOffset(Offset = "0x58")]
	public EventoTocco onSwipe;
	[Token(Token = "0x400055E")]
	[FieldOffset(Offset = "0x60")]
	public EventoTocco onDoubleTap;
	/// <summary>
	/// onCancel is a separate event from onRelease. A listener on only one of them is not told when
	/// the other fires.
	/// </summary>
	[Token(Token = "0x400055F")]
	[FieldOffset(Offset = "0x68")]
	public EventoTocco onCancel;
}
