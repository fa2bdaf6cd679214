using UnityEngine;

namespace CalveNor.Games.Z048
{
    /// <summary>
    /// Counts the 2048 games started, lost and abandoned in the player's saved statistics.
    /// </summary>
    public static class LevelTracker
    {
        public static void OnLose() => Count("Z048_lost");

        public static void OnAbandon() => Count("Z048_abandoned");

        public static void OnNewGameStart() => Count("Z048_started");

        static void Count(string key)
        {
            PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + 1);
            PlayerPrefs.Save();
        }
    }
}
