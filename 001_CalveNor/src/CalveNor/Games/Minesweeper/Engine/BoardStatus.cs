/*
 * Tracks whether a Minesweeper board is in play, lost or won. Pending is the zero default.
 */
using Il2CppDummyDll;

namespace CalveNor.Games.Minesweeper.Engine;

[Token(Token = "0x200070F")]
public enum BoardStatus
{
	[Token(Token = "0x4002546")]
	Pending,
	[Token(Token = "0x4002547")]
	Failed,
	[Token(Token = "0x4002548")]
	Completed
}
