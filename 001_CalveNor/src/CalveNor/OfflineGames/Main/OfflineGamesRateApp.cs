/*
 * Turns off the rate-app prompt for the offline games: at most zero asks are allowed, and
 * ShouldAskNow always returns false.
 */
using CalveNor.Shared.Models;
using CalveNor.Shared.Views;
using UnityEngine;

namespace CalveNor.OfflineGames.Main;


class OfflineGamesRateApp : RateApp {
    override internal int maxRateCount { get { return 0; } }

    private protected override bool ShouldAskNow() {
        return false;
    }
}
