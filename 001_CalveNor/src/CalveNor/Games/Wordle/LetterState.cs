/*
 * Colours a Wordle letter on the tiles and the keyboard, with three shared states ranked Correct,
 * then PartiallyCorrect, then Incorrect. Equality uses the fill, outline and tile text colours,
 * not identity and not the keyboard colours. Both == and Rank go through that test, so a copy with
 * matching colours counts as the shared state.
 */
using System;
using Il2CppDummyDll;
using UnityEngine;

namespace CalveNor.Games.Wordle;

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

	[Token(Token = "0x40026C3")]
	[FieldOffset(Offset = "0x40")]
	public Color keyboardTextColor;

	[Token(Token = "0x40026C4")]
	[FieldOffset(Offset = "0x50")]
	public Color keyboardBackgroundColor;

	// The three results of a guessed letter, best first.
	public static readonly LetterState Correct = new LetterState { fillColor = Style.Correct, outlineColor = Style.Correct, tileTextColor = Color.white, keyboardTextColor = Color.white, keyboardBackgroundColor = Style.Correct };
	public static readonly LetterState PartiallyCorrect = new LetterState { fillColor = Style.PartiallyCorrect, outlineColor = Style.PartiallyCorrect, tileTextColor = Color.white, keyboardTextColor = Color.white, keyboardBackgroundColor = Style.PartiallyCorrect };
	public static readonly LetterState Incorrect = new LetterState { fillColor = Style.Incorrect, outlineColor = Style.Incorrect, tileTextColor = Color.white, keyboardTextColor = Color.white, keyboardBackgroundColor = Style.Incorrect };

	/// <summary>
	/// Correct gives 2 and PartiallyCorrect gives 1. Incorrect, or any state that matches neither,
	/// gives 0.
	/// </summary>
	private int Rank => this == Correct ? 2 : this == PartiallyCorrect ? 1 : 0;

	/// <summary>
	/// A null other always loses. Otherwise only a strictly higher rank wins: PartiallyCorrect
	/// beats Incorrect (1 &gt; 0), but Correct does not beat Correct.
	/// </summary>
	public bool IsBetterThan(LetterState other) => other == null || Rank > other.Rank;

	public bool Contains(LetterState other) => this == other;

	// States are the same when their colours are: copies made with a prefab still match.
	public override bool Equals(object obj) => obj is LetterState s && s.fillColor == fillColor && s.outlineColor == outlineColor && s.tileTextColor == tileTextColor;

	/// <summary>
	/// Hashing fillColor alone stays consistent with Equals, because equal states share fillColor.
	/// </summary>
	public override int GetHashCode() => fillColor.GetHashCode();

	/// <summary>
	/// Two nulls are equal, and a null left side never equals an instance. Otherwise Equals
	/// decides, and Equals rejects null.
	/// </summary>
	public static bool operator ==(LetterState a, LetterState b) => ReferenceEquals(a, b) || (a is not null && a.Equals(b));

	public static bool operator !=(LetterState a, LetterState b) => !(a == b);
}
