using System.Collections.Generic;
using Newtonsoft.Json;

namespace CalveNor.SyviRex
{
	/// <summary>
	/// What a word game keeps per difficulty: words already played and its results.
	/// </summary>
	[JsonObject(MemberSerialization.OptOut)]
	public class WordGameStatistics : BaseStatistics
	{
		// Levels finished, over all word games.
		public static int levels;

		public HashSet<string> wordsUsed = new HashSet<string>();
		public int numSolved;
		public int succeeded;
		public int failed;
		public long timeOnPuzzlesSolvedMs;
		public bool restartedAtLeastOnce;
		public string wordIfComplete;
		public int goalNumSteps;
	}
}
