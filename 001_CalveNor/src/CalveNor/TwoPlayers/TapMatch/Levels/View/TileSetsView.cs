/*
 * Singleton index of the level's tile set views, keyed by each tile set's initial level position,
 * with lookups that fall back on the first character of a level path.
 */
using System.Collections.Generic;
using System.Linq;
using CalveNor.TwoPlayers.TapMatch.Levels.Controller;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using CalveNor.Shared.Views;

namespace CalveNor.TwoPlayers.TapMatch.Levels.View
{
    internal class TileSetsView : SingletonBaseView<TileSetsView>
    {
        Dictionary<string, TileSetView> tileSetViewsByLevelPosition;

        internal override void Awake()
        {
            base.Awake();

            this.tileSetViewsByLevelPosition = new Dictionary<string, TileSetView>(ChaptersCreator.AMOUNT_OF_LEVEL_TILE_SETS);
            for (int i = 0; i < ChaptersCreator.AMOUNT_OF_LEVEL_TILE_SETS; i++)
            {
                // Takes the first children of the first child, in sibling order; Add throws if two
                // tile sets share a position.
                TileSetView tileSetsView = this.transform.GetChild(0).GetChild(i).GetComponent<TileSetView>();
                this.tileSetViewsByLevelPosition.Add(tileSetsView.tileSet.initialLevelPosition, tileSetsView);
            }
        }

        /// <summary>
        /// Tries the path's first four characters as a key. Failing that, a first digit of 1 or 2
        /// picks the first view whose key starts with that digit, and anything else gives null. A
        /// path shorter than four characters makes Substring throw.
        /// </summary>
        internal TileSetView GetTileSetView(string levelPath)
        {
            int tileSetLocation = (int)char.GetNumericValue(levelPath[0]);
            if (this.tileSetViewsByLevelPosition.ContainsKey(levelPath.Substring(0, 4)))
            {
                return this.tileSetViewsByLevelPosition[levelPath.Substring(0, 4)];
            }
            else if (tileSetLocation == 1)
            {
                return this.GetFirstChapterTileSetView();
            }
            else if (tileSetLocation == 2)
            {
                return this.GetLastChapterTileSetView();
            }
            return null;
        }

        internal TileSetView GetLastChapterTileSetView()
        {
            return this.tileSetViewsByLevelPosition.Where((kvp) => { return kvp.Key.StartsWith("2"); }).ElementAt(0).Value;
        }

        internal TileSetView GetFirstChapterTileSetView()
        {
            return this.tileSetViewsByLevelPosition.Where((kvp) => { return kvp.Key.StartsWith("1"); }).ElementAt(0).Value;
        }
    }
}
