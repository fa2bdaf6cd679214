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

		public Cell CellAt(int x, int y) => cells[x, y];
	}
}
