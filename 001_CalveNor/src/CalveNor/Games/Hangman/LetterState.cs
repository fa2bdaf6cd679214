using System;
using Il2CppDummyDll;
using UnityEngine;

namespace CalveNor.Games.Hangman;

/// <summary>
/// Fill colour plus the colour of the letter on the keyboard key.
/// </summary>
[Serializable]
[Token(Token = "0x2000739")]
public class LetterState
{
	[Token(Token = "0x4002619")]
	[FieldOffset(Offset = "0x10")]
	public Color fillColor;

	[Token(Token = "0x400261A")]
	[FieldOffset(Offset = "0x20")]
	public Color keyboardTextColor;

	// The states a keyboard key can be in; the key takes its colours from the theme.
	public static readonly LetterState Empty = new LetterState();
	public static readonly LetterState Filled = new LetterState();
	public static readonly LetterState Present = new LetterState();
	public static readonly LetterState Correct = new LetterState();
	public static readonly LetterState Used = new LetterState();
	public static readonly LetterState Absent = new LetterState();
}
