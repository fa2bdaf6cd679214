using System;
using Il2CppDummyDll;
using UnityEngine;

namespace CalveNor.Games.Wordle;

/// <summary>
/// A single state sets both the board tile colours and the matching keyboard key colours.
/// </summary>
[Serializable]
[Token(Token = "0x200075B")]
public class LetterState
{
	[Token(Token = "0x40026C0")]
	[FieldOffset(Offset = "0x10")]
	public Color fillColor;

	[Token(Token = "0x40026C1")]
	[FieldOffset(Offset = "0x20")]
	public Color outlineColor;

	[Token(Token = "0x40026C2")]
	[FieldOffset(Offset = "0x30")]
	public Color tileTextColor;

	/// <summary>
	/// Keyboard text and background are kept apart from the tile colours so keys can be styled
	/// separately.
	/// </summary>
	[Token(Token = "0x40026C3")]
	[FieldOffset(Offset = "0x40")]
	public Color keyboardTextColor;

	[Token(Token = "0x40026C4")]
	[FieldOffset(Offset = "0x50")]
	public Color keyboardBackgroundColor;
}
