/*
 * Holds one layer of a level: Level's constructor creates it with its index, where 0 lies on top,
 * and fills allTiles, while matrix starts empty and valid starts true.
 */
using System.Collections.Generic;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model {
    internal class Layer {
        internal int index { get; private set; }
        internal Level level { get; private set; }
        internal List<List<Tile>> matrix { get; private set; }
        internal HashSet<Tile> allTiles { get; private set; }
        internal bool valid { get; set; }

        internal Layer(Level level, int index) {
            this.level = level;
            this.index = index;
            this.matrix = new List<List<Tile>>();
            this.allTiles = new HashSet<Tile>();
            this.valid = true;
        }
    }
}
