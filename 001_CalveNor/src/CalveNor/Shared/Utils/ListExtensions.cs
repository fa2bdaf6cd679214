using System.Collections.Generic;

namespace CalveNor.Shared.Utils
{
    internal static class ListExtensions
    {
        /// <summary>
        /// Sorts both lists in place, then compares them item by item.
        /// </summary>
        internal static bool SortAndEqual(this List<string> a, List<string> b)
        {
            a.Sort();
            b.Sort();
            if (a.Count != b.Count)
                return false;
            for (int i = 0; i < a.Count; i++)
                if (a[i] != b[i])
                    return false;
            return true;
        }
    }
}
