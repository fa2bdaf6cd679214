using System;
using System.Collections.Generic;
using CalveNor.TwoPlayers.TapMatch.Levels.Model.Jsons;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model {
    internal class Level {
        internal const int ICON_NUMBERS_COUNT = 20;
        internal const int WIDTH = 9;
        internal const int HEIGHT = 11;
        internal const int OVERSCAN = 3;
        internal const int TILE_SIZE = 2;
        internal enum State { Initializing, Running }
        /// <summary>
        /// Only meaningful once finished is true; there are just two outcomes.
        /// </summary>
        internal enum FinishReason { Success, StackIsFull }
        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check, even with no
        /// subscribers.
        /// </summary>
        internal static event Action<Level> OnFinished = _ => { };
        internal int initialRemainingTilesCount { get; private set; }
        internal LevelStack stack { get; private set; }
        internal List<Tile> accessibleTiles { get; private set; }
        internal List<Tile> remainingTiles { get; private set; }
        internal List<Layer> layers { get; private set; }
        /// <summary>
        /// A set, so a tile shared by several lists is held only once here.
        /// </summary>
        internal HashSet<Tile> allTiles { get; private set; }
        internal int overallHeight { get; private set; }
        internal bool finished { get; private set; }
        internal int continuedCount { get; private set; }
        internal FinishReason finishReason { get; private set; }
        internal string path;
        /// <summary>
        /// Unlike the properties above, these fields can be written by any code in the assembly.
        /// </summary>
        internal State state;
        internal LevelJson levelJson;
        internal int reshufflesCount;
        internal int initialTriplesCount;
        internal LevelInitializer levelInitializer;
    }
}
