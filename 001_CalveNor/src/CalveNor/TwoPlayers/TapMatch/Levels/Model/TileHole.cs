namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
	/// <summary>
	/// A hole in a layer: it holds no icon and is never taken.
	/// </summary>
	internal class TileHole : Tile
	{
		internal const string SHORT_TYPE = "Hole";

		internal const string TYPE = "CalveNor.TwoPlayers.TapMatch.Levels.Model.TileHole";

		internal override void ComputeIsAccessible()
		{
			this.isAccessible = false;
		}
	}
}
