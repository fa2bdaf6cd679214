using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.View
{
	/// <summary>
	/// The level's view as its tile views see it: where the board lies and whether tiles are on their way out.
	/// </summary>
	internal abstract class LevelViewBase : LevelController
	{
		internal bool tileIsBeingDestroyed;

		internal bool destroyingPowerImpactedTiles;

		// The board's top left corner; a tile's x and y count half tiles from it, y downward.
		[SerializeField]
		internal Transform board;

		[SerializeField]
		internal float tileHalfSize;

		internal override bool isAnimating
		{
			get
			{
				return this.tileIsBeingDestroyed || this.destroyingPowerImpactedTiles;
			}
		}

		internal abstract void TileTapped(TileView tileView);
	}
}
