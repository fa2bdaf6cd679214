using CalveNor.NPlayers;

namespace CalveNor.Games.Z048
{
    /// <summary>
    /// What the 2048 logic reads around it: a shared logic with its random generator, the
    /// player's difficulty and the new-tile settings, and a tile forced by debugging.
    /// </summary>
    public class Env
    {
        public static Env Instance = new Env();
        public static (int, int, int v)? debugNextTile;

        public Z048GameLogic gameLogic = new Z048GameLogic(new int[4, 4]);
        public UserProgress userProgress = new UserProgress();
        public Config ConfigHelper = new Config();

        public class UserProgress
        {
            public Shared.NPlayers.Difficulty difficulty = Shared.NPlayers.Difficulty.Medium;
        }

        public class Config
        {
            public NewTileSettings HighTileSpawns = new NewTileSettings { difficulty = Difficulty.normal, fourProb = 0.15f };
        }
    }
}
