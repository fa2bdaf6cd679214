/*
 * Describes where a level sits: its chapter number, its position, its resource path, a tracking
 * position and a Replace flag. FindOrInitialize returns the config stored under a path in the
 * LevelManagerSettings map, or a new one holding only that path. AssignValuesFrom copies all five
 * fields from another config. Available checks that the path names a TextAsset under TapMatch in
 * Resources.
 */
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model {
    internal class LevelConfig {
        internal int chapterNumber;
        internal int position;
        internal string path;
        // The position the level is tracked under, kept when levels move; Replace marks a level put in another's place.
        internal int TrackingPosition;
        internal bool Replace;

        internal string Path { get { return this.path; } set { this.path = value; } }
        internal int PositionInChapter { get { return this.position; } set { this.position = value; } }
        /// <summary>
        /// The setter stores only the chapter's Number, and the getter looks that number up again
        /// in Chapter.chaptersByNumber.
        /// </summary>
        internal Chapter Chapter { get { return Chapter.chaptersByNumber[this.chapterNumber]; } set { this.chapterNumber = value.Number; } }

        internal static LevelConfig Create() {
            return new LevelConfig();
        }

        /// <summary>
        /// A level's path: its chapter and two-digit position, e.g. 1-01.
        /// </summary>
        internal static string GetPathFor(LevelConfig levelConfig) {
            // The chapter number is not padded, while the position gets at least two digits:
            // chapter 3, position 7 gives 3-07, and position 112 gives 3-112.
            return levelConfig.chapterNumber + "-" + levelConfig.position.ToString("00");
        }

        internal static LevelConfig FindOrInitialize(string path) {
            if (!MonoBehaviorSingleton<LevelManagerSettings>.Instance.levelConfigsMap.TryGetValue(path, out LevelConfig levelConfig)) {
                // A new config is not added to the map, so a later call with the same path builds
                // another one.
                levelConfig = new LevelConfig { path = path };
            }
            return levelConfig;
        }

        internal void AssignValuesFrom(LevelConfig values) {
            this.chapterNumber = values.chapterNumber;
            this.position = values.position;
            this.path = values.path;
            this.TrackingPosition = values.TrackingPosition;
            this.Replace = values.Replace;
        }

        // The level's data ships with the app.
        internal bool Available() {
            return Resources.Load<TextAsset>("TapMatch/" + this.path) != null;
        }

        internal int GetChapterNumber() {
            return this.chapterNumber;
        }

        internal string GetTrackingName() {
            // Uses TrackingPosition rather than position, so chapter 2 tracked at 5 gives
            // Chapter2_Level5.
            return "Chapter" + this.chapterNumber + "_Level" + this.TrackingPosition;
        }
    }
}
