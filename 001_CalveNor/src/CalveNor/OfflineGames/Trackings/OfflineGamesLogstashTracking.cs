/*
 * Turns offline-game tracking events into Logstash records. Initialize runs the base setup, then
 * attaches handlers to the static events raised through Tracking, so each Track call on the
 * Tracking singleton ends up in one handler here. Every handler follows the same order: stamp
 * lastRealtime, build a fresh field dictionary, fill the shared fields through PopulateFields, add
 * its event-specific keys, then pass the record to SendLogstash. SendLogstash receives a category,
 * a level number (0 where the event has none) and the debug-build flag.
 */
using System.Collections.Generic;
using CalveNor.Shared.Trackings;
using UnityEngine;

namespace CalveNor.OfflineGames.Trackings
{
    internal class OfflineGamesLogstashTracking : SharedLogstashTracking
    {
        /// <summary>
        /// Run this once only: each call attaches another set of handlers to the static events, so
        /// every event would then be sent once per call.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            Tracking.OnLevelBegin += OnLevelBegin;
            Tracking.OnLevelQuit += OnLevelQuit;
            Tracking.OnLevelSuspend += OnLevelSuspend;
            Tracking.OnLevelFinished += OnLevelFinished;
            Tracking.OnRewardedAd += OnRewardedAd;
            Tracking.OnBadWord += OnBadWord;
            Tracking.OnStartup += OnStartup;
            Tracking.OnLevelEvent += OnLevelEvent;
        }

        /// <summary>
        /// Level events carry only a number, so both level keys come from it: level 7 gives level=7
        /// as an int and nlevel="7" as a string.
        /// </summary>
        private void OnLevelEvent(LevelEventType type, int level, string difficulty, Dictionary<string, object> extraInfo)
        {
            lastRealtime = Time.realtimeSinceStartup;
            var fields = new Dictionary<string, object>();
            PopulateFields(fields);
            fields.Add("event", type.ToString());
            fields.Add("level", level);
            fields.Add("nlevel", level.ToString());

            // uid joins number and difficulty, so 7 and "hard" give "7hard"; a null difficulty
            // formats as empty text, giving "7".
            fields.Add("uid", string.Format("{0}{1}", level, difficulty));
            fields.Add("extraInfo", extraInfo);
            // Sent under its own level-event category, not the level category used by begin, quit,
            // suspend and finish.
            SendLogstash("level-event", level, Debug.isDebugBuild, fields);
        }

        /// <summary>
        /// Unlike OnLevelEvent, level holds the name here, and the number goes to level_number and
        /// nlevel.
        /// </summary>
        private void OnLevelBegin(string levelName, string difficulty, int levelNumber, Dictionary<string, object> extraInfo)
        {
            lastRealtime = Time.realtimeSinceStartup;
            var fields = new Dictionary<string, object>();
            PopulateFields(fields);
            fields.Add("event", "began");
            fields.Add("level", levelName);

            fields.Add("level_number", levelNumber);
            fields.Add("nlevel", levelNumber.ToString());

            fields.Add("uid", string.Format("{0}{1}", levelNumber, difficulty));
            fields.Add("extraInfo", extraInfo);
            SendLogstash("level", levelNumber, Debug.isDebugBuild, fields);
        }

        /// <summary>
        /// Quit and finished build the same keys and differ only in the event value, so a change to
        /// one usually needs the same change in the other.
        /// </summary>
        private void OnLevelQuit(string levelName, string difficulty, int levelNumber, float playTime, float playTime2, Dictionary<string, object> extraInfo)
        {
            lastRealtime = Time.realtimeSinceStartup;
            var fields = new Dictionary<string, object>();
            PopulateFields(fields);
            fields.Add("event", "quit");
            fields.Add("level", levelName);
            fields.Add("nlevel", levelNumber.ToString());
            fields.Add("level_number", levelNumber);
            fields.Add("play_time", playTime);
            fields.Add("play_time_before_active", playTime2);
            fields.Add("uid", string.Format("{0}{1}", levelNumber, difficulty));
            fields.Add("extraInfo", extraInfo);
            SendLogstash("level", levelNumber, Debug.isDebugBuild, fields);
        }

