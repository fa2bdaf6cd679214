using System.Collections.Generic;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
	internal enum CoveringDegreeType
	{
		NONE,
		PARTIAL,
		FULL
	}

	internal struct TilePosition
	{
		internal int m_X;

		internal int m_Y;
	}

	// What a tile's view and the tutorials read of it.
	internal partial class Tile
	{
		// The tile's view, set by the level when it makes it.
		internal UnityEngine.Transform transform;

		internal TilePosition Position
		{
			get
			{
				return new TilePosition { m_X = this.x, m_Y = this.y };
			}
		}

		internal bool IsActive
		{
			get
			{
				return !this.removed;
			}
		}

		internal bool IsTileUsable()
		{
			return this.isAccessible;
		}

		internal int IconNumber
		{
			get
			{
				return this.iconNumber;
			}
		}

		// The tile's place in the tray, -1 while it is not there.
		internal int StackIndex
		{
			get
			{
				return this.level.stack.tiles.IndexOf(this);
			}
		}

		// The half-tile cells the tile covers.
		internal IEnumerable<UnityEngine.Vector2Int> Cells
		{
			get
			{
				for (int dy = 0; dy < Level.TILE_SIZE; dy++)
				{
					for (int dx = 0; dx < Level.TILE_SIZE; dx++)
					{
						yield return new UnityEngine.Vector2Int(this.x + dx, this.y + dy);
					}
				}
			}
		}

		// Back to the first state, as a new level has it.
		internal void Initialize()
		{
			this.Reset();
		}

		// The tag the tile's sounds are found by.
		internal string SoundTag()
		{
			return "icon" + this.iconNumber;
		}

		internal bool IsHole()
		{
			return this is TileHole;
		}

		// Set while the view of a solved tile still plays its way out.
		internal bool markedForBeingDestroyed;

		internal CoveringDegreeType coveringDegree
		{
			get
			{
				return this.isFullyCovered ? CoveringDegreeType.FULL : (this.isAccessible || this.removed ? CoveringDegreeType.NONE : CoveringDegreeType.PARTIAL);
			}
		}

		// Solved in a triple: the tile has left the game.
		internal bool destroyed
		{
			get
			{
				return this._solved;
			}
		}

		internal bool isLargeDefiniteAccessibleRemaining()
		{
			return !this.removed && this.isAccessible;
		}

		// No tile is previewed in this game.
		internal bool IsBeingPreviewed()
		{
			return false;
		}

		internal string Location()
		{
			return this.x + "," + this.y + " layer " + this.layer.index;
		}
	}
}
