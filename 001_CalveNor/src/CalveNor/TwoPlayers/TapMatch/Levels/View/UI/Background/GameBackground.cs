namespace CalveNor.TwoPlayers.TapMatch.Levels.View.UI.Background
{
	internal static class GameBackground
	{
		// The icon number of a plain background tile: it shows no icon.
		internal const int BACKGROUND_TILE_NUMBER = -1;
	}
}
