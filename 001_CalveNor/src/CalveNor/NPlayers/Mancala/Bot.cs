using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CalveNor.NPlayers.Mancala
{
    /// <summary>
    /// The Mancala bot: a minimax over a board of 14 counts (holes[0..12] of the controller, red's mancala at 6, blue's
    /// mancala at 13). The bot plays Blue and maximises Blue's lead.
    /// </summary>
    public class MancalaAi : MonoBehaviour
    {
        /// <summary>
        /// Board is a struct wrapping an array. Copying it copies only the reference, so copies
        /// share one holes array unless a separate array is made.
        /// </summary>
        public struct Board
        {
            public int[] holes;

            public Board(int[] holes)
            {
                this.holes = holes;
            }

            public int this[int index]
            {
                get { return holes[index]; }
                set { holes[index] = value; }
            }

            public Board Clone()
            {
                return new Board((int[])holes.Clone());
            }

            public int GetOpposite(int index)
            {
                return 12 - index;
            }

            public override string ToString()
            {
                return string.Join(" ", holes);
            }
        }

        /// <summary>
        /// Static, so one count is shared by every Bot instance and across games until it is reset.
        /// </summary>
        public static int recursiveCalls;

        public bool InSameSide(int index, Shared.NPlayers.Player player)
        {
            return player == Shared.NPlayers.Player.Red ? index < 6 : index > 6 && index < 13;
        }

        /// <summary>
        /// Sows the seeds of the hole at index (skipping the other side's mancala) on a copy of the board; a last seed
        /// in an empty hole of the own side takes it and the facing seeds; a last seed in the own mancala plays again.
        /// </summary>
        public (Board, Shared.NPlayers.Player) Move(int index, Shared.NPlayers.Player player, Board board)
        {
            Board next = board.Clone();
            int mancala = player == Shared.NPlayers.Player.Red ? 6 : 13;
            int seeds = next[index];
            next[index] = 0;
            while (seeds > 0)
            {
                index = (index + 1) % 14;
                // The other side's mancala (6 + 13 = 19) is skipped.
                if (index == 19 - mancala)
                    continue;
                next[index]++;
                seeds--;
            }

            if (index == mancala)
                return (next, player);

            int opposite = next.GetOpposite(index);
            if (InSameSide(index, player) && next[index] == 1 && next[opposite] > 0)
            {
                next[mancala] += next[opposite] + 1;
                next[index] = 0;
                next[opposite] = 0;
            }
            return (next, player == Shared.NPlayers.Player.Red ? Shared.NPlayers.Player.Blue : Shared.NPlayers.Player.Red);
        }

        /// <summary>
        /// Blue's lead; at the end each side's pits count for their owner.
        /// </summary>
        public int Score(Board board, bool isGameOver)
        {
            int score = board[13] - board[6];
            if (isGameOver)
                for (int i = 0; i < 6; i++)
                    score += board[12 - i] - board[i];
            return score;
        }

        public bool IsGameOver(Board board)
        {
            return board.holes.Take(6).Sum() == 0 || board.holes.Skip(7).Take(6).Sum() == 0;
        }

        /// <summary>
        /// Taking the board by ref avoids copying the struct, and lets this method reassign the
        /// caller's board.
        /// </summary>
        private List<int> GetMoves(ref Board board, Shared.NPlayers.Player player)
        {
            List<int> moves = new List<int>();
            for (int i = 0; i < 13; i++)
                if (InSameSide(i, player) && board[i] > 0)
                    moves.Add(i);
            return moves;
        }

        /// <summary>
        /// Returns a pair of ints. Depth starts at 0 and the search is capped at maxDepth, 5 turns
        /// by default.
        /// </summary>
        public (int, int) MiniMax(Board board, Shared.NPlayers.Player player, int depth = 0, int maxDepth = 5)
        {
            recursiveCalls++;
            bool isGameOver = IsGameOver(board);
            if (isGameOver || depth >= maxDepth)
                return (-1, Score(board, isGameOver));

            bool maximising = player == Shared.NPlayers.Player.Blue;
            (int, int) best = (-1, maximising ? int.MinValue : int.MaxValue);
            foreach (int move in GetMoves(ref board, player))
            {
                (Board next, Shared.NPlayers.Player nextPlayer) = Move(move, player, board);
                int score = MiniMax(next, nextPlayer, depth + 1, maxDepth).Item2;
                if (maximising ? score > best.Item2 : score < best.Item2)
                    best = (move, score);
            }
            return best;
        }

        /// <summary>
        /// Static overload that takes a raw ball-count array instead of a Board and player.
        /// </summary>
        public static List<(int, int)> MiniMax(int[] balls, int maxDepth = 5)
        {
            MancalaAi ai = new MancalaAi();
            Board board = new Board(balls);
            List<(int, int)> moves = new List<(int, int)>();
            foreach (int move in ai.GetMoves(ref board, Shared.NPlayers.Player.Blue))
            {
                (Board next, Shared.NPlayers.Player nextPlayer) = ai.Move(move, Shared.NPlayers.Player.Blue, board);
                moves.Add((move, ai.MiniMax(next, nextPlayer, 1, maxDepth).Item2));
            }
            return moves;
        }

        /// <summary>
        /// The moves with the best score.
        /// </summary>
        public static List<int> MiniMaxIndexes(int[] balls)
        {
            List<(int, int)> moves = MiniMax(balls);
            int best = moves.Max(move => move.Item2);
            return moves.Where(move => move.Item2 == best).Select(move => move.Item1).ToList();
        }

        /// <summary>
        /// Blue's best move on the controller's board, searched depth moves ahead.
        /// </summary>
        public static (int bestMoveIndex, int score) CalculateBestMove(MancalaController controller, int depth)
        {
            int[] balls = controller.holes.Select(hole => hole.itemCount.Value).Append(controller.blueMancala.itemCount.Value).ToArray();
            (int, int) best = MiniMax(balls, depth).OrderByDescending(move => move.Item2).First();
            return (best.Item1, best.Item2);
        }
    }
}
