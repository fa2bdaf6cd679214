using System.Collections.Generic;

namespace CalveNor.Games.Z048
{
    /// <summary>
    /// The players known to the game, by name, and how a move ended.
    /// </summary>
    public class NGame
    {
        public enum Result
        {
            Notmatching,
            Loser,
            Ongoing,
            Draw,
            Solved
        }

        public static NGame i { get; } = new NGame();

        public PlayerList Players { get; } = new PlayerList();

        public class PlayerList
        {
            readonly Dictionary<string, NPlayer> players = new Dictionary<string, NPlayer>();

            public T Get<T>(string name) where T : NPlayer, new()
            {
                if (!players.TryGetValue(name, out NPlayer player))
                    players[name] = player = new T();
                return (T)player;
            }
        }
    }

    /// <summary>
    /// A player's comfortable difficulty, from 0 (plain) to 1 (hardest board).
    /// </summary>
    public class NPlayer
    {
        public double skill = 0.5;
        public double tolerance = 0.15;

        public bool IsMinimalDifficulty(double d) => d >= skill - tolerance && d <= skill;

        public bool IsTooSimple(double d) => d < skill - tolerance;

        public bool IsTooComplicated(double d) => d > skill + tolerance;
    }
}
