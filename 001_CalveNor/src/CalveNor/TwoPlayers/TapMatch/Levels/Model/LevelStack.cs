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

		// The layer the tray stands on.
		internal int layerIndex;

		internal Level level;

		/// <summary>
		/// Records a step for the Back power: where the tile came from, what it solved, opened and freed.
		/// </summary>
		internal Entry Push(int layerIndex, int stackLayerIndex, Tile stackedTile, List<Entry.TileState> solvedStates, List<Entry.TileState> lockStates, List<Entry.TileState> nestedStates, Tile solvedTile, UnityEngine.ParticleSystem stackedParticle, UnityEngine.ParticleSystem stackRedoneParticle, Entry previous)
		{
			Entry entry = new Entry { layerIndex = layerIndex, stackLayerIndex = stackLayerIndex, stackedTile = stackedTile, stackedParticle = stackedParticle, stackRedoneParticle = stackRedoneParticle };
			entry.solvedStates = solvedStates ?? entry.solvedStates;
			entry.lockStates = lockStates ?? entry.lockStates;
			entry.nestedStates = nestedStates ?? entry.nestedStates;
			if (solvedTile != null)
			{
				entry.solvedStates.Add(new Entry.TileState { tile = solvedTile, layerIndex = solvedTile.layer.index });
			}
			this.entries.Add(entry);
			return entry;
		}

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
