using System;
using System.Collections.Generic;

namespace CalveNor.Shared.NPlayers
{
    /// <summary>
    /// Scores of the game shown by the current GameView, by player. The role names read and write
    /// the same entries: PlayerScore is Red, CpuScore Blue, Player2-4Score Green, Yellow and Red2.
    /// </summary>
    internal class Scores
    {
        internal static Scores singleton => GameView.instance.scores;

        /// <summary>
        /// Players who play as one side; a tie with the top score goes to a player of a group.
        /// </summary>
        internal static List<Player[]> groupScores = new List<Player[]>();

        internal int scoreToWin;
        internal Action<Player, float> OnWinner;
        internal Action<GameFinishedState, float> OnWinnerSingle;

        private Dictionary<Player, double> scoresByPlayer = new Dictionary<Player, double>();

        internal double this[Player player]
        {
            get { return scoresByPlayer.TryGetValue(player, out double score) ? score : 0d; }
            set { scoresByPlayer[player] = value; }
        }

        internal double PlayerScore { get { return this[Player.Red]; } set { this[Player.Red] = value; } }
        internal double CpuScore { get { return this[Player.Blue]; } set { this[Player.Blue] = value; } }
        internal double Player2Score { get { return this[Player.Green]; } set { this[Player.Green] = value; } }
        internal double Player3Score { get { return this[Player.Yellow]; } set { this[Player.Yellow] = value; } }
        internal double Player4Score { get { return this[Player.Red2]; } set { this[Player.Red2] = value; } }
    }

    /// <summary>
    /// The players of a game in order, read by position or by player, with their Scores.singleton
    /// score.
    /// </summary>
    internal class PlayerScores
    {
        private List<Player> players;

        internal PlayerScores(IEnumerable<Player> players)
        {
            this.players = new List<Player>(players);
        }

        internal int Length => players.Count;

        internal (Player player, double score) this[int index] => this[players[index]];

        internal (Player player, double score) this[Player player] => (player, Scores.singleton[player]);
    }
}
