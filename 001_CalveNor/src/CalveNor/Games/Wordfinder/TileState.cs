using System;
using Il2CppDummyDll;
using UnityEngine;

namespace CalveNor.Games.Wordfinder;

/// <summary>
/// Fill, outline and text colours for a grid tile in one state.
/// </summary>
[Token(Token = "0x200074A")]
[Serializable]
public class TileState
{
	// What a tile shows: nothing, a letter, or a guess judged wrong, misplaced or right.
	public static readonly TileState Empty = new TileState(), Typed = new TileState(), Wrong = new TileState(), WrongPosition = new TileState(), Right = new TileState();

	[Token(Token = "0x4002650")]
	[FieldOffset(Offset = "0x10")]
	public Color fillColor;

	[Token(Token = "0x4002651")]
	[FieldOffset(Offset = "0x20")]
	public Color outlineColor;

	[Token(Token = "0x4002652")]
	[FieldOffset(Offset = "0x30")]
	public Color textColor;
}
