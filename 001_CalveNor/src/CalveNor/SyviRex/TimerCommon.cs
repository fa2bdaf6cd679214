/*
 * Sums milliseconds and counts per label through Track and logs the totals, largest first. The
 * Conditional attributes make the compiler drop calls to these methods unless the caller's build
 * defines UNITY_EDITOR, BETA_BUILD or DEVELOPMENT_BUILD.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using UnityEngine;

namespace CalveNor.SyviRex
{
    public static class TimerCommon
    {
        // Total milliseconds and count per prefix, filled by Track.
        private static readonly Dictionary<string, (long totalMs, int count)> times = new Dictionary<string, (long, int)>();
        private static float lastDumpTime;

        [Conditional("UNITY_EDITOR")]
        [Conditional("BETA_BUILD")]
        [Conditional("DEVELOPMENT_BUILD")]
        public static void DumpAllTimes()
        {
            StringBuilder sb = new StringBuilder("Tracked times:\n");
            foreach (KeyValuePair<string, (long totalMs, int count)> kvp in times.OrderByDescending(p => p.Value.totalMs))
                sb.AppendLine($"{kvp.Key}: {kvp.Value.totalMs}ms in {kvp.Value.count} ({kvp.Value.totalMs / kvp.Value.count}ms each)");
            UnityEngine.Debug.Log(sb.ToString());
        }

        [Conditional("UNITY_EDITOR")]
        [Conditional("BETA_BUILD")]
        [Conditional("DEVELOPMENT_BUILD")]
        public static void DumpAllTimesEvery(int ms)
        {
            // unscaledTime is in seconds, hence the factor 1000. Since lastDumpTime starts at 0,
            // the first dump comes once ms have passed since startup.
            if ((Time.unscaledTime - lastDumpTime) * 1000f < ms)
                return;
            lastDumpTime = Time.unscaledTime;
            DumpAllTimes();
        }

        [Conditional("UNITY_EDITOR")]
        [Conditional("BETA_BUILD")]
        [Conditional("DEVELOPMENT_BUILD")]
        public static void Track(string pref, long ms)
        {
            // A new label leaves t at (0, 0), so its first entry becomes (ms, 1).
            times.TryGetValue(pref, out (long totalMs, int count) t);
            times[pref] = (t.totalMs + ms, t.count + 1);
        }
    }
}
