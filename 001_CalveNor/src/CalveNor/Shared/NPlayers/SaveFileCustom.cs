/*
 * Save writes UserInterface_Abstract.singolo's vittorie under its current
 * identificativoPersistenzaLivello, while LoadVittorie reads the id it is given, so both must use
 * the same id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.Shared.NPlayers
{
    /// <summary>
    /// Saves the N-players win records in PlayerPrefs, one entry per player and persistence id.
    /// </summary>
    internal class SaveFileCustom
    {
        internal static SaveFileCustom singleton = new SaveFileCustom();

        internal void Save()
        {
            UserInterface_Abstract userInterface = UserInterface_Abstract.singolo;
            // Players missing from vittorie are not written, so any count saved for them earlier
            // stays.
            foreach (KeyValuePair<Player, int> vittorie in userInterface.vittorie)
                PlayerPrefs.SetInt(Key(userInterface.identificativoPersistenzaLivello, vittorie.Key), vittorie.Value);
            PlayerPrefs.Save();
        }

        internal Dictionary<Player, int> LoadVittorie(string identificativo)
        {
            Dictionary<Player, int> vittorie = new Dictionary<Player, int>();
            // Only players with a saved key get an entry; the others are absent, not 0.
            foreach (Player player in Enum.GetValues(typeof(Player)))
                if (PlayerPrefs.HasKey(Key(identificativo, player)))
                    vittorie[player] = PlayerPrefs.GetInt(Key(identificativo, player));
            return vittorie;
        }

        private static string Key(string identificativo, Player player)
        {
            // Example: id "level1" and Player.Red give "vittorie_level1_Red".
            return "vittorie_" + identificativo + "_" + player;
        }
    }
}
