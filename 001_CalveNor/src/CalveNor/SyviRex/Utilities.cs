using CalveNor.Shared.NPlayers;

namespace CalveNor.SyviRex
{
    public static class Utilities
    {
        /// <summary>
        /// Whether a level of this difficulty belongs to the set a difficulty curve adds: the curve is the
        /// hardest difficulty it takes, counted from 1 for Easy.
        /// </summary>
        public static bool WasAdded(Difficulty difficulty, int difficultyCurve) => (int)difficulty < difficultyCurve;
    }
}
