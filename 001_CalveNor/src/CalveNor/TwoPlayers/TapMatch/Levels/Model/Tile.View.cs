namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
	internal enum CoveringDegreeType
	{
		NONE,
		PARTIAL,
		FULL
	}

	// What a tile's view reads of it.
	internal partial class Tile
	{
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
