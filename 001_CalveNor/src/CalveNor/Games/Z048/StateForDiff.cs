/*
 * JSON snapshot of a Z048 game: the score, each block with its value and x, y position, whether
 * the game ended, the previous best score, and the undos left.
 */
using System.Collections.Generic;
using Il2CppDummyDll;
using Newtonsoft.Json;

namespace CalveNor.Games.Z048;

[Token(Token = "0x200076E")]
[JsonObject]
public class StateForDiff
{
	/// <summary>
	/// Record for one block in the blocks list: its value and its x and y position.
	/// </summary>
	[Token(Token = "0x200076F")]
	[JsonObject]
	public class BlockInf
	{
		[FieldOffset(Offset = "0x10")]
		[Token(Token = "0x4002748")]
		public int value;

		[FieldOffset(Offset = "0x14")]
		[Token(Token = "0x4002749")]
		public int x;

		[Token(Token = "0x400274A")]
		[FieldOffset(Offset = "0x18")]
		public int y;
	}

	/// <summary>
	/// score is a long, while previousHigh and the other counters are ints.
	/// </summary>
	[FieldOffset(Offset = "0x10")]
	[Token(Token = "0x4002743")]
	public long score;

	[Token(Token = "0x4002744")]
	[FieldOffset(Offset = "0x18")]
	public List<BlockInf> blocks;

	[Token(Token = "0x4002745")]
	[FieldOffset(Offset = "0x20")]
	public bool gameIsFinished;

	[Token(Token = "0x4002746")]
	[FieldOffset(Offset = "0x24")]
	public int previousHigh;

	[Token(Token = "0x4002747")]
	[FieldOffset(Offset = "0x28")]
	public int numUndosRemaining;
}
