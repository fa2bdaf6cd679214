/*
 * The Snap, Floor and Ceil rounding modes that a snapping step chooses from.
 */
using Il2CppDummyDll;

[Token(Token = "0x2000049")]
public enum TipoSnap
{
	// Fields
	[Token(Token = "0x400019D")]
	Snap,
	[Token(Token = "0x400019E")]
	Floor,
	[Token(Token = "0x400019F")]
	Ceil
}
