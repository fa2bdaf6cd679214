using CalveNor.Shared.NPlayers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// Each player's figures per game and difficulty, kept with the game's statistics: the seconds played, the rounds won,
    /// the rounds lost and the games left before their end. A player is named by the title of their column ("title_1").
    /// </summary>
    public static class StatisticsTracker
    {
        private static readonly string[] rows = { "time", "rounds_won", "rounds_lost", "incomplete" };

        /// <summary>Adds a game's figures, one for each row, to the player's.</summary>
        public static void AddGame(string gameId, Difficulty difficulty, string title, params int[] figures)
        {
            List<Statistic> stored = Statistics.GetStatistics(gameId, difficulty);
            List<Statistic> sums = rows.Select((row, i) => new Statistic { key = title + "_" + row, value = (Get(stored, title + "_" + row) + figures[i]).ToString() }).ToList();
            Statistics.UpdateStatistics(gameId, difficulty, sums, false);
        }

        /// <summary>A player's column of the statistics popup: the title, then the figures of the four rows, one a line.</summary>
        public static string GetText(string gameId, Difficulty difficulty, string title)
        {
            List<Statistic> stored = Statistics.GetStatistics(gameId, difficulty);
            int[] figures = rows.Select(row => Get(stored, title + "_" + row)).ToArray();
            return I2.Loc.ScriptLocalization.Get(title) + "\n" + TimeSpan.FromSeconds(figures[0]) + "\n" + string.Join("\n", figures.Skip(1));
        }

        private static int Get(List<Statistic> stored, string key)
        {
            Statistic statistic = stored.Find(s => s.key == key);
            return statistic == null ? 0 : int.Parse(statistic.value);
        }
    }
}
