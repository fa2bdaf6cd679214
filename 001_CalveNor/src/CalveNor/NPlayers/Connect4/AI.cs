namespace CalveNor.NPlayers.Connect4
{
	public class Ai
	{
		private const int WinScore = 1000000;
		internal static readonly int[] ColumnOrder = { 3, 2, 4, 1, 5, 0, 6 };
		private static readonly int[] LineScores = { 0, 1, 4, 16 };

		/// <summary>
		/// Static and stateless, so every position it reads comes through board.
		/// </summary>
		public static int MinMax(int depth, Connect4Board board, bool maximizingPlayer)
		{
			return MinMax(depth, board, maximizingPlayer, int.MinValue, int.MaxValue);
		}

		// Scores are red's (turn 0, the maximizing player); a win counts more the sooner it comes.
		private static int MinMax(int depth, Connect4Board board, bool maximizingPlayer, int alpha, int beta)
		{
			int winner = board.Winner();
			if (winner >= 0)
				return (winner == 0 ? 1 : -1) * (WinScore + depth);
			if (board.TilesLeft() == 0)
				return 0;
			if (depth <= 0)
				return Evaluate(board);

			int best = maximizingPlayer ? int.MinValue : int.MaxValue;
			foreach (int column in ColumnOrder)
			{
				if (!board.CanPlay(column))
					continue;
				Connect4Board child = board.Clone();
				child.PlayAt(column);
				int score = MinMax(depth - 1, child, !maximizingPlayer, alpha, beta);
				if (maximizingPlayer)
				{
					best = System.Math.Max(best, score);
					alpha = System.Math.Max(alpha, score);
				}
				else
				{
					best = System.Math.Min(best, score);
					beta = System.Math.Min(beta, score);
				}
				if (alpha >= beta)
					break;
			}
			return best;
		}

		/// <summary>
		/// Lines that only one side holds, worth more the fuller they are.
		/// </summary>
		private static int Evaluate(Connect4Board board)
		{
			int score = 0;
			foreach ((int, int)[] line in Connect4Board.Lines)
			{
				int red = 0;
				int blue = 0;
				foreach ((int, int) cell in line)
				{
					if (board[cell] == 0)
						red++;
					else if (board[cell] == 1)
						blue++;
				}
				if (blue == 0)
					score += LineScores[red];
				else if (red == 0)
					score -= LineScores[blue];
			}
			return score;
		}
	}

	/// <summary>
	/// The computer's move: a minimax search as deep as the difficulty's level.
	/// </summary>
	public static class MinMaxHelperConnect4
	{
		private static int level;
		private static bool isMinAtBeginning;

		/// <summary>
		/// level is the search depth; with isMinAtBeginning the player to move minimizes red's score (the computer
		/// plays blue).
		/// </summary>
		public static void SetLevelAndIsMinAtBeginning(int level, int maxLevel, bool isMinAtBeginning)
		{
			MinMaxHelperConnect4.level = level;
			MinMaxHelperConnect4.isMinAtBeginning = isMinAtBeginning;
		}

		/// <summary>
		/// The best score for the player to move and the column (Item2) that reaches it.
		/// </summary>
		public static (int, int) ExecMinMax(Connect4Board board)
		{
			int bestScore = isMinAtBeginning ? int.MaxValue : int.MinValue;
			int bestColumn = -1;
			foreach (int column in Ai.ColumnOrder)
			{
				if (!board.CanPlay(column))
					continue;
				Connect4Board child = board.Clone();
				child.PlayAt(column);
				int score = Ai.MinMax(level - 1, child, isMinAtBeginning);
				if (bestColumn < 0 || (isMinAtBeginning ? score < bestScore : score > bestScore))
				{
					bestScore = score;
					bestColumn = column;
				}
			}
			return (bestScore, bestColumn);
		}
	}
}
