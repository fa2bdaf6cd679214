namespace CalveNor.TwoPlayers.TapMatch.Levels.Model {
    /// <summary>
    /// Gives a level's chapter, its position within that chapter, and its path.
    /// </summary>
    internal class LevelConfig {
        internal int chapterNumber;
        internal int position;
        internal string path;
    }
}
