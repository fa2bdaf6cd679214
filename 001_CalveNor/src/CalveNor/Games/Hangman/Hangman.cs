/*
 * Runs Hangman rounds: it picks a word from a per-language list, lays one tile per letter, and
 * takes letters from the on-screen keyboard or the physical A–Z keys. Awake builds helpers and the
 * per-difficulty saved state. Start then loads the list, hooks up the keyboard and hint button,
 * and calls SetupNewWord, which resets guesses, keys and drawing and hands out the difficulty's
 * starting letters. Every letter, whether typed or given, passes through AddGuess, which updates
 * keys, tiles and the gallows and decides a win or loss. Either outcome runs UpdateStats and shows
 * a popup whose completion calls Restart for the next word.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalveNor.Interop;
using CalveNor.SyviRex;
using CalveNor.Shared.NPlayers;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.Games.Hangman
{
    public partial class Hangman : LevelControllerExt
    {

        /// <summary>
        /// Tile row; its tile count caps word length through IsWordUsable.
        /// </summary>
        private Row row;

        /// <summary>
        /// Upper-cased word list for the chosen language, loaded once in Start.
        /// </summary>
        private string[] solutions;

        private string word;

        /// <summary>
        /// Upper-case letters already tried this word, split into hits and misses; AddGuess ignores
        /// any letter found in either set, so each letter counts once.
        /// </summary>
        private HashSet<char> correctGuesses = new();

        private HashSet<char> incorrectGuesses = new();

        /// <summary>
        /// Counts only the player's own guesses, not given letters or hints; GameHasDoneSomething
        /// reads it to decide whether leaving breaks the streak.
        /// </summary>
        private int nRealGuesses = 0;

        /// <summary>
        /// Index of the last gallows stage shown; reaching stages.Length - 1 loses the word.
        /// </summary>
        private int stageN = 0;

        // Hint count
        private int hintsUsed;

        // Extra lives used
        private int extraLifesUsed = 0;

        private WordCommon wordCommon;


        /// <summary>
        /// LoadFile strips the extension, so "hangman_words_en.txt" loads the Resources asset
        /// "hangman_words_en"; LoadData uses English for languages not listed here.
        /// </summary>
        public static readonly Dictionary<Language, string> langMap = new()
        {
            {Language.English,    "hangman_words_en.txt"},
            {Language.German,     "hangman_words_de.txt"},
            {Language.French,     "hangman_words_fr.txt"},
            {Language.Spanish,    "hangman_words_es.txt"},
            {Language.Portuguese, "hangman_words_pt.txt"},
        };

        [UnityEngine.Header("Language")]
        public bool useLanguageNativeKeyboard = true;

        [UnityEngine.Header("States")] 
        [SerializeField] private ColorScheme darkScheme;
        [SerializeField] private ColorScheme lightScheme;
        /// <summary>
        /// Chosen once in Start from the dark-mode flag, before any tile is coloured.
        /// </summary>
        private ColorScheme scheme;

        [UnityEngine.Header("UI")] 
        [SerializeField] private Keyboard keyboard;
        [SerializeField] private GameObject[] stages;
        [SerializeField] private JTransition popupLose, popupWin;
        [SerializeField] private PowerButton hintButton;

        [SerializeField] private ParticleSystem correctLetterEffect;
        [SerializeField] private ParticleSystem correctLetterEffectWhenWon;
        [SerializeField] private float correctLetterDelayPerLetter = .25f;

        [UnityEngine.Header("Sounds")]
        [SerializeField] private AudioClip winSound;
        [SerializeField] private AudioClip loseSound;
        [SerializeField] private AudioClip letterSound;
        private SoundAscender soundAscender;

        private SmartToast tappingDisabledLetterToast;
        private ParticleSystemPool correctLetterEffectPool;
        private ParticleSystemPool correctLetterEffectWhenWonPool;

        private bool showReportButton = false;

        
        [UnityEngine.Header("Difficulty")]
        [SerializeField] private Settings easySettings;
        [SerializeField] private Settings mediumSettings;
        [SerializeField] private Settings hardSettings;

        /// <summary>
        /// Saved hint counts and statistics per difficulty; Awake supplies a factory that seeds a
        /// new entry from that difficulty's Settings.
        /// </summary>
        private GameState<StateForDiff> state;

        private string lastValidKeyTapped;

        private bool stillShowingStartHints;

        /// <summary>
        /// Json.NET writes every public field here (OptOut); the Settings constructor seeds the
        /// hint count for a fresh state.
        /// </summary>
        [Newtonsoft.Json.JsonObject(MemberSerialization.OptOut)]
        public class StateForDiff : WordGameStatistics
        {
            public int numHintsRemaining;
            /// <summary>
            /// Starts at 0, so with extraHintEvery set the very first solved word already earns a
            /// hint.
            /// </summary>
            public int puzzlesTillNextHint;

            public StateForDiff() { }

            public StateForDiff(Settings settings)
            {
                numHintsRemaining = settings.startNumHints;
            }
        }
        private Settings GetSettings()
        {
            return GetSettings(GetDiff());
        }
        /// <summary>
        /// Any difficulty other than Easy or Medium uses hardSettings.
        /// </summary>
        private Settings GetSettings(Difficulty diff)
        {
            switch(diff) {
                case Difficulty.Easy: return easySettings;
                case Difficulty.Medium: return mediumSettings;
                default: return hardSettings;
            }
        }
        private StateForDiff State
        {
            get
            {
                // Looked up on every read, so switching difficulty switches hint counts and
                // statistics too.
                return state.GetStateForDiff(GetDiff());
            }
        }

        private int NumHintsRemaining
        {
            get { return State.numHintsRemaining; }
            set { State.numHintsRemaining = value; }
        }


        public override void Start()
        {
            base.Start();
            // Must follow Awake, which set wordCommon.language; scheme must be set before
            // SetupNewWord colours tiles.
            LoadData();
            scheme = MMS_DarkMode.darkMode ? darkScheme : lightScheme;
            keyboard.onKeyTapped.AddListener(OnKeyTapped);
            // Taps on disabled keys go to OnDisabledKeyTapped rather than OnKeyTapped.
            foreach(KeyBase k in keyboard.GetComponentsInChildren<KeyBase>(true))
                k.TappedWhenDisabled += OnDisabledKeyTapped;
            hintButton.onTap.AddListener(OnHintButtonClick);
            SetupNewWord();
        }

        override protected void Awake()
        {
            base.Awake();
            wordCommon = Page.GetInstance<WordCommon>();
            // Words come in the language the game view started the game with.
            if(GameView.instance is OfflineGamesGameView view)
                wordCommon.language = view.GetLanguage();
            row = GetComponentInChildren<Row>(true);
            correctLetterEffectPool = new ParticleSystemPool(transform, () => Instantiate(correctLetterEffect));
            correctLetterEffectWhenWonPool = new ParticleSystemPool(transform, () => Instantiate(correctLetterEffectWhenWon));
            soundAscender = new SoundAscender();
            tappingDisabledLetterToast = new SmartToast(Loc["That letter has already been tried"]);
            // The factory runs per difficulty, so each difficulty starts with its own
            // startNumHints.
            state = new GameState<StateForDiff>(d => new StateForDiff(GetSettings(d)), nameof(Hangman));
        }

        void UpdateHintButton(bool justGotAHint=false)
        {
            hintButton.SetNumber(NumHintsRemaining, justGotAHint);
        }

        public override bool CanRestart(){ return true; }
        protected override void Restart()
        {
            base.Restart();
            SetupNewWord();
        }

        void SetupNewWord()
        {
            // Clears per-word counters; hintsUsed restarts here, while remaining hints persist in
            // State.
            correctGuesses.Clear();
            incorrectGuesses.Clear();
            nRealGuesses = 0;
            hintsUsed = 0;
            stageN = GetSettings().startStage;
            foreach(Key k in keyboard.GetComponentsInChildren<Key>(true)) {
                k.ResetState();
                SetKeyDisabled(k, false);
            }
            // Shows stages 0..stageN and hides the rest.
            for(int i = 0; i < stages.Length; i++)
                stages[i].SetActive(i <= stageN);
            popupWin.gameObject.SetActive(false);
            popupLose.gameObject.SetActive(false);

            SetRandomWord();
            // The tile count follows the chosen word; RefreshWord then blanks every tile.
            row.SetNumTiles(word.Length);
            foreach(Tile t in row.tiles)
                t.SetState(scheme.defaultState);
            RefreshWord();

            // The difficulty's given letters: wrong ones struck out, right ones shown.
            List<char> wrongLetters = Enumerable.Range('A', 26).Select(c => (char)c).Where(c => !word.Contains(c)).ToList();
            // wrongLetters is A–Z minus the word's letters. Each pick is removed so no letter is
            // given twice, and the loop stops early once the list empties. isRealGuess false
            // strikes the key without advancing the drawing or nRealGuesses.
            for(int i = 0; i < GetSettings().numWrongLettersToGiveAtStartOfEachLevel && wrongLetters.Count > 0; i++) {
                char c = wrongLetters[Random.Range(0, wrongLetters.Count)];
                wrongLetters.Remove(c);
                AddGuess(c, GetKey(c), 0, isRealGuess: false);
            }
            float delay = 0;
            // Each revealed letter adds correctLetterDelayPerLetter, staggering effects: with 0.25
            // and two letters, the second effect gets 0.25 more than the first. If the given
            // letters complete the word, AddGuess ends it as a win.
            for(int i = 0; i < GetSettings().startShowCorrectLetters; i++)
                delay = ShowOneCorrectLetter(delay);
            stillShowingStartHints = GetSettings().startShowCorrectLetters > 0;
            UpdateHintButton();
        }

        private void OnDisabledKeyTapped(KeyBase key)
        {
            // The tap reset the key; it keeps its result.
            Key k = (Key)key;
            char c = k.Text[0];
            // Restores the key's look from the guess sets and keeps it disabled.
            k.SetState(correctGuesses.Contains(c) ? LetterState.Correct : LetterState.Absent);
            SetKeyDisabled(k, true);
            tappingDisabledLetterToast.JustShowToast();
        }

        private void OnKeyTapped(KeyBase key)
        {
            HandleKey(key);
        }

        // Letters typed on a physical keyboard.
        private void Update()
        {
            // KeyCode.A to KeyCode.Z are consecutive, and each name ("A".."Z") is passed to
            // ParseInput as the typed letter.
            for(KeyCode code = KeyCode.A; code <= KeyCode.Z; code++) {
                if(Input.GetKeyDown(code))
                    ParseInput(code.ToString());
            }
        }

        static private string[] LoadFile(string filename)
        {
            // One word per line; Resources names have no extension.
            return Resources.Load<TextAsset>(Path.GetFileNameWithoutExtension(filename)).text
                .Split('\n', System.StringSplitOptions.RemoveEmptyEntries)
                .Select(w => w.Trim().ToUpperInvariant())
                .Where(w => w.Length > 0)
                .ToArray();
        }

        static public string[] LoadSolutions(Language lang)
        {
            return LoadFile(langMap[lang]);
        }

        void LoadData()
        {
            solutions = LoadSolutions(langMap.ContainsKey(wordCommon.language) ? wordCommon.language : Language.English);
        }

        void SetKeyDisabled(Key k, bool disabled)
        {
            if(k == null) return;
            k.SetDisabled(disabled);
            k.SetJBInteractable(!disabled);
            // The strike mark shows only on disabled keys for wrong letters.
            k.strike.SetActive(disabled && incorrectGuesses.Contains(k.Text[0]));
        }

        void SetRandomWord()
        {
            // IsWordUsable is passed in as the filter, so chosen words fit the row and hold only
            // letters.
            word = wordCommon.SelectWord(solutions, GetDiff(), IsWordUsable, GetSettings().extraEasiness);
        }

        void IncHintsAndGiveHint()
        {
            hintsUsed++;
            GiveHint();
        }

        void GiveHint()
        {
            // Callers check NumHintsRemaining > 0 first; the state is saved at once so a spent
            // hint persists.
            NumHintsRemaining--;
            ShowOneCorrectLetter(0);
            UpdateHintButton();
            state.SaveState();
        }

        public void OnHintButtonClick()
        {
            if(NumHintsRemaining > 0 && !ended)
                IncHintsAndGiveHint();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            correctLetterEffectPool?.TrulyDestroyAll();
            correctLetterEffectWhenWonPool?.TrulyDestroyAll();
        }

        float ShowOneCorrectLetter(float delay)
        {
            // Distinct letters make each hidden letter equally likely however often it repeats:
            // for "BANANA" with nothing found, B, A and N each have one chance in three.
            char[] hidden = word.Where(c => !correctGuesses.Contains(c)).Distinct().ToArray();
            if(hidden.Length == 0) return delay;
            char letter = hidden[Random.Range(0, hidden.Length)];
            AddGuess(letter, GetKey(letter), delay, isRealGuess: false);
            // The delay advances only when a letter was actually shown.
            return delay + correctLetterDelayPerLetter;
        }

        Key GetKey(char c)
        {
            return keyboard.GetKey(c) as Key;
        }

        void ShowPopup(JTransition popup)
        {
            popup.gameObject.SetActive(true);
            popup.Appear();
        }

        public void OnWinPopupComplete()
        {
            popupWin.gameObject.SetActive(false);
            // Restart runs SetupNewWord, so closing either popup starts the next word.
            Restart();
        }

        public void OnLosePopupComplete()
        {
            popupLose.gameObject.SetActive(false);
            Restart();
        }

        void ColorWord(bool won)
        {
            for(int i = 0; i < word.Length; i++) {
                // Writes every letter, so a loss reveals the whole word.
                row.tiles[i].SetLetter(word[i]);
                row.tiles[i].SetState(won ? scheme.wonState : scheme.lostState);
            }
        }



        private void ParseInput(string value, Key key=null)
        {
            // After a win or loss, input is ignored until the next word is set up.
            if(ended || string.IsNullOrEmpty(value)) return;
            char c = char.ToUpperInvariant(value[0]);
            if(!char.IsLetter(c)) return;
            lastValidKeyTapped = value;
            AddGuess(c, key ?? GetKey(c));
        }

        void ReportStats()
        {
            LogNotice("Stats: succeeded " + State.succeeded + ", failed " + State.failed + ", hints left " + NumHintsRemaining);
        }

        private int NumWrongGuesses => incorrectGuesses.Count;

        void UndoStatsFail()
        {
            // Takes back one failure recorded by UpdateStats(false) and saves.
            State.failed--;
            state.SaveState();
        }


        private void UpdateStats(bool succeeded)
        {
            if(succeeded) {
                State.succeeded++;
                State.numSolved++;
                State.wordIfComplete = word;
                // Every extraHintEvery solved words earn a hint; 0 turns this off.
                if(GetSettings().extraHintEvery > 0 && --State.puzzlesTillNextHint <= 0) {
                    // Example with extraHintEvery 3: on the first win the counter drops from 0 to
                    // -1, a hint is granted and the counter resets to 3, so the next hint comes
                    // three wins later.
                    NumHintsRemaining++;
                    State.puzzlesTillNextHint = GetSettings().extraHintEvery;
                    UpdateHintButton(true);
                }
            }
            else {
                State.failed++;
            }
            // The word is recorded as used whether it was solved or failed.
            State.wordsUsed.Add(word);
            state.SaveState();
            ReportStats();
        }

        private void AddGuess(char _c, Key key=null, float delay=0, bool isRealGuess=true) 
        {
            char c = char.ToUpperInvariant(_c);
            // Duplicates return before nRealGuesses is counted, so repeating a letter costs
            // nothing.
            if(correctGuesses.Contains(c) || incorrectGuesses.Contains(c)) return;
            if(isRealGuess) nRealGuesses++;

            if(word.Contains(c)) {
                correctGuesses.Add(c);
                key?.SetState(LetterState.Correct);
                SetKeyDisabled(key, true);
                soundAscender.Play(letterSound, autoAscend: true);
                // One effect plays per matching tile: guessing P in "APPLE" plays effects on tiles
                // 1 and 2.
                for(int i = 0; i < word.Length; i++) {
                    if(word[i] == c)
                        correctLetterEffectPool.PlayEffect(row.tiles[i].transform.position, 1f + delay);
                }
                RefreshWord();
                // The word is won once every one of its letters is in correctGuesses.
                if(word.All(correctGuesses.Contains)) {
                    ColorWord(true);
                    // Only the first word.Length tiles hold letters.
                    foreach(Tile t in row.tiles.Take(word.Length))
                        correctLetterEffectWhenWonPool.PlayEffect(t.transform.position, 1f);
                    winSound.Play();
                    UpdateStats(true);
                    ShowPopup(popupWin);
                    Victory();
                }
            }
            else {
                incorrectGuesses.Add(c);
                key?.SetState(LetterState.Absent);
                SetKeyDisabled(key, true);
                // Only the player's own wrong letters move the drawing on.
                if(isRealGuess) {
                    // With seven stage objects and startStage 0, the sixth real wrong letter
                    // reaches stage 6, the last, and loses.
                    stageN++;
                    stages[stageN].SetActive(true);
                    if(stageN >= stages.Length - 1)
                        DoGameOverFail();
                }
            }
        }



        void DoGameOverFail()
        {
            ColorWord(false);
            loseSound.Play();
            ShowPopup(popupLose);
            // Statistics are saved before the base Loser() call.
            UpdateStats(false);
            if(GameView.instance is OfflineGamesGameView view)
                view.SetGameOverFailWord(word, wordCommon.language.ToString(), showReportButton);
            Loser();
        }

        void ResetStreakIfMadeGuesses()
        {
            // The streak is reset only if the player guessed at least one letter.
            if(GameHasDoneSomething() && GameView.instance is OfflineGamesGameView view)
                view.ResetStreak();
        }

        #region non hangman stuff
        override public bool GameHasDoneSomething() { return nRealGuesses > 0; }
        override protected void GameIsAboutToExit()
        {
            // Leaving a word half guessed breaks the streak.
            if(!ended) ResetStreakIfMadeGuesses();
            // Saved on every exit, finished or not.
            state.SaveState();
        }
        #endregion

        override protected void FillTrackingInf(Dictionary<string, object> inf)
        {
            base.FillTrackingInf(inf);
            inf["word"] = word;
            inf["wrongGuesses"] = NumWrongGuesses;
            // hintsUsed counts only hints bought with the button this word, not given letters.
            inf["hintsUsed"] = hintsUsed;
        }



        #region Hangman newest version
        // A word fits when the row has a tile per letter and every character is a letter.
        bool IsWordUsable(string candidateWord)
        {
            return candidateWord.Length <= row.tiles.Length && candidateWord.All(char.IsLetter);
        }
        
        void HandleKey(KeyBase k)
        {
            // Passes the tapped key so AddGuess updates that key directly rather than looking it
            // up.
            ParseInput(k.Text, k as Key);
        }

        // Found letters show, the others stay blank.
        void RefreshWord()
        {
            for(int i = 0; i < word.Length; i++)
                row.tiles[i].SetLetter(correctGuesses.Contains(word[i]) ? word[i] : ' ');
        }
        #endregion
    }
}
