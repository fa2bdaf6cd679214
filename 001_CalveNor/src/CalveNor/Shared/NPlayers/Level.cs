using System.Collections.Generic;

namespace CalveNor.Shared.NPlayers
{
    /// <summary>
    /// Which difficulty curve the level loaders follow for each difficulty.
    /// </summary>
    public class Level
    {
        public static readonly Dictionary<Difficulty, int> difficultyCurve = new Dictionary<Difficulty, int>
        {
            { Difficulty.Easy, 0 },
            { Difficulty.Medium, 1 },
            { Difficulty.Hard, 2 },
        };
    }
}
