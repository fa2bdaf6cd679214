/*
 * Static registry of the tile sets. Each set holds a position key, three mandatory icon numbers
 * and seven other icon numbers. Sets are looked up by that key or enumerated as a whole. A set's
 * icons list the mandatory numbers first.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
	internal class TileSet
	{
		// One tile set per chapter, named by the path of the level it first appears in.
		static readonly TileSet[] all =
		{
			new TileSet { initialLevelPosition = "1-01", mandatoryIconNumbers = new[] { 0, 1, 2 }, otherIconNumbers = new[] { 3, 4, 5, 6, 7, 8, 9 } },
			new TileSet { initialLevelPosition = "2-01", mandatoryIconNumbers = new[] { 10, 11, 12 }, otherIconNumbers = new[] { 13, 14, 15, 16, 17, 18, 19 } },
		};

		internal static readonly int AMOUNT_OF_LEVEL_TILE_SETS = all.Length;

		/// <summary>
		/// Count returns this shared constant, whatever the set holds.
		/// </summary>
		internal const int AMOUNT_OF_ICON_NUMBERS = Level.ICON_NUMBERS_COUNT;

		internal string initialLevelPosition;

		// Counts are kept per icon number, over the icons of every set.
		internal int Count
		{
			get
			{
				return AMOUNT_OF_ICON_NUMBERS;
			}
		}

		internal int TileTypesCount
		{
			get
			{
				// TileTypesCount is the set's own size, 3 + 7 = 10 for each entry above.
				return this.totalIconsCount;
			}
		}

		internal IEnumerable<int> IconNumbers
		{
			get
			{
				return this.mandatoryIconNumbers.Concat(this.otherIconNumbers);
			}
		}

		internal static IEnumerable<TileSet> GetAll()
		{
			return all;
		}

		internal static TileSet FindByInitialLevelPosition(string initialLevelPosition)
		{
			// First throws InvalidOperationException when no set has the given position, for
			// example "3-01".
			return all.First((TileSet t) => t.initialLevelPosition == initialLevelPosition);
		}

		internal int[] mandatoryIconNumbers;

		internal int[] otherIconNumbers;

		internal int totalIconsCount
		{
			get
			{
				return this.mandatoryIconNumbers.Length + this.otherIconNumbers.Length;
			}
		}
	}
}
