/*
 * Keeps the beta-placements flag in a field and writes every change through to a prefs Model; Load
 * reads it back, with false as the default.
 */
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.OfflineGames.Main;

public class SecretSettings {
    private static readonly string BETA_PLACEMENTS = "betaPlacements";

    private readonly Model model;

    private bool betaPlacements;

    private static SecretSettings instance;
    public static SecretSettings Instance => instance ;

    public bool BetaPlacements {
        // This returns the cached field, so it reflects the last Load or set, not a fresh pref
        // read.
        get => betaPlacements;
        set {
            betaPlacements = value;
            model.SetPref(BETA_PLACEMENTS, value);
        }
    }

    private void Load() {
        betaPlacements = model.GetPref(BETA_PLACEMENTS, false);
    }
}
