/*
 * Per-game options for the offline minigames. Each option is a pref in a Model named after the
 * class and keyed by one of the string constants. A setter writes straight to the pref. A getter
 * returns the stored pref, or a default if none has been stored yet. Most defaults require an Ab
 * value of exactly 100, and several also require that water sort has no extra-hard level. The
 * shared Instance is created lazily.
 */
using CalveNor.SyviRex;
using NaughtyAttributes;
using UnityEngine;

namespace CalveNor.OfflineGames.Main;

public partial class MinigameSettings {
                                              
    /// <summary>
    /// This prefs store is assigned only in the Instance initializer, so every option getter and
    /// setter must go through Instance.
    /// </summary>
    private Model model;

    public AbSettings abSettings;

	static private MinigameSettings instance;
	static public MinigameSettings Instance {
		get {
			// Made on first use; its choices live in prefs.
			return instance ??= new MinigameSettings { model = new Model(nameof(MinigameSettings)) };
		}
	}
	public void ReapplyServerOverrides(string newServerOverrides) {}
    
    private const string CHECKERS_TAKES_FORCED = "checkers_takesForced";
    private const string DOTS_BOXES_AUTOCOMPLETE = "dotsBoxes_autocomplete";
    private const string FREECELL_MODERN = "freecell_modern";
    private const string SOLITAIRE_MODERN = "solitaire_modern";
    private const string FREECELL_AUTOMOVE = "freecell_automove";
    private const string LUDO_FOUR_TO_WIN = "ludo_fourToWin";
    private const string WATER_SORT_DIFFICULTY_CURVE = "waterSort_difficultyCurve";

    public static bool PlayedAlready(string gameId) {
        return default;
    }

    public int WaterSortDifficultyCurveAbValueOld { get; private set; }
    public int WaterSortDifficultyCurveAbValueNew { get; private set; }
    
    public int WaterSortDifficultyCurveAbValueNew2 { get; private set; }
    

    /// <summary>
    /// With no stored pref this returns -1.
    /// </summary>
    public int WaterSortDifficultyCurve { get => model.GetPref( WATER_SORT_DIFFICULTY_CURVE, -1 ); set => model.SetPref( WATER_SORT_DIFFICULTY_CURVE, value ); }

    private bool WatersortHasExtraHard { get => GameHasExtraHard( "waterSort" ); }
    

    public bool GameHasExtraHard( string gameId ) {
        return default;
    }

    /// <summary>
    /// All four of these read WaterSortDifficultyCurveAbValueOld, so that one value drives the
    /// defaults for checkers, the card look, dots-and-boxes and Ludo.
    /// </summary>
    public int AbSettingValForCheckersTakesForced { get => WaterSortDifficultyCurveAbValueOld; }
    public int AbSettingValForCardsLook { get => WaterSortDifficultyCurveAbValueOld; }
    public int AbSettingValForDotsBoxesAutocomplete { get => WaterSortDifficultyCurveAbValueOld; }
    
    public int AbSettingValForLudoRequireForToEndToWin { get => WaterSortDifficultyCurveAbValueOld; }

    /// <summary>
    /// Example: with no stored pref, an Ab value of 100 and no extra hard, the default is true. A
    /// value of 99, or extra hard being present, gives false. Once a pref is stored, it is returned
    /// whatever these values are.
    /// </summary>
    public bool DotsBoxesAutocomplete { get => model.GetPref( DOTS_BOXES_AUTOCOMPLETE, !WatersortHasExtraHard && AbSettingValForDotsBoxesAutocomplete == 100 ); set => model.SetPref( DOTS_BOXES_AUTOCOMPLETE, value ); }
    
    public bool CheckersTakesForced { get => model.GetPref(CHECKERS_TAKES_FORCED, !WatersortHasExtraHard && AbSettingValForCheckersTakesForced == 100); set => model.SetPref(CHECKERS_TAKES_FORCED, value); }
    
    public bool FreecellUseModernLook { get => model.GetPref(FREECELL_MODERN, !WatersortHasExtraHard && AbSettingValForCardsLook == 100); set => model.SetPref(FREECELL_MODERN, value); }
    public bool SolitaireUseModernLook { get => model.GetPref(SOLITAIRE_MODERN, !WatersortHasExtraHard && AbSettingValForCardsLook == 100); set => model.SetPref(SOLITAIRE_MODERN, value); }    
    
    /// <summary>
    /// Unlike the defaults above, these two ignore the extra-hard check.
    /// </summary>
    public bool FreecellAutoMove { get => model.GetPref(FREECELL_AUTOMOVE, AbSettingValForDotsBoxesAutocomplete == 100); set => model.SetPref(FREECELL_AUTOMOVE, value); }
    public bool LudoFourToWin { get => model.GetPref(LUDO_FOUR_TO_WIN, AbSettingValForLudoRequireForToEndToWin == 100); set => model.SetPref(LUDO_FOUR_TO_WIN, value); }
    
    public int ShowWordfinderTutorialAbValue { get; }
    public bool ShowWordfinderTutorial { get => ShowWordfinderTutorialAbValue == 100; }
    
    public int FreecellEnableXHardAbValue { get; private set; }
    /// <summary>
    /// The setter changes only the in-memory Ab value (100 or -1) and stores no pref. Because the
    /// getter still needs WatersortHasExtraHard, setting true can read back false.
    /// </summary>
    public bool FreecellEnableXHard { get => FreecellEnableXHardAbValue == 100 && WatersortHasExtraHard; set => FreecellEnableXHardAbValue = value ? 100 : -1; }
    
    public int FlowEnableXHardAbValue { get; set; }
    /// <summary>
    /// This option is read-only; it changes only through FlowEnableXHardAbValue.
    /// </summary>
    public bool FlowEnableXHard { get => FlowEnableXHardAbValue == 100 && WatersortHasExtraHard; }
}
