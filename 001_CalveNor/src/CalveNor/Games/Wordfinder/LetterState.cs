/*
 * Fill and text colours for a Wordfinder letter, with three shared instances: Right, WrongPosition
 * and None. The class keeps reference equality, so states are compared by identity.
 */
using System;
using Il2CppDummyDll;
using UnityEngine;

namespace CalveNor.Games.Wordfinder;

[Token(Token = "0x2000748")]
[Serializable]
public class LetterState
{
	// A letter judged right, misplaced, or not judged.
	public static readonly LetterState Right = new LetterState(), WrongPosition = new LetterState(), None = new LetterState();

	[Token(Token = "0x4002646")]
	[FieldOffset(Offset = "0x10")]
	public Color fillColor;

	[Token(Token = "0x4002647")]
	[FieldOffset(Offset = "0x20")]
	public Color textColor;
}
