/*
 * Runs a Flow puzzle session: it picks the level source for the current difficulty, keeps progress
 * in one StateForDiff object, and saves and restores that object through a state loader. Level,
 * Lines, CurrentLevel and the hint counters read and write its fields, while elapsed time lives in
 * puzzleTimer and is copied in when state is saved or serialized. Start creates the loaders and
 * installs the serialize hooks. It then either starts fresh through IncHintsAndGiveHint or applies
 * the restored state and lays that level out again. Tuning comes from AbController, through
 * FlowDifficulties for per-difficulty Settings and FlowParameters for many single values.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using CalveNor.SyviRex;
using CalveNor.Shared.NPlayers;
using CalveNor.Games.Flow;
using CalveNor.OfflineGames.Flow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DG.Tweening;
using TMPro;
using CalveNor.OfflineGames.Trackings;
using Newtonsoft.Json;
using NaughtyAttributes;

namespace CalveNor.Games.Flow {
    public partial class Flow : LevelControllerExt {
        /// <summary>
        /// Created in Start as a GDriveRemoteConfigFlowLevelLoader when none is assigned;
        /// LoadLevelLoader then sets its csv path and level list.
        /// </summary>
        FlowLevelLoader levelLoader;
        /// <summary>
        /// DeserializeState swaps in a new object here, so every property below reads the restored
        /// values from that moment on.
        /// </summary>
        StateForDiff state = new StateForDiff();
        /// <summary>
        /// Elapsed puzzle time is kept here, not in state; SaveState and SerializeState copy its
        /// milliseconds in, and LoadState copies them back.
        /// </summary>
        [ReadOnly] TimerExcludingAppPauses puzzleTimer = new TimerExcludingAppPauses();
        StateLoader stateLoader;
        Camera mainCamera;

        Timer touchingWrongColorDotTimer;
        Timer lastBulgeOtherTimer;
        CountdownTimer<TimerExcludingAppPauses> stuckCheckTimer;

        const float endBulgeAmount = 1.22f;
        const float endBulgeTimeMultiplier = 2.0f;
        const float endBulgePauseTimeMultiplier = 0.6f;

        /// <summary>
        /// OptOut serializes every public field except the JsonIgnore ones. Lines and the level
        /// travel instead as the strings lines_base64 and currentLevel_base64, which SerializeState
        /// fills and DeserializeState parses.
        /// </summary>
        [JsonObject(MemberSerialization.OptOut)]
        public class StateForDiff {
            public int level;
            public int numHintsRemaining;
            public long timeSoFarOnThisPuzzleMs;
            public int hintsUsed;
            public int numSolvedSinceLastHintGift;
            public int currentExtraHintEvery;

            [JsonIgnore]
            public List<Line> lines;
            [JsonIgnore]
            public FlowLevel currentLevel;
            public string lines_base64;
            public string currentLevel_base64;
        }

        /// <summary>
        /// Each property here forwards to a field of state; TimeSoFarOnThisPuzzle is the one
        /// exception and reads the timer instead.
        /// </summary>
        StateForDiff State => state;
        int Level { get => State.level; set => State.level = value; }
        int NumHintsRemaining { get => State.numHintsRemaining; set => State.numHintsRemaining = value; }
        int HintsUsed { get => State.hintsUsed; set => State.hintsUsed = value; }
        long TimeSoFarOnThisPuzzle => puzzleTimer.GetMs();
        FlowLevel CurrentLevel { get => State.currentLevel; set => State.currentLevel = value; }
        List<Line> Lines { get => State.lines; set => State.lines = value; }
        int CurrentExtraHintEvery { get => State.currentExtraHintEvery; set => State.currentExtraHintEvery = value; }


        /// <summary>
        /// Because the properties read and write the same State fields, the step that brings in an
        /// outside value is the timer copy; the other assignments leave their fields as they are.
        /// </summary>
        void SaveState() {
            // Nothing is recorded until the game counts as loaded and the level loader exists and
            // has finished loading.
            if (!GameManager.IsNowLoaded)
                return;
            if (levelLoader == null)
                return;
            if (!levelLoader.IsLoaded)
                return;

            State.level = Level;
            State.numHintsRemaining = NumHintsRemaining;
            State.hintsUsed = HintsUsed;
            State.timeSoFarOnThisPuzzleMs = TimeSoFarOnThisPuzzle;
            State.lines = Lines;
            State.currentLevel = CurrentLevel;

            State.currentExtraHintEvery = CurrentExtraHintEvery;
        }

        void LoadState() {
            Level = State.level;
            NumHintsRemaining = State.numHintsRemaining;
            HintsUsed = State.hintsUsed;
            // The timer resumes from the saved milliseconds without broadcasting, with always set
            // to true.
            puzzleTimer.SetTimeNoBroadcast(State.timeSoFarOnThisPuzzleMs, always: true);
            Lines = State.lines;
            CurrentLevel = State.currentLevel;
            CurrentExtraHintEvery = State.currentExtraHintEvery;
        }

        /// <summary>
        /// Hooks are installed before Init so they are in place for anything Init triggers. Each
        /// time the level loader finishes, the state loader is given the loaded level number.
        /// The game counts as loaded when Init restored a saved state.
        /// </summary>
        void InitStateLoader() {
            stateLoader.SetSerialize(SerializeState, isModifiable: true);
            stateLoader.SetDeserialize(DeserializeState);
            stateLoader.SerializedPartTokensHandler = OnSerializedPartTokens;
            levelLoader.onLoaded = s => stateLoader.OnLoadLevel(s.level);

            GameManager.IsNowLoaded = stateLoader.Init();
        }

        /// <summary>
        /// Returns null while no level is set, such as before the first LoadLevel. The timer value
        /// and both inner strings are written into State first, so the outer JSON carries the
        /// current lines and level rather than strings left from an earlier save.
        /// </summary>
        string SerializeState() {
            if (CurrentLevel == null) {
                return null;
            }

            State.timeSoFarOnThisPuzzleMs = TimeSoFarOnThisPuzzle;
            State.lines_base64 = JsonUtils.DefaultSerialize(Lines, false, out string serializedLines);
            State.currentLevel_base64 = JsonUtils.DefaultSerialize(CurrentLevel, false, out string serializedCurrentLevel);

            string serialized = JsonUtils.DefaultSerialize(State);
            return serialized;
        }

        /// <summary>
        /// Always reports success; the circle lists are rebuilt here because they are left out of
        /// the JSON.
        /// </summary>
        bool DeserializeState(string serializedStateString) {
            StateForDiff d = JsonUtils.DefaultDeserialize<StateForDiff>(serializedStateString);
            // The parsed object must replace state before Lines and CurrentLevel are set, because
            // those setters write into state; in the other order they would land in the discarded
            // object.
            state = d;

            Lines = JsonUtils.DefaultDeserialize<List<Line>>(d.lines_base64);
            CurrentLevel = JsonUtils.DefaultDeserialize<FlowLevel>(d.currentLevel_base64);

            if (Lines != null) {
                //Compute cached list of circles for each line:
                for (int k = 0; k < Lines.Count; ++k) {
                    Line l = Lines[k];
                    l.circlesList = new List<Image>();
                    List<Tile> localTiles = l.tiles;
                    // Each tile adds its circle and doubleCircle when present; for example, three
                    // tiles that all have a circle, one of them also a doubleCircle, give four
                    // images.
                    for (int i = 0; i < localTiles.Count; ++i) {
                        Tile t = localTiles[i];
                        if (t.circle != null)
                            l.circlesList.Add(t.circle);
                        if (t.doubleCircle != null)
                            l.circlesList.Add(t.doubleCircle);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Caches Camera.main and looks it up again whenever the cached reference compares equal to
        /// null, which in Unity also covers a destroyed camera.
        /// </summary>
        Camera MainCamera {
            get {
                if (mainCamera == null)
                    mainCamera = Camera.main;
                return mainCamera;
            }
        }

        /// <summary>
        /// Per-difficulty hint tuning; DoAbSettingsInit overwrites these inspector values from
        /// FlowDifficulties.
        /// </summary>
        [Serializable]
        public class Settings {
            public int startNumHints;
            public int extraHintEveryInitial;
            public int extraHintEveryMax;
        }

        class PossibleHintInf {
            public int color;
            public int nTiles;
            public int nReplacing;
        }

        /// <summary>
        /// The four unit steps between orthogonally adjacent grid cells, shared by all instances.
        /// </summary>
        public static readonly List<Vector2Int> allDirections = new() { Vector2Int.left, Vector2Int.up, Vector2Int.right, Vector2Int.down };

        /// <summary>
        /// The four objects GetSettings picks from; DoAbSettingsInit may replace extraHardSettings
        /// outright.
        /// </summary>
        [SerializeField, Header("Difficulty")] Settings easySettings;
        [SerializeField] Settings mediumSettings;
        [SerializeField] Settings hardSettings;
        [SerializeField] Settings extraHardSettings;
        
        [SerializeField, Header("Colors")] List<Color> colors;

        [SerializeField, Header("UI")] FlowGrid grid;
        [SerializeField] Image fingerCircle;
        [SerializeField] FlowSequencer sequencer;
        [SerializeField] PowerButton hintButton;
        [SerializeField] JButton reportIssueButton;
        [SerializeField] Canvas canvas;
        /// <summary>
        /// LoadLevel empties every renderer in this list when a level is laid out.
        /// </summary>
        [SerializeField] List<UILineRenderer> lineRenderers;
        [SerializeField] UILineRenderer temporaryClosingRenderer;
        [SerializeField] Color tileDefaultBackground;
        [SerializeField] TextMeshProUGUI debugInfoText;

        [SerializeField, Header("Animations")] ScoreEffect scoreEffect;
        [SerializeField] private float lineCompleteBulgeTime;
        [SerializeField] private float lineCompleteBulgePauseTime;

        [SerializeField, Header("Sound"), FormerlySerializedAs("letterSound")] AudioClip pianoSound;
        [SerializeField] AudioClip winSound;
        [SerializeField] AudioClip rightWordSound;
        [SerializeField] AudioClip repeatWordSound;
        [SerializeField] AudioClip hintSound;

        readonly SoundAscender hintSoundAscender = new ();

        [FormerlySerializedAs("popupWin")] public JTransition nextLevelPopup;

        SmartToast dragToast;
        SmartToast hintToast;
        SmartToast dotDifferentColorToast;
        SmartToast restartToast;

        bool verboseTouchLogging = false;

        Pool<ScoreEffect> scoreEffectPool;

        /// <summary>
        /// Resolves settings for the current Difficulty. Callers read fields straight from the
        /// result, so Difficulty must be one of the four known values, since any other gives null.
        /// </summary>
        Settings GetSettings() {
            return GetSettings(Difficulty);
        }
        
        Settings GetSettings(Difficulty diff) {
            switch (diff) {
                case Difficulty.Easy:
                    return easySettings;
                case Difficulty.Medium:
                    return mediumSettings;
                case Difficulty.Hard:
                    return hardSettings;
                case Difficulty.ExtraHard:
                    return extraHardSettings;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Makes the bad-difficulty event log at most once per Flow instance.
        /// </summary>
        bool reportedBadAbValue = false;

        /// <summary>
        /// Points the level loader at the CSV path and level list for the current difficulty, then
        /// loads lazily. An unknown Difficulty is reported once and treated as Medium;
        /// forceReloadIfAlreadyLoaded goes straight to the loader.
        /// </summary>
        void LoadLevelLoader(bool forceReloadIfAlreadyLoaded) {

            FlowDifficulties d = AbController.Instance.Get<FlowDifficulties>();

            switch (Difficulty) {
                case Difficulty.Easy:
                    levelLoader.csvPath = "Config/flow_easy";
                    levelLoader.list = d.easy.levels;
                    break;
                case Difficulty.Medium:
                    levelLoader.csvPath = "Config/flow_medium";
                    levelLoader.list = d.medium.levels;
                    break;
                case Difficulty.Hard:
                    levelLoader.csvPath = "Config/flow_hard";
                    levelLoader.list = d.hard.levels;
                    break;
                case Difficulty.ExtraHard:
                    levelLoader.csvPath = "Config/flow_extra_hard";
                    levelLoader.list = d.extraHard.levels;
                    break;

                default:
                    if (!reportedBadAbValue) {
                        FirebaseLogger.Instance.LogEvent(FirebaseLogger.Event.BadAbValue, nameof(Flow) + "." + nameof(Difficulty),
                                ((int)Difficulty).ToString());
                        reportedBadAbValue = true;
                    }

                    levelLoader.csvPath = "Config/flow_medium";
                    levelLoader.list = d.medium.levels;
                    break;
            }

            levelLoader.LazyLoadToTargetWithCurrentPath(forceReloadIfAlreadyLoaded);
        }

        public override void Start() {
            if (levelLoader == null) {
                levelLoader = new GDriveRemoteConfigFlowLevelLoader();
            }

            base.Start();

            // IsNowLoaded is read before InitStateLoader assigns it below, so the force flag
            // reflects the value held before this Start.
            LoadLevelLoader(!GameManager.IsNowLoaded);

            // Must exist before InitStateLoader, which installs hooks on both this and the level
            // loader.
            stateLoader = new LevelControllerExtStateLoader(stateManager);
            InitStateLoader();

            // The state loader is told the current level, the restored one if any.
            stateLoader.OnLoadLevel(Level);

            // The pool is built from the scoreEffect template set in the inspector.
            scoreEffectPool = new Pool<ScoreEffect>(scoreEffect);

            UpdateHintButton();

            // A fresh game goes through IncHintsAndGiveHint. Otherwise the saved state is applied,
            // its level is laid out again and a resume event is tracked.
            if (!GameManager.IsNowOrLoaded) {
                IncHintsAndGiveHint();
            } else {
                LoadState();
                // The loader and the level field take the restored number, so that LoadLevel, told
                // not to advance, lays out that same level.
                levelLoader.level = level = Level;
                LoadLevel(needToGetNext: false);

                Track(LevelEventType.LevelResume);
            }

            UpdateRestartButton();
        }
        
        /// <summary>
        /// True only when some line not created by a hint has at least one tile.
        /// </summary>
        public override bool CanRestart() {
            bool have = HaveAnyLinesReally;

            return have;
        }

        protected override void Restart() {
            Restart(doHapticIfDo: true);
        }

        /// <summary>
        /// base.Restart runs first. Then lines are cleared, hints and the extra-hint interval
        /// return to the difficulty's starting values, and the renderers are refreshed. The haptic
        /// fires only when doHapticIfDo is true.
        /// </summary>
        void Restart(bool doHapticIfDo) {
            base.Restart();
            
            ClearLines();
            ResetProgress();
            UpdateLines();

            Track(LevelEventType.LevelRestart);
            if (doHapticIfDo)
                HapticLogger.LogTakeAction(LevelThemes.GetTheme());
        }

        /// <summary>
        /// Hint lines and empty lines don't count; for example, a hint line of three tiles plus an
        /// empty user line gives false.
        /// </summary>
        bool HaveAnyLinesReally => Lines.Any(l => !l.cameFromHint && l.tiles != null && l.tiles.Count > 0);

        /// <summary>
        /// Treats the restart button as a PowerButton. It is greyed only when GreyRestartButton is
        /// on and no user-drawn line has tiles; with the flag off this never greys it.
        /// </summary>
        void UpdateRestartButton() {
            if (restartButton == null)
                return;

            PowerButton pb = (PowerButton)restartButton;

            pb.isGrey = GreyRestartButton && !HaveAnyLinesReally;
        }

        /// <summary>
        /// An inactive button goes to OnInactiveRestartTapped, which does nothing, so only an
        /// active button restarts.
        /// </summary>
        void OnRestartButtonTapped() {
            if (!restartButton.IsActive())
                OnInactiveRestartTapped();
            else
                Restart();
        }

        void OnInactiveRestartTapped() {
        }

        /// <summary>
        /// Hides the button once the level is complete. Glow follows justGotAHint on every call, so
        /// the next call without it turns the glow off.
        /// </summary>
        void UpdateHintButton(bool justGotAHint = false) {
            if (!hintButton)
                return;

            hintButton.count = NumHintsRemaining;
            hintButton.gameObject.SetActive(!isLevelComplete);
            hintButton.shouldGlow = justGotAHint;
        }

        /// <summary>
        /// Uses GetSettings, so both values come from the current difficulty; LoadLevel and Restart
        /// call this.
        /// </summary>
        void ResetProgress() {
            NumHintsRemaining = GetSettings().startNumHints;
            CurrentExtraHintEvery = GetSettings().extraHintEveryInitial;
        }

        //Offsets in the grid are not always multiples of the line thickness, producing a jagged line around the circles when the line thickness is smaller, therefore we calculate this offset midpoint using smaller circles
        Vector3 CalculateCirclePointPosition(float angle, float radius, Vector3 centerPosition) {
            // The angle is in radians, y is negated and the offset is scaled by 100 over the
            // camera's pixel width. Example: angle 0, radius 10 and width 1000 give the center
            // plus (1, 0, 0); a zero radius returns the center unchanged.
            if (radius != 0) {
                return centerPosition + new Vector3(((float)Math.Cos(angle) * radius) * (100f / MainCamera.pixelWidth), ((float)-Math.Sin(angle) * radius) * (100f / MainCamera.pixelWidth), 0);
            } else
            {
                return centerPosition;
            }
        }

        /// <summary>
        /// Goes through the static SoundAscender.Ascend, keyed by this object's runtime type, not
        /// through the hintSoundAscender instance.
        /// </summary>
        void PlayPianoSound(float pitch) {
            SoundAscender.Ascend(this.GetType(), pianoSound, pitch);
        }

        /// <summary>
        /// This and the properties below read FlowParameters from AbController on every access.
        /// Each setter registers a debug override with AddForDebug that holds only that one value
        /// and discards its return value.
        /// </summary>
        bool ShuffleColors {
            get {
                return AbController.Instance.Get<FlowParameters>().ShuffleColors;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { ShuffleColors = value });
            }
        }

        bool HintEveryMaxAdd {
            get {
                return AbController.Instance.Get<FlowParameters>().HintEveryMaxAdd;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { HintEveryMaxAdd = value });
            }
        }

        int HintChoice {
            get {
                return AbController.Instance.Get<FlowParameters>().HintChoice;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { HintChoice = value });
            }
        }

        int PrevChosenSize {
            get {
                return AbController.Instance.Get<FlowParameters>().PrevChosenSize;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { PrevChosenSize = value });
            }
        }

        /// <summary>
        /// Read-only, like ShowRestartButton, ShowRestartToastOnStart, LevelCountLimit and
        /// AltDiffN: these can't set a debug override.
        /// </summary>
        bool GreyRestartButton => AbController.Instance.Get<FlowParameters>().GreyRestartButton;

        bool ShowRestartButton => AbController.Instance.Get<FlowParameters>().ShowRestartButton;

        bool ShowRestartToastOnStart => AbController.Instance.Get<FlowParameters>().ShowRestartToastOnStart;

        int RestartButtonAbValue {
            get {
                return AbController.Instance.Get<FlowParameters>().RestartButtonAbValue;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { RestartButtonAbValue = value });
            }
        }

        int LevelCountLimitAbValue {
            get {
                return AbController.Instance.Get<FlowParameters>().LevelCountLimitAbValue;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { LevelCountLimitAbValue = value });
            }
        }

        public int? LevelCountLimit => AbController.Instance.Get<FlowParameters>().MaxLevel;

        int InBetweenAdsDelay {
            get {
                return AbController.Instance.Get<FlowParameters>().InBetweenAdsDelay;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { InBetweenAdsDelay = value });
            }
        }

        int PreferAlt {
            get { return AbController.Instance.Get<FlowParameters>().PreferAlt; }
            set { _ = AbController.Instance.AddForDebug(new FlowParameters { PreferAlt = value }); }
        }
        int DifficultyCurve {
            get {
                int v = AbController.Instance.Get<FlowParameters>().DifficultyCurve;
                return v;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { DifficultyCurve = value });
            }
        }

        int PreferLargerDim {
            get {
                return AbController.Instance.Get<FlowParameters>().PreferLargerDim;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { PreferLargerDim = value });
            }
        }
        int PreferMorePieces {
            get {
                return AbController.Instance.Get<FlowParameters>().PreferMorePieces;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { PreferMorePieces = value });
            }
        }
        int PreferPiecesMatchDim {
            get {
                return AbController.Instance.Get<FlowParameters>().PreferPiecesMatchDim;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { PreferPiecesMatchDim = value });
            }
        }
        int PreferMaxZigs {
            get {
                return AbController.Instance.Get<FlowParameters>().PreferMaxZigs;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { PreferMaxZigs = value });
            }
        }
        int PreferAvZigs {
            get {
                return AbController.Instance.Get<FlowParameters>().PreferAvZigs;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { PreferAvZigs = value });
            }
        }
        int PreferDimMinusPiecesSmall {
            get {
                int v = AbController.Instance.Get<FlowParameters>().PreferDimMinusPiecesSmall;
                
                return v;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { PreferDimMinusPiecesSmall = value });
            }
        }
        int LineLengthPenalty {
            get {
                return AbController.Instance.Get<FlowParameters>().LineLengthPenalty;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters
                {
                    LineLengthPenalty = value,
                });
            }
        }
        int LoosenedEarlyLimits {
            get {
                return AbController.Instance.Get<FlowParameters>().LoosenedEarlyLimits;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters
                {
                    LoosenedEarlyLimits = value,
                });
            }
        }
        int MaxCandidatesLimit {
            get {
                return AbController.Instance.Get<FlowParameters>().MaxCandidatesLimit;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters
                {
                    MaxCandidatesLimit = value,
                });
            }
        }

        int PiecesLimit {
            get { return AbController.Instance.Get<FlowParameters>().PiecesLimit; }
            set { _ = AbController.Instance.AddForDebug(new FlowParameters { PiecesLimit = value }); }
        }
        int SizeLimit {
            get {
                return AbController.Instance.Get<FlowParameters>().SizeLimit;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { SizeLimit = value });
            }
        }
        int RepeatLastSize {
            get {
                return AbController.Instance.Get<FlowParameters>().RepeatLastSize;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { RepeatLastSize = value });
            }
        }

        int AltDiffAbValue {
            get {
                return AbController.Instance.Get<FlowParameters>().AltDiffAbValue;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { AltDiffAbValue = value });
            }
        }
        int AltDiffN => AbController.Instance.Get<FlowParameters>().AltDiffN;
        int SimilarityScoreAdj {
            get {
                return AbController.Instance.Get<FlowParameters>().SimilarityScoreAdj;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { SimilarityScoreAdj = value });
            }
        }
        int MinSize {
            get {
                return AbController.Instance.Get<FlowParameters>().MinSize;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { MinSize = value });
            }
        }
        int TouchAvoidOverwrite {
            get {
                return AbController.Instance.Get<FlowParameters>().TouchAvoidOverwrite;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters { TouchAvoidOverwrite = value });
            }
        }
        /// <summary>
        /// Stored as an int in FlowParameters; any nonzero value reads as true, and the setter
        /// writes 1 or 0.
        /// </summary>
        bool DoZigsAdj {
            get {
                return AbController.Instance.Get<FlowParameters>().DoZigsAdj != 0;
            }
            set {
                _ = AbController.Instance.AddForDebug(new FlowParameters
                {
                    DoZigsAdj = value ? 1 : 0
                });
            }
        }

        /// <summary>
        /// Copies startNumHints and the first entry of each extra-hint list into the easy, medium
        /// and hard settings objects.
        /// </summary>
        void DoAbSettingsInit() {//Verbose init:
            easySettings.startNumHints = AbController.Instance.Get<FlowDifficulties>().easy.params1.startNumHints;
            easySettings.extraHintEveryInitial = AbController.Instance.Get<FlowDifficulties>().easy.params1.extraHintEveryInitials[0];
            easySettings.extraHintEveryMax = AbController.Instance.Get<FlowDifficulties>().easy.params2.extraHintEveryMaxes[0];

            mediumSettings.startNumHints = AbController.Instance.Get<FlowDifficulties>().medium.params1.startNumHints;
            mediumSettings.extraHintEveryInitial = AbController.Instance.Get<FlowDifficulties>().medium.params1.extraHintEveryInitials[0];
            mediumSettings.extraHintEveryMax = AbController.Instance.Get<FlowDifficulties>().medium.params2.extraHintEveryMaxes[0];

            hardSettings.startNumHints = AbController.Instance.Get<FlowDifficulties>().hard.params1.startNumHints;
            hardSettings.extraHintEveryInitial = AbController.Instance.Get<FlowDifficulties>().hard.params1.extraHintEveryInitials[0];
            hardSettings.extraHintEveryMax = AbController.Instance.Get<FlowDifficulties>().hard.params2.extraHintEveryMaxes[0];

            // Extra-hard settings are swapped only when the current difficulty is ExtraHard.
            if (Difficulty == Difficulty.ExtraHard) {
                // Example: PreferAlt 1 with AltDiffAbValue 3 gives index 0; otherwise Level 7 with
                // AltDiffAbValue 3 gives 1. An index outside 0 to 2 leaves extraHardSettings
                // unchanged.
                int index = PreferAlt == 1 && AltDiffAbValue == 3 ? 0 : Level % AltDiffAbValue;
                
                if (index >= 0 && index < 3) {
                    extraHardSettings = AbController.Instance.Get<FlowDifficulties>().extraHard.additionalParams[index];
                }
            }
        }

        void AddAbSettingsToDebugOptions(DebugOptions.Category settings) {
        }
    }
}
