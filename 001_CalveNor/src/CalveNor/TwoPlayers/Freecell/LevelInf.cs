/*
 * Holds the Freecell level table: one difficulty value and one aces-exposed bit per level, both
 * indexed by level number. The table is read from the player's saved props or, if none is saved,
 * from a bundled binary resource. LevelsOrdered pairs the two into LevelInf records sorted by
 * difficulty.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalveNor.TwoPlayers.Freecell
{
    public struct LevelInf
    {
        public int index;
        public ushort diff;
        public bool aceExposed;

        /// <summary>
        /// index is zero-based, so level 0 prints as Level 1.
        /// </summary>
        public override string ToString() => $"Level { (index + 1)}: {CalveNor.TwoPlayers.Solitaire.Deal.CardDifficultyToString((CalveNor.TwoPlayers.Solitaire.CardDifficulty)diff)}, " +
                                               $"{(aceExposed ? "aces exposed" : "no aces exposed")}";
    }

    public class FreecellLevels
    {
        public List<ushort> levels;
        public System.Collections.BitArray aceExposed;

        List<LevelInf> levelsOrdered;
        public List<LevelInf> LevelsOrdered
        {
            get
            {
                // Built on first read and then cached, so later changes to levels or aceExposed
                // are not seen. OrderBy is stable, so levels of equal difficulty keep their index
                // order.
                if (levelsOrdered == null)
                {
                    levelsOrdered = new List<LevelInf>();
                    for (int i = 0; i < levels.Count; i++)
                        levelsOrdered.Add(new LevelInf { index = i, diff = levels[i], aceExposed = aceExposed.Get(i) });
                    levelsOrdered = levelsOrdered.OrderBy(inf => inf.diff).ToList();
                }
                return levelsOrdered;
            }
        }

        /// <summary>
        /// levelN is the raw level index, not a position in LevelsOrdered.
        /// </summary>
        public bool IsAnyAceExposedAtStart(int levelN) => aceExposed.Get(levelN);

        public static FreecellLevels Load()
        {
            // A saved copy under fcl takes precedence over the bundled asset.
            HelperScript.GetPlayerProp("fcl", out FreecellLevels levels);
            if (levels == null)
            {
                var levFile = UnityEngine.Resources.Load<UnityEngine.TextAsset>("data/freecell_levels/fcl");
                levels = Pelvero.Utils.DeserializeBinary<FreecellLevels>(levFile.bytes);
            }
            return levels;
        }
    }
}
