using System;
using System.Collections.Generic;
using System.Linq;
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

		/// <summary>
		/// Shows the crossword: a tile per letter cell, rows from the top; cells without a letter are hidden.
		/// </summary>
		public void LoadCrossword(Crossword crossword)
		{
			int w = crossword.width, h = crossword.height;
			SetNumTiles(w, h);
			UI.cellAnchors = new GameObject[w, h];
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					Tile tile = GetTile(x, y);
					char c = crossword.grid[x, h - 1 - y];
					tile.Reset(emptyState);
					tile.gameObject.SetActive(c != 0 && c != '_');
					UI.cellAnchors[w - x - 1, h - y - 1] = tile.gameObject;
				}
			}
			crossword.TileGrid = this;
		}

		/// <summary>
		/// Lays the crossword out and, unless a saved game is restored, lists its words in placedWords with
		/// their places in the grid.
		/// </summary>
		public void PlaceCrosswordIntoGrid(Crossword crossword, bool restoring, List<WordPlacement> PlacedWords)
		{
			LoadCrossword(crossword);
			if (restoring)
				return;
			foreach (WordPlacement wp in crossword.words)
			{
				bool horiz = wp.dir.y == 0;
				int row = crossword.height - 1 - wp.pos.y;
				PlacedWords.Add(new WordPlacement { word = wp.word, pos = wp.pos, dir = wp.dir, horiz = horiz, index = horiz ? wp.pos.x : row, indexOriginal = horiz ? row : wp.pos.x });
			}
		}

		public Tile GetAt(int x, int y) => GetTile(x, y);

		public void VisitCells(Action<Tile> visit)
		{
			foreach (Tile tile in AllTiles)
				visit(tile);
		}

		public List<TileWithPos> GetValuesWithPosition() => AllTilesWithPos.ToList();

	}
}
