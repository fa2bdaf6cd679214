/*
 * A lazily created single instance of a User that adds a haptic feedback flag. The flag is loaded
 * together with the base settings and saved alongside them under its own key.
 */
using UnityEngine;
using Newtonsoft.Json;
using CalveNor.Shared.Models;

namespace CalveNor.SyviRex
{
    internal class OfflineGamesUser : User
    {
        private static readonly string HAPTIC_PREF = "OG_HapticPref";

        private static OfflineGamesUser inst;
        public bool hapticFeedbackEnabled;
        public static OfflineGamesUser instance { get { return OfflineGamesUser.GetInstance(); } }

        public static OfflineGamesUser GetInstance()
        {
            // The instance is built and loaded on the first access through instance or
            // GetInstance; later calls return the same object.
            if (inst == null)
            {
                inst = new OfflineGamesUser();
                inst.Load();
            }
            return inst;
        }

        internal override void Load()
        {
            base.Load();
            // Haptics default to on when the key has never been saved.
            hapticFeedbackEnabled = GetBool(HAPTIC_PREF, true);
        }

        internal override void Save()
        {
            // The flag is set before base.Save runs, so it is already in place when the base save
            // happens.
            SetBool(HAPTIC_PREF, hapticFeedbackEnabled);
            base.Save();
        }
    }
}
