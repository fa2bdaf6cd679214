using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
	// The other half of LevelInitializer: what it reads of the tile set and of the board's cells.
	abstract partial class LevelInitializer
	{
		private protected LevelInitializer(TileSet tileSet)
		{
			this.tileSet = tileSet;
			this.iconNumbersPlaceOrder = new List<int>();
			// The icons the set may leave out: a level that uses one of them uses it once.
			this.singleIconNumbers = new HashSet<int>(tileSet.otherIconNumbers);
		}

		// The tiles with a cell next to the given one (not diagonally).
		private IEnumerable<Tile> GetNeighbours(Vector2Int cell)
		{
			return this.level.allTiles.Where((Tile t) => t.Cells.Any((Vector2Int c) => Math.Abs(c.x - cell.x) + Math.Abs(c.y - cell.y) == 1));
		}

		// Room in the stack: fewer icons in it than the level's tray holds.
		private bool HasStackArea(IEnumerable<Vector2Int> cells, List<int> stackIconNumbers, List<Tile> tiles)
		{
			return stackIconNumbers.Count < this.level.MaxStackSize;
		}

		// A cell of the tile that no tile still to be placed covers, while the stack has room for another icon.
		private bool HasFreeCell(IEnumerable<Vector2Int> cells, List<Tile> tiles, int tileTypesCount, int maxStackSize)
		{
			return this.stackIconNumbers.Distinct().Count() < Math.Min(tileTypesCount, maxStackSize + 1)
				&& cells.Any((Vector2Int cell) => !this.tilesToSolve.Any((Tile t) => t.Cells.Contains(cell)));
		}
	}
}
