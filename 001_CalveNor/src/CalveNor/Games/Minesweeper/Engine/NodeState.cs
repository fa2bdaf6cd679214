/*
 * Visible state of a Minesweeper cell: hidden, revealed, or flagged by the player.
 */
using Il2CppDummyDll;

namespace CalveNor.Games.Minesweeper.Engine;

[Token(Token = "0x2000717")]
public enum NodeState
{
	[Token(Token = "0x400255F")]
	Hidden,
	[Token(Token = "0x4002560")]
	Revealed,
	[Token(Token = "0x4002561")]
	Flagged
}
