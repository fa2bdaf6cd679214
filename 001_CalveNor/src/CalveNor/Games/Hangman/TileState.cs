/*
 * Holds only the text colour a Hangman tile is drawn with.
 */
using System;
using Il2CppDummyDll;
using UnityEngine;

namespace CalveNor.Games.Hangman;

[Token(Token = "0x200073C")]
[Serializable]
public class TileState
{
	[Token(Token = "0x4002620")]
	[FieldOffset(Offset = "0x10")]
	public Color textColor;
}
