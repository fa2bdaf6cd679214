using System.Collections.Generic;
using CalveNor.SyviRex;
using CalveNor.Shared.NPlayers;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.Games.Hangman
{
    public partial class Hangman : LevelControllerExt
    {

        private Row row;

        private string[] solutions;

        private string word;

        /// <summary>
        /// These are sets, so guessing the same letter twice is stored only once.
        /// </summary>
        private HashSet<char> correctGuesses = new();

        private HashSet<char> incorrectGuesses = new();

        /// <summary>
        /// This is kept apart from the guess sets because AddGuess can add letters with isRealGuess
        /// false, and those can then be told apart from the player's own guesses.
        /// </summary>
        private int nRealGuesses = 0;

        private int stageN = 0;

        // Hint count
        private int hintsUsed;

        // Extra lives used
        private int extraLifesUsed = 0;

        private WordCommon wordCommon;


        /// <summary>
        /// Maps each supported language to its word list file. A language with no entry here has no
        /// word list in this map.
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
        /// This holds whichever of darkScheme or lightScheme is active, so colouring code can read
        /// one field instead of checking the mode each time.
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

        /// <summary>
        /// Pools let the particle effects be reused, so each correct letter does not create a new
        /// ParticleSystem.
        /// </summary>
        private SmartToast tappingDisabledLetterToast;
        private ParticleSystemPool correctLetterEffectPool;
        private ParticleSystemPool correctLetterEffectWhenWonPool;

        private bool showReportButton = false;

        
        [UnityEngine.Header("Difficulty")]
        [SerializeField] private Settings easySettings;
        [SerializeField] private Settings mediumSettings;
        [SerializeField] private Settings hardSettings;

        /// <summary>
        /// Saved progress is stored as StateForDiff, so hints and statistics are kept separately
        /// for each difficulty.
        /// </summary>
        private GameState<StateForDiff> state;

        private string lastValidKeyTapped;

        private bool stillShowingStartHints;

        /// <summary>
        /// OptOut serializes every public member that is not explicitly excluded. Any public field
        /// added here becomes part of the saved progress and must stay readable from older saves.
        /// </summary>
        [Newtonsoft.Json.JsonObject(MemberSerialization.OptOut)]
        public class StateForDiff : WordGameStatistics
        {
            public int numHintsRemaining;
            public int puzzlesTillNextHint;

            /// <summary>
            /// Newtonsoft.Json needs a parameterless constructor to create an instance when it
            /// loads saved state.
            /// </summary>
            public StateForDiff() { }

            /// <summary>
            /// A fresh state starts with its difficulty's startNumHints. puzzlesTillNextHint stays
            /// 0 until other code sets it.
            /// </summary>
            public StateForDiff(Settings settings)
            {
                numHintsRemaining = settings.startNumHints;
            }
        }
        private Settings GetSettings()
        {
            return null;
        }
        private Settings GetSettings(Difficulty diff)
        {
            return null;
        }
        private StateForDiff State
        {
            get
            {
                return null;
            }
        }

        private int NumHintsRemaining
        {
            get { return 0; }
            set { }
        }


        public override void Start()
        {
        }

        override protected void Awake()
        {
        }

        void UpdateHintButton(bool justGotAHint=false)
        {
        }

        public override bool CanRestart(){ return false; }
        protected override void Restart()
        {
        }

        void SetupNewWord()
        {
        }

        private void OnDisabledKeyTapped(KeyBase key)
        {
        }

        private void OnKeyTapped(KeyBase key)
        {
        }

        private void Update()
        {
        }

        static private string[] LoadFile(string filename)
        {
            return null;
        }

        static public string[] LoadSolutions(Language lang)
        {
            return null;
        }

        void LoadData()
        {
        }

        void SetKeyDisabled(Key k, bool disabled)
        {
        }

        void SetRandomWord()
        {
        }

        void IncHintsAndGiveHint()
        {
        }

        void GiveHint()
        {
        }

        public void OnHintButtonClick()
        {
        }

        public override void OnDestroy()
        {
        }

        float ShowOneCorrectLetter(float delay)
        {
            return 0f;
        }

        Key GetKey(char c)
        {
            return null;
        }

        void ShowPopup(JTransition popup)
        {
        }

        public void OnWinPopupComplete()
        {
        }

        public void OnLosePopupComplete()
        {
        }

        void ColorWord(bool won)
        {
        }



        private void ParseInput(string value, Key key=null)
        {
        }

        void ReportStats()
        {
        }

        private int NumWrongGuesses => 0;

        void UndoStatsFail()
        {
        }


        private void UpdateStats(bool succeeded)
        {
        }

        /// <summary>
        /// The _c parameter carries a key, a start delay for effects, and whether the letter counts
        /// as a real player guess. Hints and starting letters can pass isRealGuess as false.
        /// </summary>
        private void AddGuess(char _c, Key key=null, float delay=0, bool isRealGuess=true) 
        {
        }



        void DoGameOverFail()
        {
        }

        void ResetStreakIfMadeGuesses()
        {
        }

        #region non hangman stuff
        override public bool GameHasDoneSomething() { return false; }
        override protected void GameIsAboutToExit() { }
        #endregion

        override protected void FillTrackingInf(Dictionary<string, object> inf)
        {
            return;
        }



        #region Hangman newest version
        bool IsWordUsable(string candidateWord)
        {
            return false;
        }
        
        void HandleKey(KeyBase k)
        {
        }

        void RefreshWord()
        {
        }
        #endregion
    }
}
