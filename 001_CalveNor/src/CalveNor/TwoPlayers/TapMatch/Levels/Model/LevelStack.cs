using System.Collections.Generic;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
	/// <summary>
	/// The tray: tiles taken from the board that are not yet part of a solved triple.
	/// </summary>
	internal class LevelStack
	{
		internal readonly List<Tile> tiles = new List<Tile>();
	}
}
