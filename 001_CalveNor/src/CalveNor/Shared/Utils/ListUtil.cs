/*
 * Declares generic list helpers; EqualItems compares two lists through the ToString text of their
 * items.
 */
using System.Collections.Generic;

namespace CalveNor.Shared.Utils
{
	internal class ListUtil
	{
		public static void Shuffle<T>(IList<T> list)
		{
		}

		public static string ToString<T>(IList<T> list)
		{
			return null;
		}

		public static T GetRandomItem<T>(List<T> list)
		{
			return default(T);
		}

		public static T RemoveRandomItem<T>(List<T> list)
		{
			return default(T);
		}

		public static bool EqualItems<T>(List<T> a, List<T> b) where T : global::System.IComparable
		{
			bool equal;
			// Null lists or unequal counts give false before anything is converted.
			if (a == null || b == null || a.Count != b.Count)
			{
				equal = false;
			}
			else
			{
				// Only each item's ToString text reaches SortAndEqual; the IComparable constraint
				// is not used in this comparison.
				equal = a.ConvertAll<string>((T _a) => _a.ToString()).SortAndEqual(b.ConvertAll<string>((T _b) => _b.ToString()));
			}
			return equal;
		}
	}
}
