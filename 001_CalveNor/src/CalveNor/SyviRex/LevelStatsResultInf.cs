/*
 * Holds running totals from level attempts, serialized with Newtonsoft.Json, and turns them into a
 * readable multi-line summary.
 */
using Newtonsoft.Json;
using UnityEngine;

#nullable enable

namespace CalveNor.SyviRex
{
    [JsonObject(MemberSerialization.OptOut)]
    public class LevelStatsResultInf
    {
        [JsonProperty]
        public long count; // for all locs
        [JsonProperty]
        public long numSucceeded;

        [JsonProperty]
        public double numHintsUsed;
        [JsonProperty]
        public double numUnlocks;
        [JsonProperty]
        public double extraLifesUsed;
        [JsonProperty]
        public double totalTime; // seconds

        public string GetSummary()
        {
            // The success rate is numSucceeded / count as a float, so a count of 0 gives NaN or
            // infinity instead of throwing. Each total is also shown on a log scale, log base 1.33
            // of (1 + value), so 0 maps to 0 and 0.33 hints maps to 1. totalTime uses base 1.2
            // instead.
            return "Total shown: " + count +
                   "\nSucceeded: " + numSucceeded + " [ " + (((float)numSucceeded) / count) + "]" +

                   "\nHintsUsed : " + numHintsUsed + " log:" + Mathf.Log(1 + (float)numHintsUsed, 1.33f) +
                   "\nUnlocks used : " + numUnlocks + " log:" + Mathf.Log(1 + (float)numUnlocks, 1.33f) +
                   "\nExtraLives used : " + extraLifesUsed + " log:" + Mathf.Log(1 + (float)extraLifesUsed, 1.33f) +
                   "\nAttempt duration (sum) : " + totalTime + "s log:" + Mathf.Log(1 + (float)totalTime, 1.2f);
        }
    }
}
