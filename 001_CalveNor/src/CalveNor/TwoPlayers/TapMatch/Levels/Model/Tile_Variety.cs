using System.Collections.Generic;
using System.Linq;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
	/// <summary>
	/// The plain icon tile: tappable while no live tile of a layer above overlaps it.
	/// </summary>
	internal class Tile_Variety : Tile
	{
		// A tile that changed its icon (isTypeChange) goes back to its rest kind; -1: it has none.
		internal Variety variety = new Variety { restKind = -1 };

		internal bool isTypeChange;

		// The lock tile holding this one, if any.
		internal Tile parent;

		// Taken off the board without being solved.
		internal void ForceRemove()
		{
			if (!this.removed)
			{
				this.removed = true;
			}
		}

		// The icon's renderer on the tile's view.
		internal UnityEngine.SpriteRenderer spriteRenderer
		{
			get
			{
				return this.transform != null ? this.transform.GetComponentInChildren<UnityEngine.SpriteRenderer>() : null;
			}
		}

		internal void ResetColor()
		{
			if (this.spriteRenderer != null)
			{
				this.spriteRenderer.color = UnityEngine.Color.white;
			}
		}

		internal class Variety
		{
			internal int restKind;
		}

		internal override void ComputeIsAccessible()
		{
			int layerIndex = this.level.GetLayerIndex(this.layer);
			this.isAccessible = !this.removed && this.level.GetTiles(this.x, this.y, (Layer l) => this.level.GetLayerIndex(l) < layerIndex).Count == 0;
		}
	}

	internal class Tile_Locked : Tile_Variety
	{
		internal bool isLocked;

		internal override void ComputeIsAccessible()
		{
			base.ComputeIsAccessible();
			this.isAccessible = this.isAccessible && !this.isLocked;
		}
	}

	// Icon tiles told apart by their colour, or by their shape.
	internal class Tile_Color : Tile_Variety
	{
	}

	internal class Tile_Polygon : Tile_Variety
	{
	}

	// A block: solved first by the Complete power.
	internal class Tile_Block : Tile_Variety
	{
	}

	// A lock: it holds the tiles whose parent it is until it opens.
	internal class Tile_Lock : Tile_Variety
	{
		internal void listSurroundingTilesByLockTileId(ref List<Tile_Variety> tiles)
		{
			foreach (Tile_Variety tile in this.level.allTiles.OfType<Tile_Variety>())
			{
				if (tile.parent == this && !tiles.Contains(tile))
				{
					tiles.Add(tile);
				}
			}
		}
	}
}
