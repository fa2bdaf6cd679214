/*
 * Holds a player's chess-puzzle progress as JSON: two lists of results with ids, a rating and a
 * level, and the state of the current puzzle.
 */
using System.Collections.Generic;
using Il2CppDummyDll;
using Newtonsoft.Json;

namespace CalveNor.Games.ChessPuzzles;

[Token(Token = "0x20006F5")]
[JsonObject]
public class Feedback
{
	[Token(Token = "0x4002482")]
	[FieldOffset(Offset = "0x10")]
	public List<PuzzleResultWithId> recents;

	[Token(Token = "0x4002483")]
	[FieldOffset(Offset = "0x18")]
	public List<PuzzleResultWithId> rest;

	[Token(Token = "0x4002484")]
	[FieldOffset(Offset = "0x20")]
	public int elo;

	[Token(Token = "0x4002485")]
	[FieldOffset(Offset = "0x24")]
	public int level;

	/// <summary>
	/// curPuzzId is unsigned, so it cannot hold a negative id. curPuzzTime is a long while the
	/// counters are ints.
	/// </summary>
	[Token(Token = "0x4002486")]
	[FieldOffset(Offset = "0x28")]
	public uint curPuzzId;

	[Token(Token = "0x4002487")]
	[FieldOffset(Offset = "0x30")]
	public long curPuzzTime;

	[Token(Token = "0x4002488")]
	[FieldOffset(Offset = "0x38")]
	public int curPuzzHintsUsed;

	/// <summary>
	/// The failed and finished flags are kept apart, so one puzzle can carry both.
	/// </summary>
	[Token(Token = "0x4002489")]
	[FieldOffset(Offset = "0x3C")]
	public bool failedAlready;

	[Token(Token = "0x400248A")]
	[FieldOffset(Offset = "0x3D")]
	public bool finishedAlready;
}
