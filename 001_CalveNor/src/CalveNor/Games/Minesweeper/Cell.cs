using System;

namespace CalveNor.Games.Minesweeper
{
	/// <summary>
	/// EMPTY is 0 and the numbers 1..8 follow, so a count of neighbouring mines casts straight to its type.
	/// </summary>
	public enum CellType
	{
		EMPTY = 0,
		ONE,
		TWO,
		THREE,
		FOUR,
		FIVE,
		SIX,
		SEVEN,
		EIGHT,
		MINE,
		FLAG,
		WRONG,
	}

	/// <summary>
	/// One square of the board as the player sees it; a value type, so a changed copy is written back to the grid.
	/// </summary>
	[Serializable]
	public struct Cell
	{
		public int x, y;
		public bool digged, flagged, needsUnflagging;
		public CellType type;

		public Cell(int x, int y)
		{
			this.x = x;
			this.y = y;
			digged = false;
			flagged = false;
			needsUnflagging = false;
			type = CellType.EMPTY;
		}
	}
}
