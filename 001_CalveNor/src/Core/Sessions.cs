using CalveNor.Shared.NPlayers;

namespace Core
{
    /// <summary>
    /// The game session the view is playing.
    /// </summary>
    public static class Sessions
    {
        public class SessionLevel
        {
            public int difficulty;
        }

        /// <summary>
        /// The level as the view started it; Medium when no view runs.
        /// </summary>
        public static SessionLevel Level => new SessionLevel { difficulty = (int)(GameView.instance != null ? GameView.instance.difficulty : Difficulty.Medium) };

        /// <summary>
        /// The score the session started from.
        /// </summary>
        public static int StartCount;
    }
}
