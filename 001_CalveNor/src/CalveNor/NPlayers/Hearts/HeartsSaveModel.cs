/*
 * Stores one saved game per difficulty in PlayerPrefs as JSON. The key is "Hearts" followed by the
 * difficulty's string form. Load returns null when nothing has been saved for that difficulty.
 */
using CalveNor.NPlayers.Hearts.Core;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts
{
    using CalveNor.Shared.NPlayers;
    public class HeartsSaveModel
    {
        private const string SaveKey = "Hearts";

        private static string KeyFor(Difficulty difficulty)
        {
            // String concatenation appends the enum member's name, giving each difficulty its own
            // key.
            return SaveKey + difficulty;
        }

        public HsGame.FlatGame Load(Difficulty difficulty)
        {
            return Load(KeyFor(difficulty));
        }

        public void Save(Difficulty difficulty, HsGame.FlatGame flatGame)
        {
            Save(KeyFor(difficulty), flatGame);
        }

        private HsGame.FlatGame Load(string key)
        {
            // A stored string that isn't valid JSON for FlatGame makes the deserializer throw
            // instead of returning null.
            return PlayerPrefs.HasKey(key) ? JsonConvert.DeserializeObject<HsGame.FlatGame>(PlayerPrefs.GetString(key)) : null;
        }

        private void Save(string key, HsGame.FlatGame flatGame)
        {
            PlayerPrefs.SetString(key, JsonConvert.SerializeObject(flatGame));
        }
    }
}
