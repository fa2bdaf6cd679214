/*
 * Keeps a list of key/value statistics per game id and difficulty as JSON in PlayerPrefs, under
 * "statistics_" plus the id and difficulty. UpdateStatistics reads the stored list, merges the
 * given entries into it, then writes it back and saves. A missing or empty entry reads as an empty
 * list.
 */
using CalveNor.Shared.NPlayers;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.SyviRex
{
    public static class Statistics
    {
        private static string Key(string gameId, Difficulty difficulty) => "statistics_" + gameId + "_" + difficulty;

        public static List<Statistic> GetStatistics(string gameId, Difficulty difficulty)
        {
            string json = PlayerPrefs.GetString(Key(gameId, difficulty), "");
            return json == "" ? new List<Statistic>() : JsonConvert.DeserializeObject<List<Statistic>>(json);
        }

        private static void SetStatistics(string gameId, Difficulty difficulty, List<Statistic> statistics)
        {
            PlayerPrefs.SetString(Key(gameId, difficulty), JsonConvert.SerializeObject(statistics));
            PlayerPrefs.Save();
        }

        public static void UpdateStatistics(string gameId, Difficulty difficulty, List<Statistic> statistics, bool goOnTop)
        {
            // A key already kept has its value replaced in place; a new key goes first or last.
            List<Statistic> stored = GetStatistics(gameId, difficulty);
            // Counts the new keys put on top so they keep their given order: stored [a, b] with
            // incoming [c, a, d] and goOnTop gives [c, d, a, b]. New entries are the caller's own
            // objects, so a key repeated in the input updates the entry inserted first.
            int inserted = 0;
            foreach (Statistic statistic in statistics)
            {
                int index = stored.FindIndex(s => s.key == statistic.key);
                if (index >= 0)
                    stored[index].value = statistic.value;
                else if (goOnTop)
                    stored.Insert(inserted++, statistic);
                else
                    stored.Add(statistic);
            }

            SetStatistics(gameId, difficulty, stored);
        }

        public static void UpdateStatistics(string gameId, Difficulty difficulty, Statistic statistic, bool goOnTop)
        {
            UpdateStatistics(gameId, difficulty, new List<Statistic> { statistic }, goOnTop);
        }
    }
}
