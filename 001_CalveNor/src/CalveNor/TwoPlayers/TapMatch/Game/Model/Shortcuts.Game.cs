// The game's prefab references, as TileFactory reads them: the tile types a level is made of, by model name.
public static partial class Shortcuts
{
	internal static class Game
	{
		internal static readonly ReferenceFlag[] referenceFlags =
		{
			new ReferenceFlag { prefabName = "Levels.Model.Tile_Variety" },
			new ReferenceFlag { prefabName = "Levels.Model.Tile_Locked" },
		};
	}

	internal class ReferenceFlag
	{
		internal bool isPrimaryRef;

		internal string prefabName;
	}
}
