/*
 * Actions a player can apply to one Minesweeper cell: reveal, flag, unflag, or chord its
 * neighbours.
 */
using Il2CppDummyDll;

namespace CalveNor.Games.Minesweeper.Engine;

[Token(Token = "0x2000716")]
public enum NodeOperation
{
	[Token(Token = "0x400255A")]
	Reveal,
	[Token(Token = "0x400255B")]
	Flag,
	[Token(Token = "0x400255C")]
	RemoveFlag,
	[Token(Token = "0x400255D")]
	Chord
}
