/*
 * Set helpers built on the list extensions; AddRange goes through AddAll, and HashSet.Add skips
 * elements already present.
 */
using System.Collections.Generic;

namespace CalveNor.SyviRex
{
    public static class HashSetExtensions
    {
        public static string AsString<V>(this HashSet<V> l)
        {
            return $"{l.AsString2()}";
        }

        public static void AddRange<V>(this HashSet<V> s, IEnumerable<V> other) => s.AddAll(other);
    }
}
