/*
 * Converts between tile class full names and short type codes, and creates tile instances from
 * either form. The two static dictionaries are filled lazily on the first lookup, from the game's
 * non-primary reference flags. That means Shortcuts.Game.referenceFlags must already be populated
 * before the first call to NewInstanceByShortType or GetShortType. A short type is the full class
 * name with the Levels.Model "Tile_" prefix removed. The TileHole pair is added on top of those
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalveNor.TwoPlayers.TapMatch.Levels.Model;

namespace CalveNor.TwoPlayers.TapMatch.Game.Model
{
	internal class TileFactory
	{
		private static Dictionary<string, string> shortTypesByType;
		private static Dictionary<string, string> typesByShortType;

		internal static Tile NewInstanceByShortType(string shortType)
		{
			if (typesByShortType == null || typesByShortType.Count == 0)
			{
				InitializeTypeMappings();
			}

			// The indexer throws KeyNotFoundException for a short type that has no mapping; there
			// is no fallback.
			var tileTypeName = typesByShortType[shortType];
			return NewInstance(tileTypeName);
		}

		internal static Tile NewInstance(string name)
		{
			// If the name doesn't resolve, Type.GetType returns null, and Activator.CreateInstance
			// then throws.
			return NewInstance(Type.GetType(name));
		}

		internal static Tile NewInstance(Type type)
		{
			var instance = (Tile) Activator.CreateInstance(type);
			// The instance is named after its runtime class name, not the full namespaced name.
			instance.name = instance.GetType().Name;
			return instance;
		}

		internal static string GetShortType(Tile tile)
		{
			if (shortTypesByType == null || shortTypesByType.Count == 0)
			{
				InitializeTypeMappings();
			}

			var shortType = shortTypesByType[tile.GetType().FullName];
			return shortType;
		}

		private static void InitializeTypeMappings()
		{
			// Each prefab name loses its "Levels.Model." prefix and is rebuilt under the full
			// namespace. Names that don't resolve give null, which IsAssignableFrom rejects, so
			// they drop out of the list.
			var subTiles = Shortcuts.Game.referenceFlags.Where(f => !f.isPrimaryRef)
				.Select(f => f.prefabName.Substring("Levels.Model.".Length))
				.Select(prefabName => Type.GetType($"CalveNor.TwoPlayers.TapMatch.Levels.Model.{prefabName}"))
				.Where(typeof(Tile).IsAssignableFrom);
			shortTypesByType = new Dictionary<string, string>();
			typesByShortType = new Dictionary<string, string>();

			foreach (var subTile in subTiles)
			{
				// The base Tile class has no "Tile_" suffix to strip, so it is skipped.
				if (subTile == typeof(Tile))
				{
					continue;
				}
				var fullName = subTile.FullName;
				// The prefix is removed by length and isn't checked first. For example,
				// "…Levels.Model.Tile_X" becomes "X".
				var shortType = fullName.Remove(0, "CalveNor.TwoPlayers.TapMatch.Levels.Model.Tile_".Length);
				InitializeTypeMapping(shortType, fullName);
			}

			// Added after the loop, so this pair overwrites any earlier entry with the same keys.
			InitializeTypeMapping(TileHole.SHORT_TYPE, TileHole.TYPE);
		}

		private static void InitializeTypeMapping(string shortType, string type)
		{
			// Repeated keys overwrite the earlier entries instead of throwing.
			shortTypesByType[type] = shortType;
			typesByShortType[shortType] = type;
		}
	}
}
