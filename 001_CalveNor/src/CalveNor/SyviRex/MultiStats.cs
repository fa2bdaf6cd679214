/*
 * Keeps one MinMaxAvDouble per string key. An entry is created on the first value for that key,
 * and each value added is then passed to its Process. Another MultiStats can be merged in key by
 * key. Dump and ToString turn the figures into text, one line per key, with MinMaxAv formatting
 * each entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;

#nullable enable

namespace CalveNor.SyviRex
{
    /// <summary>
    /// when values are added, compares and collects min, max and average, weighted 
    /// </summary>
    public partial class MultiStats
    {
        public Dictionary<string, MinMaxAvDouble> stats = new Dictionary<string, MinMaxAvDouble>();

        public void Add(string key, double val)
        {
            MinMaxAvDouble mm;
            if (!stats.TryGetValue(key, out mm))
            {
                mm = new MinMaxAvDouble();
                // The minimum is seeded with the first value, so it starts from real data and not
                // from the field's default.
                mm.min = val;
                mm.count = 0;
                stats[key] = mm;
            }
            mm.Process(val);
        }
        /// <summary>
        /// When merging, a new key is seeded with the other entry's min, and then the whole entry
        /// is passed to the MinMaxAvDouble overload of Process.
        /// </summary>
        public void Add(MultiStats other)
        {
            foreach (var kvp in other.stats)
            {
                var key = kvp.Key;
                var val = kvp.Value;
                MinMaxAvDouble mm;
                if (!stats.TryGetValue(key, out mm))
                {
                    mm = new MinMaxAvDouble();
                    mm.min = val.min;
                    mm.count = 0;
                    stats[key] = mm;
                }
                mm.Process(val);
            }
        }

        public string Dump(bool eachItemOnSeparateLine = false)
        {
            var d = stats;
            StringBuilder sb1 = new StringBuilder();
            StringBuilder sb2 = new StringBuilder();
            // When the flag is set, entries come in the dictionary's own order; otherwise they are
            // sorted by key.
            IEnumerable<KeyValuePair<string, MinMaxAvDouble>> items = eachItemOnSeparateLine ? (IEnumerable<KeyValuePair<string, MinMaxAvDouble>>)d : d.OrderBy(p => p.Key);
            foreach (var item in items)
            {
                string k = item.Key;
                var mm = item.Value;
                // Entries seen more than once whose min, average and max are all equal go to a
                // first block, prefixed "small:" and formatted with "000". Their sum and units are
                // appended while that block is at most 500 characters long.
                if (mm.min == mm.av && mm.av == mm.max && mm.count > 1)
                {
                    // filter out those that have the same value

                    sb1.AppendLine("small: " + k + ": " + MinMaxAv(mm, "000") + (sb1.Length > 500?"":"\nFull datr: "+ mm.sum+" / "+mm.units));
                    continue;
                }
                // A spread below 0.1 gets five decimals, so small differences stay visible; for
                // example, min 1.02 and max 1.08 print with "0.00000". Entries seen only once fall
                // through to two decimals.
                if (mm.max-mm.min < 1.0/10 && mm.count > 1)
                {
                    sb2.AppendLine(k + ": " + MinMaxAv(mm, "0.00000"));
                    continue;
                }
                Assert.IsTrue(!k.Contains("\n"));
                sb2.AppendLine(k+": " + MinMaxAv(mm, "0.00"));
            }
            // The constant-value block comes first, then the rest, separated by "\n~\n" when the
            // flag is set or by a single newline otherwise.
            return sb1.ToString() + (eachItemOnSeparateLine?"\n~\n": "\n") + sb2.ToString();
        }

        public override string ToString()
        {
            var d = stats;
            StringBuilder sb2 = new StringBuilder();
            // Unlike Dump, this lists every entry sorted by key with two decimals and does no
            // grouping.
            foreach (var item in d.OrderBy(p => p.Key))
            {
                string k = item.Key;
                var mm = item.Value;
                Assert.IsTrue(!k.Contains("\n"));
                sb2.AppendLine(k+": " + MinMaxAv(mm, "0.00"));
            }
            return sb2.ToString();
        }
    }
}
