/*
 * Repeats TileSet's count of level tile sets, read once when the class initializes.
 */
using CalveNor.TwoPlayers.TapMatch.Levels.Model;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Controller
{
	internal static class ChaptersCreator
	{
		internal static readonly int AMOUNT_OF_LEVEL_TILE_SETS = TileSet.AMOUNT_OF_LEVEL_TILE_SETS;
	}
}
