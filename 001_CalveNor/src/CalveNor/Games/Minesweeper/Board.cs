namespace CalveNor.Games.Minesweeper
{
	/// <summary>
	/// Where the mines lie: mineCount of the width*height cells, picked at random.
	/// </summary>
	public class Board
	{
		private readonly Cell[,] cells;

		public Board(int width, int height, int mineCount)
		{
			cells = new Cell[width, height];
			for (int x = 0; x < width; x++)
				for (int y = 0; y < height; y++)
					cells[x, y] = new Cell(x, y);

			int placed = 0;
			while (placed < mineCount)
			{
				int x = UnityEngine.Random.Range(0, width);
				int y = UnityEngine.Random.Range(0, height);
				if (cells[x, y].type == CellType.MINE)
					continue;
				cells[x, y].type = CellType.MINE;
				placed++;
			}
		}

		/// <summary>
		/// The mines of a saved board: the cells it holds as mines.
		/// </summary>
		public Board(CalveNor.SyviRex.Grid2D<Cell> saved)
		{
			cells = new Cell[saved.width, saved.height];
			foreach (var ci in saved.All)
				cells[ci.x, ci.y] = new Cell(ci.x, ci.y) { type = ci.data.type == CellType.MINE ? CellType.MINE : CellType.EMPTY };
		}

		public Cell CellAt(int x, int y) => cells[x, y];
	}
}
