using System.Collections.Generic;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
	/// <summary>
	/// The tray: tiles taken from the board that are not yet part of a solved triple, and one entry
	/// per stacked tile for the Back power.
	/// </summary>
	internal class LevelStack
	{
		internal readonly List<Tile> tiles = new List<Tile>();

		internal readonly List<Entry> entries = new List<Entry>();

		internal class Entry
		{
			internal Tile stackedTile;

			internal int stackLayerIndex;

			internal List<TileState> solvedStates = new List<TileState>();

			// The layer the tray stood on when the tile came; the particles its coming and its undoing played.
			internal int layerIndex;

			internal UnityEngine.ParticleSystem stackedParticle;

			internal UnityEngine.ParticleSystem stackRedoneParticle;

			// Locks the step opened and tiles nested in the taken one that it freed.
			internal List<TileState> lockStates = new List<TileState>();

			internal List<TileState> nestedStates = new List<TileState>();

			internal class TileState
			{
				internal Tile tile;

				internal int layerIndex;
			}
		}
	}
}
