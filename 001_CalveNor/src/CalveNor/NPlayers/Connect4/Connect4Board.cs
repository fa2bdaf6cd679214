namespace CalveNor.NPlayers.Connect4
{
	using System.Collections.Generic;

	/// <summary>
	/// The 7x6 grid of a Connect 4 game. Turn 0 is red, turn 1 blue; each PlayAt drops the current turn's pin into
	/// a column and passes the turn. Cells hold -1 (empty) or the turn that filled them; row 0 is the bottom.
	/// </summary>
	public class Connect4Board
	{
		public const int Columns = 7;
		public const int Rows = 6;

		/// <summary>
		/// Every line of four cells, as (column, row) pairs: rows, columns, then both diagonals. CheckGameEnd answers
		/// a win with the index of its line here.
		/// </summary>
		public static readonly List<(int, int)[]> Lines = MakeLines();

		private readonly int[,] cells = new int[Columns, Rows];
		private readonly int[] heights = new int[Columns];
		private int lastColumn;

		public int Turn { get; private set; }

		public Connect4Board(int firstTurn = 0)
		{
			for (int x = 0; x < Columns; x++)
				for (int y = 0; y < Rows; y++)
					cells[x, y] = -1;
			Turn = firstTurn;
		}

		private Connect4Board(Connect4Board other)
		{
			cells = (int[,])other.cells.Clone();
			heights = (int[])other.heights.Clone();
			lastColumn = other.lastColumn;
			Turn = other.Turn;
		}

		public Connect4Board Clone()
		{
			return new Connect4Board(this);
		}

		public int TilesLeft()
		{
			int left = Columns * Rows;
			foreach (int height in heights)
				left -= height;
			return left;
		}

		/// <summary>
		/// A column can take a pin while it has room and nobody has won.
		/// </summary>
		public bool CanPlay(int column)
		{
			return column >= 0 && column < Columns && heights[column] < Rows && WinningLine() < 0;
		}

		public void PlayAt(int column)
		{
			cells[column, heights[column]++] = Turn;
			lastColumn = column;
			Turn = 1 - Turn;
		}

		/// <summary>
		/// The index of the four in a line, else -2 when the board is full (a draw), else -1 (the game goes on).
		/// </summary>
		public int CheckGameEnd()
		{
			int line = WinningLine();
			if (line >= 0)
				return line;
			return TilesLeft() == 0 ? -2 : -1;
		}

		/// <summary>
		/// The turn that owns the four in a line, or -1.
		/// </summary>
		public int Winner()
		{
			int line = WinningLine();
			return line < 0 ? -1 : this[Lines[line][0]];
		}

		/// <summary>
		/// The cell above the last played column, one-based: (column + 1, height of that column).
		/// </summary>
		public (int, int) InputColumn()
		{
			return (lastColumn + 1, heights[lastColumn]);
		}

		public int this[(int, int) cell] => cells[cell.Item1, cell.Item2];

		private int WinningLine()
		{
			for (int i = 0; i < Lines.Count; i++)
			{
				int owner = this[Lines[i][0]];
				if (owner >= 0 && this[Lines[i][1]] == owner && this[Lines[i][2]] == owner && this[Lines[i][3]] == owner)
					return i;
			}
			return -1;
		}

		private static List<(int, int)[]> MakeLines()
		{
			List<(int, int)[]> lines = new List<(int, int)[]>();
			(int, int)[] directions = { (1, 0), (0, 1), (1, 1), (1, -1) };
			foreach ((int dx, int dy) in directions)
			{
				for (int x = 0; x < Columns; x++)
				{
					for (int y = 0; y < Rows; y++)
					{
						int endX = x + 3 * dx;
						int endY = y + 3 * dy;
						if (endX < 0 || endX >= Columns || endY < 0 || endY >= Rows)
							continue;
						lines.Add(new[] { (x, y), (x + dx, y + dy), (x + 2 * dx, y + 2 * dy), (endX, endY) });
					}
				}
			}
			return lines;
		}
	}
}
