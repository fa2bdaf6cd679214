/*
 * Serialisable fill and text colours that draw a Flow letter in one state.
 */
using System;
using Il2CppDummyDll;
using UnityEngine;

namespace CalveNor.Games.Flow;

[Token(Token = "0x20006C3")]
[Serializable]
public class LetterState
{
	[Token(Token = "0x400235F")]
	[FieldOffset(Offset = "0x10")]
	public Color fillColor;

	[Token(Token = "0x4002360")]
	[FieldOffset(Offset = "0x20")]
	public Color textColor;
}
