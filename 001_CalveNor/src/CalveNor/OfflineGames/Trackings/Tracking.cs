/*
 * Lazily created singleton that game code calls to report level, ad, bad-word and startup events.
 * Each Track method only raises the matching static event with its arguments unchanged; listeners
 * such as the Logstash tracker subscribe to those events, so reporting code never refers to them
 * directly. The only state it keeps is the name of the last level begun.
 */
using System;
using System.Collections.Generic;
using CalveNor.Shared.Trackings;
using UnityEngine;

namespace CalveNor.OfflineGames.Trackings
{
    internal class Tracking : TrackingBase
    {
        /// <summary>
        /// Created on first read of instance; the constructor is private, so that getter is the
        /// only way to get one.
        /// </summary>
        private static Tracking _instance;

        internal static Tracking instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Tracking();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Events are static, so handlers attach to the class rather than to an instance; each
        /// starts with an empty delegate, so raising one with no subscribers does nothing.
        /// </summary>
        internal static event Action<string, string, int, Dictionary<string, object>> OnLevelBegin = delegate { };
        internal static event Action<string, string, int, float, float, Dictionary<string, object>> OnLevelFinished = delegate { };
        internal static event Action<string, string, int, float, float, Dictionary<string, object>> OnLevelQuit = delegate { };
        internal static event Action<string, string, float, float, Dictionary<string, object>> OnLevelSuspend = delegate { };
        internal static event Action<LevelEventType, int, string, Dictionary<string, object>> OnLevelEvent = delegate { };

        internal static event Action<string, string, string> OnBadWord = delegate { };
        internal static event Action<Dictionary<string, object>> OnStartup = delegate { };
        internal static event Action<string, string, float, bool, string> OnRewardedAd = delegate { };

        /// <summary>
        /// Set only by TrackLevelBegin; quit, suspend and finish leave it as it is, so it still
        /// names the last begun level after that level ends.
        /// </summary>
        internal string lastStartedLevelName { get; private set; }

        private Tracking() { }
        internal void TrackLevelBegin(string levelName, string difficulty, int levelNumber, Dictionary<string, object> extraInfo)
        {
            lastStartedLevelName = levelName;
            OnLevelBegin?.Invoke(levelName, difficulty, levelNumber, extraInfo);
        }

        internal void TrackLevelQuit(string levelName, string difficulty, int levelNumber, float playTime, float playTime2, Dictionary<string, object> extraInfo)
        {
            OnLevelQuit?.Invoke(levelName, difficulty, levelNumber, playTime, playTime2, extraInfo);
        }

        internal void TrackLevelSuspend(string levelName, string difficulty, float playTime, float playTime2, Dictionary<string, object> extraInfo)
        {
            OnLevelSuspend?.Invoke(levelName, difficulty, playTime, playTime2, extraInfo);
        }

        internal void TrackLevelFinished(string levelName, string difficulty, int levelNumber, float playTime, float playTime2, Dictionary<string, object> extraInfo)
        {
            OnLevelFinished?.Invoke(levelName, difficulty, levelNumber, playTime, playTime2, extraInfo);
        }

        /// <summary>
        /// levelName is forwarded unchanged, and the Logstash handler parses it as an integer, so
        /// callers must pass numeric text here.
        /// </summary>
        internal void TrackRewardedAd(string levelName, string difficulty, float playTime, bool showedHouseAd, string reason)
        {
            OnRewardedAd?.Invoke(levelName, difficulty, playTime, showedHouseAd, reason);
        }

        internal void TrackLevelEvent(LevelEventType type, int level, string difficulty, Dictionary<string, object> extraInfo)
        {
            OnLevelEvent?.Invoke(type, level, difficulty, extraInfo);
        }

        internal void TrackBadWord(string levelName, string word, string lang)
        {
            OnBadWord?.Invoke(levelName, word, lang);
        }

        /// <summary>
        /// On the Logstash side the info keys go into one dictionary with the shared tracking
        /// fields, so they must not repeat any of those keys.
        /// </summary>
        internal void TrackStartup(Dictionary<string, object> info)
        {
            OnStartup?.Invoke(info);
        }
    }
}
