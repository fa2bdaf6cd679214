namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
	/// <summary>
	/// The plain icon tile: tappable while no live tile of a layer above overlaps it.
	/// </summary>
	internal class Tile_Variety : Tile
	{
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
}
