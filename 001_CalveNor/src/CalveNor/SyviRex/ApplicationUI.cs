using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.SyviRex
{
	/// <summary>
	/// The app's shared input and leaderboards, as the games reach them.
	/// </summary>
	public static class ApplicationUI
	{
		public static readonly ControlsUI Controls = new ControlsUI();
		public static readonly LeaderboardUI Leaderboard = new LeaderboardUI();

		public class ControlsUI
		{
			public Vector3 GetMousePos() => Input.mousePosition;
		}

		/// <summary>
		/// Progress is kept in PlayerPrefs under "leaderboard_" + id: added up, or else the lowest value reported.
		/// </summary>
		public class LeaderboardUI
		{
			public void ReportLeaderboardProgressUsingGenericId(string id, long value, bool add = true)
			{
				string key = "leaderboard_" + id;
				long old = long.Parse(PlayerPrefs.GetString(key, add ? "0" : long.MaxValue.ToString()));
				PlayerPrefs.SetString(key, (add ? old + value : System.Math.Min(old, value)).ToString());
				PlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// Generic leaderboard ids; the per-difficulty ones carry the difficulty's name.
	/// </summary>
	public static class Leaderboards
	{
		public const string GENERIC_ID_NUM_MINESWEEPER_HINTS_USED = "num_minesweeper_hints_used";

		public static string GENERIC_ID_NUM_MINESWEEPER_DIFF_WINS(Difficulty diff) => "num_minesweeper_wins_" + diff;
		public static string GENERIC_ID_MINESWEEPER_FEWEST_HINTS_USED(Difficulty diff) => "minesweeper_fewest_hints_used_" + diff;
		public static string GENERIC_ID_MINESWEEPER_FASTEST_TIME(Difficulty diff) => "minesweeper_fastest_time_" + diff;
	}
}
