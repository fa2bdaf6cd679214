/*
 * Serialisable fill, outline and text colours for drawing a Flow tile in one state, set in the
 * Unity inspector.
 */
using System;
using Il2CppDummyDll;
using UnityEngine;

namespace CalveNor.Games.Flow;

[Serializable]
[Token(Token = "0x20006C8")]
public class TileState
{
	[Token(Token = "0x4002373")]
	[FieldOffset(Offset = "0x10")]
	public Color fillColor;

	[Token(Token = "0x4002374")]
	[FieldOffset(Offset = "0x20")]
	public Color outlineColor;

	[Token(Token = "0x4002375")]
	[FieldOffset(Offset = "0x30")]
	public Color textColor;
}
