using UnityEngine;
using CalveNor.SyviRex;

namespace CalveNor.Games.Wordfinder
{
	/// <summary>
	/// Grid of Tiles for a crossword, holding the tile states to use for empty, unfilled and filled
	/// cells.
	/// </summary>
	public class CrosswordGrid : FlexGrid<Tile>
	{
		[Header("Tile States")]
		public TileState emptyState;
		public TileState notFilledState;
		public TileState filledState;

		public void LoadCrossword(Crossword crossword)
		{
		}

	}
}
