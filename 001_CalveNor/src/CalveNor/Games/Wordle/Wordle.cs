/*
 * Runs a word-guessing level: the player types letters into a grid of tile rows and submits each
 * full row to have it scored against a hidden answer. Key taps go through ParseInput to
 * EnterLetter, DeleteLetter or SubmitRow. SubmitRow scores the row, flips its tiles on staggered
 * coroutine timers, and on the last tile either moves to the next row or runs the win flow.
 * Per-difficulty progress lives in a StateForDiff inside a GameState. Restart loads it, SaveState
 * writes the board back into it on pause or exit, and hints spend NumHintsRemaining, which solved
 * puzzles can top up. Awake must run before Start, because Start relies on the rows, pools and
 * toasts that Awake builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using CalveNor.SyviRex;
using UnityEngine;
using TMPro;
using System.Collections;
namespace CalveNor.Games.Wordle
{
    public partial class Wordle : LevelControllerExt
    {
        /// <summary>
        /// Holds one LetterState per tile status. Start picks the dark or light instance into
        /// scheme, which GiveHint uses to test for correct tiles and ParseInput uses to mark typed
        /// tiles as occupied.
        /// </summary>
        [System.Serializable]
        public class ColorScheme
        {
            public LetterState   emptyState;
            public LetterState   occupiedState;
            public LetterState   correctState;
            public LetterState   wrongSpotState;
            public LetterState   incorrectState;
        }

        /// <summary>
        /// Tuning for one difficulty, chosen by GetSettings. startNumHints seeds the hint count,
        /// startHints bounds how long start hints keep the hint button from turning red, and the
        /// two extraHintEvery values set the starting and lowest number of solves needed to earn a
        /// free hint.
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            [Range(0,10)]                         [SerializeField]         public int extraEasiness;
            [Range(0,6)]                          [SerializeField]         public int startHints;
            [Range(0,4)]                          [SerializeField]         public int startNumHints;
            [Range(0,10)]                         [SerializeField]         public int extraHintEveryInitial;
            [Range(0,10)]                         [SerializeField]         public int extraHintEveryMax;
        }

        /// <summary>
        /// Cursor into the grid. rowIndex is the row being typed and columnIndex is the next empty
        /// tile in it. columnIndex equals the word length once the row is full, so CurrentTile must
        /// not be read then.
        /// </summary>
        private int     rowIndex;
        private int     columnIndex;

        /// <summary>
        /// Filled in Awake from child Row components in hierarchy order, inactive ones included.
        /// The last entry also hosts the submit button, and reaching rows.Length after a wrong
        /// guess loses the game.
        /// </summary>
        private Row[]   rows;
        /// <summary>
        /// Answers are drawn from solutions. validWords is every accepted guess: the all_words list
        /// followed by the solutions, so every answer can also be typed.
        /// </summary>
        private string[]                              solutions;
        private string[]                              validWords;
        private WordCommon                            wordCommon;
        private Dictionary <Language, string>         langMap;
        [Header("Language")]
        public bool                                   useLanguageNativeKeyboard = false;

        [Header("States")]
        [SerializeField]                              private         ColorScheme
                                                                              darkScheme                  = null;
        [SerializeField]                              private         ColorScheme
                                                                              lightScheme                 = null;
        /// <summary>
        /// Either darkScheme or lightScheme, set in Start from the dark-mode setting. It is null
        /// until Start runs.
        /// </summary>
        private ColorScheme scheme;
        [Header("UI")]
        [SerializeField]                              private         Keyboard                        keyboard                            = null;
        [SerializeField]                              private         PowerButton                     hintButton                          = null;
        [SerializeField]                              private         SubmitButton                    submitButton                        = null;
        [SerializeField]                              private         ParticleSystem                  correctLetterEffect                 = null;
        [SerializeField]                              private         ParticleSystem                  correctPositionEffect               = null;
        [SerializeField]                              private         ParticleSystem                  incorrectLetterEffect               = null;
        /// <summary>
        /// Flip time of a non-final tile i is initialShowIfCorrectDelay + i *
        /// showIfCorrectStaggering. With these defaults, tile 2 flips at 0.15 + 0.30 = 0.45 s.
        /// </summary>
        [SerializeField]                              private         float                           initialShowIfCorrectDelay           = 0.15f;
        [SerializeField]                              private         float                           showIfCorrectStaggering             = 0.15f;
        /// <summary>
        /// Delay between the winning flip and the win bookkeeping. The win menu then waits a
        /// further 3.3 - popupDelay plus 0.7 seconds, so it appears 4.0 s after the flip.
        /// </summary>
        [SerializeField]                              private         float                           popupDelay                          = 0.75f;
        /// <summary>
        /// Toasts are built in Awake by the ToastFactory on this object and shown by activating
        /// their game object.
        /// </summary>
        private SmartToast                            submitNoLettersToast                            = null;
        private SmartToast                            submitNotFiveLettersToast                       = null;
        private SmartToast                            submitInvalidWordToast                          = null;
        private SmartToast                            shouldSubmitToast                               = null;
        private SmartToast                            cantHintAsAlreadyKnowAllLettersToast            = null;
        private SmartToast                            hintToast                                       = null;

        [Header("Sounds")]
        public AudioClip                                              submitSound                         = null;
        public AudioClip                                              winSound                            = null;
        public AudioClip                                              loseSound                           = null;
        public AudioClip                                              hintSound                           = null;

        /// <summary>
        /// One pool per particle effect. SubmitRow instantiates a clone under the pool's transform
        /// and hands it to Allocate at the tile's position.
        /// </summary>
        private ParticleSystemPool                    correctLetterEffectPool                         = null;
        private ParticleSystemPool                    correctPositionEffectPool                       = null;
        private ParticleSystemPool                    incorrectLetterEffectPool                       = null;

        private bool                                  showReportButton                                = false;

        [Header("Difficulty")]
        [SerializeField]                              private         Settings                        easySettings                        = null;
        [SerializeField]                              private         Settings                        mediumSettings                      = null;
        [SerializeField]                              private         Settings                        hardSettings                        = null;
        /// <summary>
        /// Maps the current difficulty to its Settings. Any value other than Easy or Medium, Hard
        /// included, gets hardSettings.
        /// </summary>
        Settings GetSettings()
        {
            switch(GetDiff()) {
                case Shared.NPlayers.Difficulty.Easy: return easySettings;
                case Shared.NPlayers.Difficulty.Medium: return mediumSettings;
                default: return hardSettings;
            }
        }
        /// <summary>
        /// Same mapping for an explicit difficulty, used when building a fresh state before the
        /// current one exists.
        /// </summary>
        Settings GetSettings(Shared.NPlayers.Difficulty diff)
        {
            switch(diff) {
                case Shared.NPlayers.Difficulty.Easy: return easySettings;
                case Shared.NPlayers.Difficulty.Medium: return mediumSettings;
                default: return hardSettings;
            }
        }

        /// <summary>
        /// Wraps the saved StateForDiff. Restart rebuilds it with the current language and
        /// difficulty before restoring, and state.state stays null until Restart fills it.
        /// </summary>
        private GameState <StateForDiff>              state;
        // keeps track of how long the player has actually been solving the puzzle, excluding times where app was closed or with this puzzle not open.
        private TimerExcludingAppPauses               puzzleTimer                                     = new TimerExcludingAppPauses();
        // keeps track of how long it's been since we've showed the invalid word popup or incorrect letters
        private TimerExcludingAppPauses               timeWaitingToSubmit                             = null;
        private CountdownTimer <TimerExcludingAppPauses>
                                                      stuckCheckTimer                                 = null;
        /// <summary>
        /// True while hintsUsed is at most the difficulty's startHints. While true,
        /// UpdateHintButton never turns the hint button red.
        /// </summary>
        private bool                                  stillShowingStartHints                          = false;

        /// <summary>
        /// Holds the last 10 timers. The win flow calls MarkPuzzleDone on it.
        /// </summary>
        private RollingWindow <Timer>                 recentSubmitTimes                               = null;

        /// <summary>
        /// Serialized progress for one difficulty. OptOut makes Newtonsoft write every public field
        /// unless excluded. Fields such as wordsUsed, numSolved, succeeded and
        /// timeOnPuzzlesSolvedMs come from the WordGameStatistics base. A null word means no puzzle
        /// is in progress, so Restart picks a new one.
        /// </summary>
        [JsonObject(MemberSerialization.OptOut)]
        public class StateForDiff : WordGameStatistics
        {
            public          int                            numHintsRemaining                                   = 1;
            public          int                            hintsUsed                                           = 0;
            public          string                         word;
            public          string                         incorrectHints                          = "";
            public          string                         correctButUnknownPosHints              = "";

            public          bool                           gameIsFinished                                      = false;

            /// <summary>
            /// Solves counted toward the next free hint. GiveHint resets it when a hint other than
            /// the first is spent, and the win flow resets it after granting a hint.
            /// </summary>
            public          int                            numSolvedSinceLastHintGift                          = 0;
            public          long                           timeSoFarOnThisPuzzleMs                             = 0;
            /// <summary>
            /// Number of solves needed per free hint. The settings constructor replaces this 12
            /// with extraHintEveryInitial, and each win lowers it by one down to extraHintEveryMax.
            /// </summary>
            public          int                            currentExtraHintEvery                               = 12;

            /// <summary>
            /// One string per grid row, with a space for each empty tile, written by SaveState.
            /// Restart pads an empty list to 12 entries.
            /// </summary>
            public          List <string>                  rows                                                = null;
            public          int                            rowIndex                                            = 0;
            public          int                            columnIndex                                         = 0;

            /// <summary>
            /// Newtonsoft uses this public parameterless constructor when loading, so any field
            /// missing from saved JSON keeps its initializer value.
            /// </summary>
            public StateForDiff() { }
            /// <summary>
            /// Fresh state for a new player on one difficulty. Hints start at startNumHints and the
            /// gift cadence starts at extraHintEveryInitial.
            /// </summary>
            public StateForDiff(Settings settings)
            {
                numHintsRemaining          = settings.startNumHints;
                hintsUsed                  = 0;
                word = null;
                incorrectHints        = "";
                correctButUnknownPosHints        = "";

                gameIsFinished             = false;
                numSolvedSinceLastHintGift = 0;
                currentExtraHintEvery      = settings.extraHintEveryInitial;
                timeSoFarOnThisPuzzleMs    = 0;

                rows                       = null;
                rowIndex                   = 0;
                columnIndex                = 0;
            }
        }

        /// <summary>
        /// Shorthand for the live state object. Every property below reads and writes through it,
        /// so they are only usable after Restart has set state.state.
        /// </summary>
        private StateForDiff                          State                                               => state.state;
        private int                                   NumHintsRemaining
        {
            get         { return State.numHintsRemaining; }
            set         { State.numHintsRemaining = value; }
        }
        private int                                   HintsUsed
        {
            get         { return State.hintsUsed; }
            set         { State.hintsUsed = value; }
        }
        private string                                Word
        {
            get         { return State.word; }
            set         { State.word = value; }
        }
        private string                                IncorrectHints
        {
            get         { return State.incorrectHints; }
            set         { State.incorrectHints = value; }
        }
        private string                                CorrectButUnknownPosHints
        {
            get         { return State.correctButUnknownPosHints; }
            set         { State.correctButUnknownPosHints = value; }
        }
        /// <summary>
        /// Reads the live pause-excluding timer, not the stored timeSoFarOnThisPuzzleMs field.
        /// SaveState copies this value into that field.
        /// </summary>
        private long                                  TimeSoFarOnThisPuzzle                               => puzzleTimer.ElapsedMilliseconds();
        private int                                   CurrentExtraHintEvery
        {
            get         { return State.currentExtraHintEvery; }
            set         { State.currentExtraHintEvery = value; }
        }

        /// <summary>
        /// The order matters: LoadData must fill solutions and validWords before Restart() reaches
        /// SetupRandomNewWord. Input listeners and scheme are also set before that Restart, so a
        /// restored board can be redrawn. Restart() goes through Restart(true), which tries saved
        /// state first.
        /// </summary>
        public override void Start()
        {
            Restart(LevelInfo.LEVEL_STARTED, null);
            LoadData();

            wordCommon = Page.GetInstance <WordCommon>();
            SetCanTap(false);

            keyboard.onKeyTapped.AddListener(OnKeyTapped);
            hintButton.onTap.AddListener(OnHintClick);
            scheme = GameManager.IsDarkMode() ? darkScheme : lightScheme;
            langMap = new Dictionary <Language, string> {
                { Language.English, "en" },
                { Language.French, "fr" },
                { Language.Spanish, "es" },
            };

            Restart();
        }

        /// <summary>
        /// Only valid while columnIndex is below the row's tile count; on a full row this index
        /// runs past the end of the tiles array.
        /// </summary>
        Tile CurrentTile => rows[rowIndex].tiles[columnIndex];

        /// <summary>
        /// Sets the word language first, because the toast texts, the native keyboard and the word
        /// files all depend on it. Also builds the grid, effect pools and toasts that Start and
        /// Restart expect.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            wordCommon = Page.GetInstance <WordCommon>();
            wordCommon.language = ShellLanguage();
            rows = GetComponentsInChildren <Row>(true);
            correctLetterEffectPool = new ParticleSystemPool(transform, () => Instantiate(correctLetterEffect));
            correctPositionEffectPool = new ParticleSystemPool(transform, () => Instantiate(correctPositionEffect));
            incorrectLetterEffectPool = new ParticleSystemPool(transform, () => Instantiate(incorrectLetterEffect));
            recentSubmitTimes = new RollingWindow <Timer>(10);

            submitNoLettersToast               = GetComponent <ToastFactory>().CreateToast(key: "Submit Field Blank",                     durationSeconds: 1.0f);
            submitNotFiveLettersToast          = GetComponent <ToastFactory>().CreateToast(key: "Need Five Letters",                      durationSeconds: 1.0f);
            submitInvalidWordToast             = GetComponent <ToastFactory>().CreateToast(key: "Not In Word List",                       durationSeconds: 2.0f);
            shouldSubmitToast                  = GetComponent <ToastFactory>().CreateToast(key: "Submit Field Has Letters",               durationSeconds: 2.0f);
            cantHintAsAlreadyKnowAllLettersToast = GetComponent <ToastFactory>().CreateToast(key: "Cant Hint As Already Know All Letters", durationSeconds: 2.0f);
            hintToast                          = GetComponent <ToastFactory>().CreateToast(key: "New Hint",                               durationSeconds: 2.0f);

            // Moves the submit button under the last row, resets its scale, and places it 60 units
            // below that row's origin.
            submitButton.transform.SetParent(rows[rows.Length - 1].transform);

            submitButton.transform.localScale = Vector3.one;
            submitButton.transform.localPosition = new Vector3(0, -60, 0);

            // English refreshes four toast texts. French and Spanish also refresh the two hint
            // toasts, and any other language leaves every text as created. All three listed
            // languages set showReportButton the same way.
            switch(wordCommon.language) {
                case Language.English:
                submitNoLettersToast.UpdateText();
                submitNotFiveLettersToast.UpdateText();
                submitInvalidWordToast.UpdateText();
                shouldSubmitToast.UpdateText();
                showReportButton = GameManager.DebugLogEnabled() || Consts.SHOW_REPORT_BUTTON;
                break;
                case Language.French:
                submitNoLettersToast.UpdateText();
                submitNotFiveLettersToast.UpdateText();
                submitInvalidWordToast.UpdateText();
                shouldSubmitToast.UpdateText();
                cantHintAsAlreadyKnowAllLettersToast.UpdateText();
                hintToast.UpdateText();
                showReportButton = GameManager.DebugLogEnabled() || Consts.SHOW_REPORT_BUTTON;
                break;
                case Language.Spanish:
                submitNoLettersToast.UpdateText();
                submitNotFiveLettersToast.UpdateText();
                submitInvalidWordToast.UpdateText();
                shouldSubmitToast.UpdateText();
                cantHintAsAlreadyKnowAllLettersToast.UpdateText();
                hintToast.UpdateText();
                showReportButton = GameManager.DebugLogEnabled() || Consts.SHOW_REPORT_BUTTON;
                break;
            }

            // In TextMeshPro's input field a characterLimit of 0 means no limit. The field on the
            // first tile is only focused, which opens the device keyboard, on mobile when
            // useLanguageNativeKeyboard is set.
            var inputField = rows[0].tiles[0].GetComponent <KeyCapture>().inputField;
            inputField.characterLimit = 0;
            if(Application.isMobilePlatform && useLanguageNativeKeyboard) {
                inputField.ActivateInputField();
            }

            wordCommon.loadedWordCallback = wordCommon.NowHasLoadedWord;
        }

        /// <summary>
        /// Label is the row index over State.goalNumSteps, plus "+1" right after a hint. For
        /// example, row 2 of 6 gives "2/6 " with a trailing space. The button turns red only on
        /// rows 0 to 2, after start hints are over, and when the incorrect-hint check fails.
        /// </summary>
        private void UpdateHintButton(bool justGotAHint = false)
        {
            hintButton.SetLabel(State.rowIndex + "/" + State.goalNumSteps + " " + (justGotAHint ? "+1" : ""));
            hintButton.SetIsRed(!EnoughOfIncorrectHintsToDefinitelyHaveWordHintIfPlayerIsOnRowIndex(State.rowIndex) && State.rowIndex < 3 && stillShowingStartHints == false);
        }

        /// <summary>
        /// Both conditions are needed: the base level must be underway, and the app must not be
        /// paused, as tracked by puzzleTimer.
        /// </summary>
        private bool IsGameReallyUnderway()
        {
            return puzzleTimer.IsApplicationPaused() == false && IsUnderway();
        }

        public override bool CanRestart()
        {
            return true;
        }

        protected override void Restart()
        {
            Restart(true);
        }

        /// <summary>
        /// Builds a fresh wrapper, optionally restores saved state, and falls back to a new
        /// StateForDiff when nothing was loaded. If a restore yields no word, it calls itself once
        /// with false. That second pass skips the restore, creates a fresh state and picks a word,
        /// so the recursion cannot repeat.
        /// </summary>
        private void Restart(bool loadStateIfAvailable)
        {
            state = new GameState <StateForDiff>(wordCommon.language);
            state.SetDifficulty(GetDiff());
            state.state = null;

            if(loadStateIfAvailable) {
                RestoreState();
            }

            if(State == null) {
                state.state = CreateStateForDiff(GetDiff(), wordCommon.language);
            }

            if(State.rows == null) {
                State.rows = new List <String>();
            }
            // Only an empty list is padded, so a saved list keeps its own length. SaveState writes
            // one entry per grid row and needs at least that many.
            if(State.rows.Count == 0) {
                for(int i = 0; i < 12; i++)     State.rows.Add("");
            }

            if(loadStateIfAvailable && Word == null) {
                UnityEngine.Debug.Log("no state available: restarting");
                Restart(false);
                return;
            }

            // Example: with startHints 2, hintsUsed 2 still counts as showing start hints and 3
            // does not.
            stillShowingStartHints = State.hintsUsed <= GetSettings().startHints;
            submitNoLettersToast.gameObject.SetActive(true);

            // A word survives from saved state. Otherwise a new one is drawn, and this must happen
            // before the board is cleared and redrawn.
            if(Word == null) { SetupRandomNewWord(); }
            ClearBoard();

            GameManager.CloudLoad();

            // Saved progress exists unless the cursor is at the first tile and row 0 is close to
            // empty. In that case the saved rows are replayed by a coroutine once the word lexicon
            // has loaded.
            if(!(State.rowIndex           == 0 && State.columnIndex == 0 &&
                Extensions.IsCloseToEmpty(State.rows[0]))) {
                StartCoroutine(ReloadWhenWordLexiconLoads(State.rowIndex, State.columnIndex));
            }

            StartCoroutine(CheckForStuckedLevel());

            // The level start is logged and timed only when play is really underway, not while the
            // app is paused or the level is inactive.
            if(IsGameReallyUnderway()) { LogLevelStart(); state.startTimeThisAttempt = GameManager.GetCurrentTimeMsEpoch(); }

            // Both timers are created fresh and start paused when play is not underway.
            puzzleTimer                        = new TimerExcludingAppPauses(paused: !IsGameReallyUnderway());

            timeWaitingToSubmit                = new TimerExcludingAppPauses(paused: !IsGameReallyUnderway());
        }

        /// <summary>
        /// Every keyboard tap funnels into ParseInput using the key's text.
        /// </summary>
        void OnKeyTapped(KeyBase key)
        {
            ParseInput(key.Text);
        }

        /// <summary>
        /// Skips work while paused or while the hint screen must abort. Once the hint button is red
        /// its label stops refreshing here until it turns back.
        /// </summary>
        void Update()
        {
            if(puzzleTimer.IsApplicationPaused() || IsHintScreenAbortRequired()) {
                return;
            }

            if(!hintButton.IsRed()) {
                UpdateHintButton();
            }
        }

        /// <summary>
        /// Loads a text resource and splits it into one entry per newline, dropping empty lines so
        /// trailing newlines add no blank words.
        /// </summary>
        private static string[] LoadFile(string filename)
        {
            string[] words = Resources.Load <TextAsset>(filename).ToString()
               .Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries)
               .ToArray();
            return words;
        }

        /// <summary>
        /// Picks the file suffix by language: English uses none, French "_fr", and any other
        /// language "_es". For French this loads valid_words_fr as answers and all_words_fr plus
        /// those answers as guesses.
        /// </summary>
        private void LoadData()
        {
            string suffix = wordCommon.language == Language.English ? "" : wordCommon.language == Language.French ? "_fr" : "_es";

            solutions = LoadFile("valid_words" + suffix);
            List <string> tempValidWords = new List <string>(LoadFile("all_words" + suffix));
            tempValidWords.AddRange(solutions);
            validWords = tempValidWords.ToArray();
        }

        /// <summary>
        /// Draws an answer not yet in wordsUsed. When every solution has been used, the full list
        /// is reused without clearing history. When fewer than 15 unused valid words remain, the
        /// history is cleared. Random.Range with int bounds excludes the upper bound, so the index
        /// always stays inside the array.
        /// </summary>
        private void SetupRandomNewWord()
        {
            string[] solutionsMinusUsed = solutions.Where(word => State.wordsUsed.Contains(word) == false).ToArray();
            string[] validWordsMinusUsed = validWords.Where(word => State.wordsUsed.Contains(word) == false).ToArray();
            if(solutionsMinusUsed.Length == 0) {
                solutionsMinusUsed = solutions;
            }
            if(validWordsMinusUsed.Length < 15) {
                UnityEngine.Debug.Log("need to clear usedWords");
                State.wordsUsed.Clear();
                validWordsMinusUsed = validWords;
            }
            Word = solutionsMinusUsed[UnityEngine.Random.Range(0, solutionsMinusUsed.Length)];
            State.wordsUsed.Add(Word);
            UnityEngine.Debug.Log(Word);
        }

        /// <summary>
        /// Counts the hint in HintsUsed before giving it. OnHintClick calls GiveHint directly and
        /// skips this count.
        /// </summary>
        private void IncHintsAndGiveHint()
        {
            HintsUsed += 1;
            GiveHint();
        }
        /// <summary>
        /// Only the first hint of a state, detected by the count still equalling startNumHints,
        /// keeps the solve streak. Later hints zero numSolved and the gift counter. The hint is
        /// refunded when every tile in the current row is already correct. Otherwise one random
        /// non-correct tile gets the answer's letter at its own index.
        /// </summary>
        private void GiveHint()
        {
            bool firstHint = NumHintsRemaining == GetSettings().startNumHints;
            if(firstHint == false) {
                State.numSolved = 0;
                State.numSolvedSinceLastHintGift = 0;
            }
            NumHintsRemaining -= 1;
            MonkeySounds.instance.PlayOneShot(this.hintSound);

            int remainingLetters = rows[rowIndex].tiles.Count(tile => scheme.correctState.Contains(tile.state) == false);

            if(remainingLetters == 0) {
                cantHintAsAlreadyKnowAllLettersToast.gameObject.SetActive(true);
                NumHintsRemaining += 1;
            }

            else {
                Tile[] remainingTiles = rows[rowIndex].tiles.Where(tile => scheme.correctState.Contains(tile.state) == false).ToArray();
                int index             = UnityEngine.Random.Range(0, remainingTiles.Length);
                Tile tile             = remainingTiles[index];
                tile.SetLetter(Word[tile.i]);

                // levelFactor starts as the level divided by X_LEVELS_TO_MAD, rounded up. When it
                // is 0 on Easy or Medium, the inherited level field is overwritten and levelFactor
                // stays 0.
                int levelFactor = Mathf.CeilToInt(GetLevel() / (float)Consts.X_LEVELS_TO_MAD);
                if(GetDiff() == Shared.NPlayers.Difficulty.Easy && levelFactor == 0)     level = Consts.NUM_LEVELS_WITHOUT_PROGRESS_TRACKER;
                if(GetDiff() == Shared.NPlayers.Difficulty.Medium && levelFactor == 0)   level = Consts.NUM_LEVELS_WITHOUT_PROGRESS_TRACKER + Consts.Y_LEVELS_UNTIL_MEDIUM;
                // From 1 upward, levelFactor gains min(3, level minus X_LEVELS_TO_MAD times
                // levelFactor) minus one. Medium then adds 1 and Hard doubles it.
                if(levelFactor >= 1)     levelFactor += Math.Min(3, GetLevel() - Consts.X_LEVELS_TO_MAD * levelFactor) - 1;
                if(GetDiff() == Shared.NPlayers.Difficulty.Medium)       levelFactor++;
                if(GetDiff() == Shared.NPlayers.Difficulty.Hard)         levelFactor *= 2;
                // Covers Hard and anything above it. Example: a factor of 1 doubled on Hard gives
                // 2, which becomes 2*2-2 = 2 on mobile or 2*4-4 = 4 elsewhere.
                if(GetDiff() >= Shared.NPlayers.Difficulty.Hard)     {
                    if(Application.isMobilePlatform)                         levelFactor = levelFactor * 2 - 2;
                    else                                                     levelFactor = levelFactor * 4 - 4;
                }

                {
                    // Two extra keys are spawned in the keyboard's fixed container, labelled with
                    // the letter at CurrentTile and tracked in liveKeys. Their scale factor is
                    // max(0.94^levelFactor, 0.9): 1.0 at 0, 0.94 at 1, and clamped to 0.9 from 2
                    // upward, since 0.94² is 0.8836.
                    Key newKey = Instantiate(keyboard.keyPrefab.gameObject, keyboard.fixedContainer).GetComponent <Key>();
                    newKey.transform.localScale *= Mathf.Max(Mathf.Pow(0.94f, levelFactor), 0.9f);
                    newKey.SetLetter(CurrentTile.letter);
                    liveKeys.Add(newKey);
                }
                {
                    Key newKey2 = Instantiate(keyboard.keyPrefab.gameObject, keyboard.fixedContainer).GetComponent <Key>();
                    newKey2.transform.localScale *= Mathf.Max(Mathf.Pow(0.94f, levelFactor), 0.9f);
                    newKey2.SetLetter(CurrentTile.letter);
                    liveKeys.Add(newKey2);
                }
            }
        }

        /// <summary>
        /// With no hints left, only the toast is shown and nothing is spent. Otherwise one hint
        /// goes through GiveHint.
        /// </summary>
        public void OnHintClick()
        {
            if(NumHintsRemaining <= 0) {
                hintToast.UpdateText();
                hintToast.gameObject.SetActive(true);
            }

            else {
                GiveHint();
            }
        }

        /// <summary>
        /// Returns null while an undo is in progress or when the keyboard's key is not a Key.
        /// Callers use ?. so those cases simply skip key colouring.
        /// </summary>
        private Key GetKey(char c)
        {
            KeyBase key = null;
            if(UndoController.IsUndoing() == false)     key = keyboard.GetKey(c);
            return key != null && key is Key ? (key as Key) : null;
        }

        /// <summary>
        /// Linear, case-sensitive lookup over all accepted guesses. Typed letters are upper-cased
        /// in ParseInput, so the word lists must use the same case to match.
        /// </summary>
        private bool IsValidWord(string word)
        {
            return validWords.Contains(word);
        }

        private void SetCanSubmit(bool? can)
        {
            keyboard.SetCanSubmit(can);
        }

        /// <summary>
        /// Reads the row from tiles 0 to columnIndex-1. An invalid word only runs introFn at once
        /// (tracking, toast, a 250 ms vibration) and returns with nothing flipped. A valid word is
        /// scored by ScoreGuess into one LetterState per position, locks tapping, and schedules
        /// each tile's effect and flip.
        /// </summary>
        private void SubmitRow(bool areLoadingSavedState = false)
        {
            string row                = "";
            for(int i = 0; i < columnIndex; i++)     row += rows[rowIndex].tiles[i].letter;

            Action introFn           = () => {
                FillTrackingInf(TrackingInfForUpdate(I("Action", I("WordComplete", row)), reachedData: true, level: level));
                GameManager.Track(TrackingParams.CHALLENGE_REACHED, TrackingInfForUpdate(I("Action", I("WordComplete", row)), reachedData: true, level: level), optionalWidgetTrackingParamsType: WidgetTrackingParams.TYPE.MUSIC);
                if(IsValidWord(row) == false) {
                    submitInvalidWordToast.gameObject.SetActive(true);
                    if(Vibration.HasVibrator()) {
                        Vibration.Vibrate(250);
                    }
                }
            };

            if(IsValidWord(row) == false) {
                introFn();
                return;
            }

            Tile[] tiles              = rows[rowIndex].tiles;
            LetterState[] states      = ScoreGuess(row);

            // When replaying a saved finished row, the tiles are overwritten with
            // State.wordIfComplete and set green. This happens only if that word covers every
            // tile.
            if(areLoadingSavedState) {
                if(State.wordIfComplete != null && State.wordIfComplete.Length >= rows[rowIndex].tiles.Length) {
                    for(int i = 0; i < rows[rowIndex].tiles.Length; i++) {
                        rows[rowIndex].tiles[i].SetLetter(State.wordIfComplete[i]);
                        rows[rowIndex].tiles[i].State  = TileState.GREEN;
                    }
                }
            }

            for(int i = 0; i < tiles.Length; i++) {
                tiles[i].SetCanTap(false);
            }
            SetCanTap(false);

            for(int i = 0; i < tiles.Length; i++) {
                Tile tile = tiles[i];
                // tile and l are declared inside the loop body, so each closure below keeps its
                // own tile and letter.
                char l = tile.letter;

                bool lastTile = i == tiles.Length - 1;
                bool secondLastTile = i == tiles.Length - 2;
                // Effects for the last two tiles come after 0.8 s and for the others after 0.5 s.
                // For the last two, the flip is chained after the effect, so those tiles reveal
                // last.
                FnAfterTime fn = new FnAfterTime(lastTile || secondLastTile ? 0.8f : 0.5f, () => {
                    // Effects are skipped entirely on low-memory devices. The correct-position
                    // effect is also skipped on Hard and above when the hardware hint reports a
                    // weak device.
                    if(GameManager.LowMemoryConsumer() == false) {
                        foreach(ParticleSystem effect in ShouldShowEffect(l, tile, i, areLoadingSavedState)) {
                            if(effect == correctLetterEffect) {
                                ParticleSystem particleSystemClone = Instantiate(correctLetterEffect.gameObject, correctLetterEffectPool.transform).GetComponent <ParticleSystem>();
                                correctLetterEffectPool.Allocate(particleSystemClone, tile.transform.position);
                            } else if(effect == correctPositionEffect && (GetDiff() < Shared.NPlayers.Difficulty.Hard || GameManager.LowHardwareHint() == false)) {
                                ParticleSystem particleSystemClone = Instantiate(correctPositionEffect.gameObject, correctPositionEffectPool.transform).GetComponent <ParticleSystem>();
                                correctPositionEffectPool.Allocate(particleSystemClone, tile.transform.position);
                            } else if(effect == incorrectLetterEffect) {
                                ParticleSystem particleSystemClone = Instantiate(incorrectLetterEffect.gameObject, incorrectLetterEffectPool.transform).GetComponent <ParticleSystem>();
                                incorrectLetterEffectPool.Allocate(particleSystemClone, tile.transform.position);
                            }
                        }
                    }
                });

                // Reveals one tile and its keyboard key. Sound and vibration happen only for live
                // submissions, not replays. Only the last tile goes on to decide the row's
                // outcome.
                void Flip()
                {
                    if(areLoadingSavedState == false) {
                        MonkeySounds.instance.PlayOneShot(submitSound);
                        if(Vibration.HasVibrator()) {
                            Vibration.VibratePop();
                        }
                    }

                    SetCanSubmit(false);
                    tile.SetState(states[tile.i]);
                    GetKey(l)?.SetState(states[tile.i]);
                    if(lastTile == false) {
                        return;
                    }
                    // A wrong guess moves on to the next row; after the last row the game is lost.
                    if(row != Word) {
                        // Moves the cursor to the start of the next row. Running out of rows
                        // loses, but only for a live submission, so replaying saved rows never
                        // triggers Lose.
                        rowIndex += 1;
                        columnIndex = 0;
                        SetCanTap(true);
                        if(rowIndex == rows.Length && areLoadingSavedState == false) {
                            Lose();
                        }
                        return;
                    }

                    // The win flow runs only for live play. Tracking runs immediately, the stats
                    // run after popupDelay, and CloudSave happens before either is scheduled.
                    if(areLoadingSavedState == false) {
                        Action dashLevelDone = () => {
                            FillTrackingInf(TrackingInfForLevelDone(LevelInfo.COMPLETED, state: StateForDiff.levels, moreInf: I("Action", I("WordSet", row) + I("ResultCommandLine", "SolvedTheWord " + quickWord))));
                            GameManager.Track(TrackingParams.LEVEL_DONE, TrackingInfForLevelDone(LevelInfo.COMPLETED, state: StateForDiff.levels, moreInf: I("Action", I("WordSet", row) + I("ResultCommandLine", "SolvedTheWord " + quickWord))));
                            LogLevelSolved();
                        };
                        Action levelDoneButStillWaitingToShowWinPage = () => {
                            UpdateStats(true);
                            puzzleTimer.End();
                            State.timeOnPuzzlesSolvedMs += TimeSoFarOnThisPuzzle;
                            FillTrackingInf(TrackingInfForUpdate(I("Action", I("WordSet", row) + I("ResultCommandLine", "SolvedTheWord " + quickWord)), reachedData: true, moreInf: Consts.LEVEL, level: LevelIndex.LEVEL_1));
                            GameManager.Track(TrackingParams.CHALLENGE_REACHED, TrackingInfForUpdate(I("Action", I("WordSet", row) + I("ResultCommandLine", "SolvedTheWord " + quickWord)), reachedData: true, moreInf: Consts.LEVEL, level: LevelIndex.LEVEL_1));
                            IncSolved();
                            State.restartedAtLeastOnce = false;
                            // Each win lowers the gift cadence by one. Example with max 5: 8
                            // becomes 7, the counter advances, and a hint is granted when it
                            // reaches 7. A value dropping below the max is reset to the max, and
                            // on that solve the counter does not advance.
                            CurrentExtraHintEvery = CurrentExtraHintEvery - 1;
                            if(CurrentExtraHintEvery < GetSettings().extraHintEveryMax) {
                                CurrentExtraHintEvery = GetSettings().extraHintEveryMax;
                            }
                            else {
                                State.numSolvedSinceLastHintGift += 1;
                                if(State.numSolvedSinceLastHintGift >= CurrentExtraHintEvery) {
                                    NumHintsRemaining += 1;
                                    State.numSolvedSinceLastHintGift = 0;
                                }
                            }
                            // Clearing Word marks the puzzle as consumed, so the Restart triggered
                            // by the win menu draws a new answer instead of restoring this one.
                            Word                   = null;
                            State.gameIsFinished   = true;
                            recentSubmitTimes.MarkPuzzleDone();

                            // Waits 0.7 s, then calls Victory and opens the win menu with the
                            // formatted solve time. Closing the menu restarts with a new word.
                            Action pauseForAbit = () => {
                                FnAfterTime showWinMenu = new FnAfterTime(0.7f,() => {
                                    Victory();
                                    new MenuDefaultVerticalMini <NoneSelected, Action>(
                                        context: this,
                                        promptWords: I("ToWin", TimerExcludingAppPauses.FormatMsDuration(TimeSoFarOnThisPuzzle)),
                                        jungleLearningDims: false,
                                        menuWidth: 700,
                                        showEndPartyGif: true,

                                        speed: this.GetCircleSpeedReward(),
                                        cannotChangeName: true, cannotCoverBanner: true, cannotPlayAgain: true, cannotChangePackage: true,
                                        levelJustFinished: StateForDiff.levels,
                                        causedMadness: CurrentExtraHintEvery == 5 && GetSettings().startHints < 5 && GetSettings().extraHintEveryMax < 5,
                                        cannotGiveFullEps: false
                                    ).Then(_ => Restart());
                                    GameManager.Track(TrackingParams.MINI_GAME_END);
                                });
                                StartCoroutine(showWinMenu.ToIE());
                            };
                            // Pings scale with the inverse of the average time per solved puzzle,
                            // in milliseconds. Example: 240000 ms over 2 successes averages
                            // 120000, and ceil(30 / 120000) gives 1. The rare-case branch uses 60
                            // instead of 30.
                            int trackPingTimes = (int)Mathf.Ceil(30 / (State.timeOnPuzzlesSolvedMs / (float)State.succeeded));
                            if(NewAndPreUsableDataPair.RareCases.Contains(GameManager.GetBaseKeyTasteOrDefaultIfNone())) {
                                trackPingTimes = (int)Mathf.Ceil(60 / (State.timeOnPuzzlesSolvedMs / (float)State.succeeded));
                            }
                            float slowPingUntilMins     = 7;
                            // Medium doubles the ping count and extends the slow-ping window from
                            // 7 to 12 minutes. Hard doubles it and extends the window to 17
                            // minutes.
                            if(GetDiff() == Shared.NPlayers.Difficulty.Medium) {
                                trackPingTimes *= 2;
                                slowPingUntilMins += 5;
                            }
                            if(GetDiff() == Shared.NPlayers.Difficulty.Hard) {
                                trackPingTimes *= 2;
                                slowPingUntilMins += 10;
                            }

                            int pingsForSlowPingUntil = (int)Mathf.Ceil(slowPingUntilMins * 60 / (State.timeOnPuzzlesSolvedMs / (float)State.succeeded));

                            // Allows at most 16 pings in total. Slow pings fire every three times
                            // the base ping count.
                            StartCoroutine(IntPingTracking(
                                               maxNumPings: 8 + 7 + 1, trackPingTimes5MinMult: 1.25f,
                                               slowPingEvery: trackPingTimes * 3, slowPingUntil: pingsForSlowPingUntil,
                                               givenState: state.state, oldMonkeyCoins: state.earliestMonkeyCoins));
                            // Scheduled after popupDelay has already passed, so 3.3 - popupDelay
                            // here lands the pause 3.3 s after the winning flip.
                            StartCoroutine(pauseForAbit.ThenAfterTime(3.3f - popupDelay).ToIE());
                        };

                        // Sends two scaled tracking values only after more than 5 successes, and
                        // only outside debug logging or in release builds. One value is based on
                        // hints with divisor 3, the other on seconds per puzzle with divisor 600.
                        if(Consts.USE_M_SQUARED && State.succeeded > 5 && GameManager.DebugLogDisabledOrRelease()) {
                            GameManager.Track(Consts.M_SQUARED_ACTION_ID, TrackingInfForM2((1 - GameManager.WeightBetweenScale2(state: State, normalizedTrackingFeature: UxpUtils.NUM_HINTS_TRACKING_FEATURE, divisor: 3)) * 100, afterOpenThisBuild: false), null, optionalWidgetTrackingParamsType: WidgetTrackingParams.TYPE.POST);
                            GameManager.Track(Consts.M_SQUARED_ACTION_ID, TrackingInfForM2((1 - GameManager.WeightBetweenScale2(state: State, normalizedTrackingFeature: UxpUtils.SECONDS_PER_PUZZLE_TRACKING_FEATURE, divisor: 600)) * 100, afterOpenThisBuild: false), null, optionalWidgetTrackingParamsType: WidgetTrackingParams.TYPE.POST);
                        }

                        GameManager.CloudSave();

                        StartCoroutine(levelDoneButStillWaitingToShowWinPage.ThenAfterTime(warnIfLagAboveMs: 8, delay: popupDelay).ToIE());
                        StartCoroutine(dashLevelDone.ThenAfterTime(warnIfLagAboveMs: 11, delay: 0).ToIE());
                    }
                }

                if(lastTile == false && secondLastTile == false) {
                    StartCoroutine(fn.ToIE());
                    StartCoroutine(Helpers.ExecuteAfterTime(Flip, initialShowIfCorrectDelay + i * showIfCorrectStaggering));
                }
                else {
                    StartCoroutine(fn.Then(_ => Flip()).ToIE());
                }
            }

            // Three seconds after submitting, the model's tracked action line is set to its
            // before-finish marker.
            StartCoroutine(new FnAfterTime(3, delegate () {
                model.trackActionCommandLine = "BEFORE_FINISHED_SUBMIT_ROW";
            }).ToIE());

            // For valid rows, introFn runs here once, after all flips. With 5 tiles and the
            // defaults that is 5*0.15 + 0.15 + 0.5 = 1.4 s. Its toast branch does not fire,
            // because the word already passed IsValidWord.
            StartCoroutine(introFn.ThenAfterTime(warnIfLagAboveMs: 8, delay: tiles.Length * showIfCorrectStaggering + initialShowIfCorrectDelay + 0.5f, isUnreliable: true).ToIE());
        }

        /// <summary>
        /// Adds one to succeeded or failed on the current state object.
        /// </summary>
        private void UpdateStats(bool succeeded)
        {
            StateForDiff state = State;
            Action<StateForDiff> increment = stats => {
                if(succeeded) {
                    stats.succeeded += 1;
                } else {
                    stats.failed += 1;
                }
            };
            increment(state);
        }

        /// <summary>
        /// Does nothing at the start of a row. Otherwise it steps back and writes '\0', the empty
        /// marker that SaveState and CanSubmit both test for.
        /// </summary>
        private void DeleteLetter()
        {
            if(columnIndex == 0) return;
            columnIndex -= 1;
            CurrentTile.SetLetter('\0');
            SetCanSubmit(CanSubmit());
        }

        /// <summary>
        /// True when the tile at the cursor is empty. It indexes at columnIndex, so the cursor must
        /// be inside the row when this is called.
        /// </summary>
        private bool CanSubmit()
        {
            return rows[rowIndex].tiles[columnIndex].letter == '\0';
        }

        /// <summary>
        /// Shows or hides the submit button using the same empty-tile test as CanSubmit.
        /// </summary>
        private void UpdateSubmitButton()
        {
            submitButton.gameObject.SetActive(CanSubmit());
        }

        /// <summary>
        /// Returns false without changes once the row is full. Example with a 5-letter word: typing
        /// at column 4 fills the last tile, enables submit and moves the cursor to 5, after which
        /// further letters are refused.
        /// </summary>
        private bool EnterLetter(char c)
        {
            // already full
            if(columnIndex == Word.Length) {
                return false;
            }

            CurrentTile.SetLetter(c);
            // full now
            if(columnIndex == Word.Length - 1) {
                SetCanSubmit(true);
            }

            else {
                SetCanSubmit(false);
            }

            columnIndex += 1;
            return true;
        }

        /// <summary>
        /// Writes the inherited canTap flag that gates tile taps.
        /// </summary>
        public void SetCanTap(bool newValue)
        {
            canTap = newValue;
        }

        /// <summary>
        /// Only the first character counts, upper-cased, so the key text must be non-empty. Submit
        /// shows the blank toast at column 0, shows the too-short toast for a partial row, and
        /// otherwise submits the row.
        /// </summary>
        private void ParseInput(string value)
        {
            char c = value.ToUpper().ToCharArray()[0];
            // enter
            if(c == wordCommon.submitChar) {
                if(columnIndex == 0) {
                    submitNoLettersToast.gameObject.SetActive(true);
                }

                else if(columnIndex < Word.Length) {
                    submitNotFiveLettersToast.gameObject.SetActive(true);
                }

                else {
                    SubmitRow();
                }
                return;
            }
            // backspace
            if(c == wordCommon.backspaceChar) {
                DeleteLetter();
                return;
            }

            // A character from a live key tapped within the last second, outside an undo, is
            // entered without the letter check below. That lets hint keys place their letter
            // directly.
            if(UndoController.IsUndoing() == false && GameManager.GetCurrentTimeMsEpoch() - liveKeyDate < 1000) {
                EnterLetter(c);
                return;
            }

            // character isnt a letter
            if(char.IsLetter(c) == false) {
                return;
            }
            EnterLetter(c);

            // With the device's own keyboard the tile colouring is left alone. Otherwise the
            // just-filled tile at columnIndex - 1 is marked occupied.
            if(!useLanguageNativeKeyboard) {
                rows[rowIndex].tiles[columnIndex - 1].SetState(scheme.occupiedState);
            }
        }

        /// <summary>
        /// Pausing and exiting both persist the board, so progress survives the app being closed
        /// mid-puzzle.
        /// </summary>
        protected override void GameIsAboutToExit()
        {
            SaveState();
        }

        protected override void GameIsAboutToPause()
        {
            SaveState();
        }

        private void RestoreState()
        {
            state.RestoreState();
        }

        /// <summary>
        /// Holding Caps Lock and Control reloads the stored state instead of saving, which discards
        /// the current board. Otherwise each row is encoded with a space for each empty tile. The
        /// column is stored as 0 when the level has not begun.
        /// </summary>
        private void SaveState()
        {
            if(Input.GetKey(GamePlatform.CAPS_LOCK_KEY) && Input.GetKey(GamePlatform.CONTROL_KEY)) {
                state.RestoreState();
                return;
            }
            for(int i = 0; i < rows.Length; i++) {
                string row = "";
                for(int j = 0; j < rows[i].tiles.Length; j++) {
                    row += rows[i].tiles[j].letter == '\0' ? ' ' : rows[i].tiles[j].letter;
                }
                State.rows[i] = row;
            }
            State.rowIndex = rowIndex;
            State.columnIndex = HasLevelBeenBegan() ? columnIndex : 0;
            State.timeSoFarOnThisPuzzleMs = TimeSoFarOnThisPuzzle;
            state.SaveState();
        }

        /// <summary>
        /// Tags the game, challenge and widget with the same constant. The criteria string joins
        /// the settings, word common and lexicon type name. Any difficulty other than Hard or
        /// Medium gets the "5-8-Min" range.
        /// </summary>
        protected override void FillTrackingInf(Dictionary <string, object> inf)
        {
            inf[TrackingParams.CHALLENGE]           = TrackingParams.WORDLE;
            inf[TrackingParams.GAME]                = TrackingParams.WORDLE;
            inf[TrackingParams.WIDGET]              = TrackingParams.WORDLE;
            inf[TrackingParams.CRITERIA]            = "Settings." + GetSettings() +
                                                      "Common." + wordCommon +
                                                      "Library." + wordCommon.wordLexicon.GetType().Name;
            if(GetDiff() == Shared.NPlayers.Difficulty.Hard)          inf[TrackingParams.CRITERIA_MIN] = "27-55-Min";
            else if(GetDiff() == Shared.NPlayers.Difficulty.Medium)   inf[TrackingParams.CRITERIA_MIN] = "8-17-Min";
            else                                                  inf[TrackingParams.CRITERIA_MIN] = "5-8-Min";
        }

        /// <summary>
        /// Builds the state from the settings of the given difficulty rather than the current one,
        /// so it works before state exists.
        /// </summary>
        private StateForDiff CreateStateForDiff(Shared.NPlayers.Difficulty diff, Language lang)
        {
            StateForDiff state = new StateForDiff(GetSettings(diff));
            return state;
        }

        private void ClearPendingInput()
        {
        }

        /// <summary>
        /// Null gives false. Any other argument must be a Key, because the cast throws otherwise.
        /// </summary>
        private bool IsKeyBufferedOrRight(KeyBase k)
        {
            if(k == null)     return false;
            return ((Key)k).state == KeyState.BUFFER || ((Key)k).state == KeyState.RIGHT;
        }

        /// <summary>
        /// Null gives false, and a non-null argument must be a Key for the cast to succeed.
        /// </summary>
        private bool IsKeyNotRight(KeyBase k)
        {
            if(k == null)     return false;
            return ((Key)k).state != KeyState.RIGHT;
        }

        /// <summary>
        /// No null check here: the argument must be a non-null Key.
        /// </summary>
        private void MarkKeyCorrect(KeyBase k)
        {
            ((Key)k).SetState(scheme.correctState);
        }

        private void ResetQueuedActions()
        {
        }

        /// <summary>
        /// Upper-case letters accepted by LegallyUpperCase return false at once. Otherwise only the
        /// listed French accented letters, in either case, match. Example: 'é' gives true, while
        /// 'ñ' is not listed and gives false.
        /// </summary>
        private bool IsAccentedLetter(char c)
        {
            if(LegallyUpperCase(c) && char.IsUpper(c)) return false;
            return c == 'Œ' || c == 'œ' || c == 'Ç' || c == 'ç' || c == 'À' || c == 'à' || c == 'Â' || c == 'â' || c == 'Ä' || c == 'ä' ||
                   c == 'È' || c == 'è' || c == 'É' || c == 'é' || c == 'Ê' || c == 'ê' || c == 'Ë' || c == 'ë' || c == 'Î' || c == 'î' ||
                   c == 'Ï' || c == 'ï' || c == 'Ô' || c == 'ô' || c == 'Ö' || c == 'ö' || c == 'Ù' || c == 'ù' || c == 'Û' || c == 'û' ||
                   c == 'Ü' || c == 'ü';
        }
    }
}
