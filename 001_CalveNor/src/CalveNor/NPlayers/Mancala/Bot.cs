using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.NPlayers.Mancala
{
    public class Bot : MonoBehaviour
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
                get { return default; }
                set { }
            }

            public Board Clone()
            {
                return default;
            }

            public int GetOpposite(int index)
            {
                return default;
            }

            public override string ToString()
            {
                return default;
            }
        }

        /// <summary>
        /// Static, so one count is shared by every Bot instance and across games until it is reset.
        /// </summary>
        public static int recursiveCalls;

        public bool InSameSide(int index, Shared.NPlayers.Player player)
        {
            return default;
        }

        public (Board, Shared.NPlayers.Player) Move(int index, Shared.NPlayers.Player player, Board board)
        {
            return default;
        }

        public int Score(Board board, bool isGameOver)
        {
            return default;
        }

        public bool IsGameOver(Board board)
        {
            return default;
        }

        /// <summary>
        /// Taking the board by ref avoids copying the struct, and lets this method reassign the
        /// caller's board.
        /// </summary>
        private List<int> GetMoves(ref Board board, Shared.NPlayers.Player player)
        {
            return default;
        }

        /// <summary>
        /// Returns a pair of ints. Depth starts at 0 and the search is capped at maxDepth, 5 turns
        /// by default.
        /// </summary>
        public (int, int) MiniMax(Board board, Shared.NPlayers.Player player, int depth = 0, int maxDepth = 5)
        {
            return default;
        }

        /// <summary>
        /// Static overload that takes a raw ball-count array instead of a Board and player.
        /// </summary>
        public static List<(int, int)> MiniMax(int[] balls, int maxDepth = 5)
        {
            return default;
        }

        public static List<int> MiniMaxIndexes(int[] balls)
        {
            return default;
        }
    }
}
