/*
 * Tracks a stock of powerups that grows by one gift after each run of solved levels, each run one
 * level longer than the last up to a cap; Newtonsoft serializes its public fields.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace CalveNor.SyviRex {
    [JsonObject(MemberSerialization.OptOut)]
    public class PowerupCountHandler {
        public int numRemaining;
        public int numSolvedSinceLastGift;
        public int currentGiftEvery;

        public void OnNextLevel(Action onNumRemainingChanged, int maxGiftEvery) {
            ++numSolvedSinceLastGift;
            // Example: with currentGiftEvery 2 and maxGiftEvery 4, gifts come at levels 2, 5 and
            // 9, then every 4; a fresh instance, at 0, gives one on the first level.
            if (numSolvedSinceLastGift >= currentGiftEvery) {
                ++numRemaining;
                numSolvedSinceLastGift = 0;

                if (currentGiftEvery < maxGiftEvery) {
                    ++currentGiftEvery;
                }

                onNumRemainingChanged();

                // Saving happens only when a gift is granted.
                Performance.Save();
            }
        }

        public void AddToDebugOptions(string type, DebugOptions.Category cat, Action onNumRemainingChanged) {
            DebugOptions.RegisterOptionsFloat((float x) => {
                // The float from the option is truncated to int.
                numRemaining = (int)x;
                onNumRemainingChanged();
                return numRemaining.ToString();
            }, $"{type} #Remaining", numRemaining, 50, cat: cat, interval: 1);
        }

        public override string ToString() {
            return base.ToString() + $" -- numRemaining={numRemaining},numSolvedSinceLastGift={numSolvedSinceLastGift},currentGiftEvery={currentGiftEvery}";
        }
    }
}