        /// <summary>
        /// A suspend has no level number: uid is built from the name instead ("Forest" with "easy"
        /// gives "Foresteasy"), no nlevel or level_number keys are added, and 0 is passed as the
        /// level.
        /// </summary>
        private void OnLevelSuspend(string levelName, string difficulty, float playTime, float playTime2, Dictionary<string, object> extraInfo)
        {
            lastRealtime = Time.realtimeSinceStartup;
            var fields = new Dictionary<string, object>();
            PopulateFields(fields);
            fields.Add("event", "suspended");
            fields.Add("level", levelName);
            fields.Add("play_time", playTime);
            fields.Add("play_time_before_active", playTime2);
            fields.Add("uid", string.Format("{0}{1}", levelName, difficulty));
            fields.Add("extraInfo", extraInfo);
            SendLogstash("level", 0, Debug.isDebugBuild, fields);
        }

        private void OnLevelFinished(string levelName, string difficulty, int levelNumber, float playTime, float playTime2, Dictionary<string, object> extraInfo)
        {
            lastRealtime = Time.realtimeSinceStartup;
            var fields = new Dictionary<string, object>();
            PopulateFields(fields);
            fields.Add("event", "finished");
            fields.Add("level", levelName);
            fields.Add("nlevel", levelNumber.ToString());
            fields.Add("level_number", levelNumber);
            fields.Add("play_time", playTime);
            fields.Add("play_time_before_active", playTime2);
            fields.Add("uid", string.Format("{0}{1}", levelNumber, difficulty));
            fields.Add("extraInfo", extraInfo);
            SendLogstash("level", levelNumber, Debug.isDebugBuild, fields);
        }

        /// <summary>
        /// levelName must be integer text: it is parsed twice with int.Parse, which throws
        /// FormatException on anything else ("12" works, "12a" throws) before any record is sent.
        /// </summary>
        private void OnRewardedAd(string levelName, string difficulty, float playTime, bool houseAd, string reason)
        {
            lastRealtime = Time.realtimeSinceStartup;
            var fields = new Dictionary<string, object>();
            PopulateFields(fields);
            fields.Add("event", "rewarded");
            fields.Add("level", levelName);
            fields.Add("ad_level", int.Parse(levelName));
            fields.Add("play_time", playTime);
            // The numeric part of uid is fixed at 0, so all rewarded-ad records of one difficulty
            // share a uid, such as "0hard".
            fields.Add("uid", string.Format("{0}{1}", 0, difficulty));
            fields.Add("house_ad", houseAd);
            fields.Add("reason", reason);
            SendLogstash("ad", int.Parse(levelName), Debug.isDebugBuild, fields);
        }

        private void OnBadWord(string levelName, string word, string lang)
        {
            lastRealtime = Time.realtimeSinceStartup;
            var fields = new Dictionary<string, object>();
            PopulateFields(fields);
            fields.Add("event", "bad_word");
            fields.Add("level", levelName);
            // No level number or difficulty is passed in, so every bad-word record gets the fixed
            // uid "0none".
            fields.Add("uid", string.Format("{0}{1}", 0, "none"));
            fields.Add("word", word);
            fields.Add("lang_code", lang);
            SendLogstash("bad-word", 0, Debug.isDebugBuild, fields);
        }

        private void OnStartup(Dictionary<string, object> info)
        {
            lastRealtime = Time.realtimeSinceStartup;
            var fields = new Dictionary<string, object>();
            PopulateFields(fields);
            // Startup keys are copied after the shared fields; Dictionary.Add throws
            // ArgumentException if a key already exists, such as an info key named game.
            foreach (var kvp in info)
            {
                fields.Add(kvp.Key, kvp.Value);
            }
            SendLogstash("offline-game-startup", 0, Debug.isDebugBuild, fields);
        }

        /// <summary>
        /// Every handler calls this before adding its own keys, so base fields come first and
        /// game=offline appears on every record sent by this class.
        /// </summary>
        private protected override void PopulateFields(Dictionary<string, object> fields)
        {
            base.PopulateFields(fields);
            fields.Add("game", "offline");
        }
    }
}
