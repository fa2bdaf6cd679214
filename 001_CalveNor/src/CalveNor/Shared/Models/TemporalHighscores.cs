using System;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.Shared.Models
{
    /// <summary>
    /// A game's best scores of today, of this week and of all time, kept in PlayerPrefs under its key.
    /// </summary>
    internal class TemporalHighscores
    {
        [JsonProperty] internal double today;
        [JsonProperty] internal double thisWeek;
        [JsonProperty] internal double allTime;
        [JsonProperty] private DateTime day;

        private string key;

        /// <summary>
        /// A new day clears today's best, a new week (from Monday) this week's.
        /// </summary>
        internal static TemporalHighscores Load(string key)
        {
            TemporalHighscores highscores = JsonConvert.DeserializeObject<TemporalHighscores>(PlayerPrefs.GetString(key, "{}"));
            highscores.key = key;
            DateTime now = DateTime.Now.Date;
            if (highscores.day != now)
            {
                highscores.today = 0;
                if (WeekStart(highscores.day) != WeekStart(now))
                    highscores.thisWeek = 0;
                highscores.day = now;
            }
            return highscores;
        }

        /// <summary>
        /// Takes a score into every best it beats, and saves.
        /// </summary>
        internal void Update(double score)
        {
            today = Math.Max(today, score);
            thisWeek = Math.Max(thisWeek, score);
            allTime = Math.Max(allTime, score);
            PlayerPrefs.SetString(key, JsonConvert.SerializeObject(this));
        }

        /// <summary>
        /// The widest best the score reaches, as Block Puzzle's score types count: 0 today, 1 this
        /// week, 3 all time.
        /// </summary>
        internal int GetIndex(double score)
        {
            return score >= allTime ? 3 : score >= thisWeek ? 1 : 0;
        }

        private static DateTime WeekStart(DateTime date)
        {
            return date.AddDays(-(((int)date.DayOfWeek + 6) % 7));
        }
    }
}
