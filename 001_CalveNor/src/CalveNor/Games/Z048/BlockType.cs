/*
 * Serialisable style for one Z048 block: its integer value with the background and text colours it
 * is drawn in.
 */
using System;
using Il2CppDummyDll;
using UnityEngine;

namespace CalveNor.Games.Z048;

[Token(Token = "0x200076A")]
[Serializable]
public struct BlockType
{
	[Token(Token = "0x4002732")]
	[FieldOffset(Offset = "0x0")]
	public int value;

	[Token(Token = "0x4002733")]
	[FieldOffset(Offset = "0x4")]
	public Color Color;

	[Token(Token = "0x4002734")]
	[FieldOffset(Offset = "0x14")]
	public Color TextColor;
}
