/*
 * Divides the level numbers into chapters, one per level tile set. Chapters are built once, at
 * type initialization, into a static dictionary keyed 1 to the tile-set count. Each chapter
 * derives its first level number and its level count from its own number, so chapter 1 holds one
 * level more than any later chapter. The total level count is read from the level model on first
 * use and then kept.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
    internal class Chapter
    {
        // One tile set per chapter.
        internal static readonly int CHAPTERS_COUNT = TileSet.AMOUNT_OF_LEVEL_TILE_SETS;
        internal int number { get; private set; }
        internal int Number { get { return this.number; } }
        /// <summary>
        /// Tied to firstLevelNumber: with 10 tile sets, chapter 1 starts at level 1, which is below
        /// 10, so it holds 10 levels; chapter 2 starts at 11 and holds 9, so chapter 3 starts at 11
        /// + 9 = 20.
        /// </summary>
        internal int levelsCount
        {
            get
            {
                return this.firstLevelNumber < TileSet.AMOUNT_OF_LEVEL_TILE_SETS ? TileSet.AMOUNT_OF_LEVEL_TILE_SETS : TileSet.AMOUNT_OF_LEVEL_TILE_SETS - 1;
            }
        }
        internal int firstLevelNumber
        {
            get
            {
                int totalLevelsCount = Chapter.totalLevelsCount;
                // With 10 tile sets, 100 levels and 10 chapters, chapter 1 starts at 1 and chapter
                // 2 at 10+1 = 11, right after the ten levels of chapter 1.
                return this.number == 1 ? 1 : TileSet.AMOUNT_OF_LEVEL_TILE_SETS + 1 + (this.number - 2) * (TileSet.AMOUNT_OF_LEVEL_TILE_SETS - 1);
            }
        }

        internal int totalStarsAmount
        {
            get
            {
                int totalStarsAmount = 0;
                foreach (TileSet tileSet in TileSet.GetAll())
                {
                    totalStarsAmount += Level.AMOUNT_OF_STARS;
                }

                return totalStarsAmount;
            }
        }

        internal static Dictionary<int, Chapter> chaptersByNumber = Enumerable.Range(1, CHAPTERS_COUNT).ToDictionary((int n) => n, (int n) => new Chapter { number = n });
        static int _totalLevelsCount;
        internal static int totalLevelsCount
        {
            get
            {
                // Zero marks the count as not yet read, so a level total of 0 is read again on
                // every call.
                if (Chapter._totalLevelsCount == 0)
                {
                    Chapter._totalLevelsCount = Level.AMOUNT;
                }

                return Chapter._totalLevelsCount;
            }
        }

        internal static Chapter FindByNumber(int number)
        {
            Chapter result = null;
            int levelNumber = -1;
            int totalLevelsAmount = 0;
            while (number > TileSet.GetAll().Count())
            {
                number /= (TileSet.GetAll().Count() - 1);
            }

            while (result == null || result.firstLevelNumber > levelNumber)
            {
                totalLevelsAmount += Level.FindByNumber(Level.Type.STANDARD, number++).chapter.levelsCount;
                result = Chapter.chaptersByNumber[totalLevelsAmount];
                levelNumber++;
            }

            return result;
        }
    }
}
