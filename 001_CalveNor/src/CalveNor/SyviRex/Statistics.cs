using CalveNor.Shared.NPlayers;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// Statistics are kept per gameId and per difficulty.
    /// </summary>
    public static class Statistics
    {
        public static List<Statistic> GetStatistics(string gameId, Difficulty difficulty)
        {
            return null;
        }

        private static void SetStatistics(string gameId, Difficulty difficulty, List<Statistic> statistics)
        {
        }

        /// <summary>
        /// goOnTop is passed through by callers for each update.
        /// </summary>
        public static void UpdateStatistics(string gameId, Difficulty difficulty, List<Statistic> statistics, bool goOnTop)
        {
        }

        public static void UpdateStatistics(string gameId, Difficulty difficulty, Statistic statistic, bool goOnTop)
        {
        }
    }
}
