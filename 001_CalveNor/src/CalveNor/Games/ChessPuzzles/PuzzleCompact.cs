using System;
using Newtonsoft.Json;

namespace CalveNor.Games.ChessPuzzles
{
	/// <summary>
	/// A puzzle: the position (FEN, the player to move), the solution's moves ("e2e4 e7e5 ...", the player's and the
	/// computer's answers in turn) and its rating.
	/// </summary>
	[Serializable]
	[JsonObject]
	public class PuzzleCompact
	{
		public uint id;
		public string fen;
		public string moves;
		public int rating;
	}

	/// <summary>
	/// How a puzzle went: solved or failed, the hints used and the time it took.
	/// </summary>
	[Serializable]
	[JsonObject]
	public class PuzzleResultWithId
	{
		public uint id;
		public bool solved;
		public int hintsUsed;
		public long timeMs;
	}
}
