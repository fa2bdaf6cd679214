using System;
using Il2CppDummyDll;
using UnityEngine;

namespace CalveNor.Games.Z248;

/// <summary>
/// Value is a double so tile values beyond the range of long can still be stored, at reduced
/// precision.
/// </summary>
[Serializable]
[Token(Token = "0x20006CB")]
public struct BlockType
{
	[Token(Token = "0x400237E")]
	[FieldOffset(Offset = "0x0")]
	public double value;

	[Token(Token = "0x400237F")]
	[FieldOffset(Offset = "0x8")]
	public Color color;

	[Token(Token = "0x4002380")]
	[FieldOffset(Offset = "0x18")]
	public Color TextColor;

	public Sprite sprite;

	// Points a join of this value scores, times 80 and the square root of the blocks joined.
	public float scoreInc;
}
