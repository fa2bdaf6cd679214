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
