/*
 * Hosts one offline game at a time: it loads the game's prefab under a container, sets up the
 * score, level and turn displays, and reacts as the game reports scores, turns and its end.
 * StartGameCo clears any earlier game and waits one frame so the game's own Start runs, then loads
 * the streak, records the start time and language, and tracks the start. A finished game passes
 * through VictoryCo or GameOverCo, which update streak, bests and statistics and then show a
 * game-over panel. The player's choice there, like confirmed close and restart taps, reaches
 * EndGameRoutine, which tears the game down and either loads it again from lastGameInfo or returns
 * to the games list. The alreadyTrackedGameEnd flag lets each started game be reported only once,
 * as finished or as quit, and closingAlready keeps a second teardown from starting while one runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalveNor.SyviRex;
using CalveNor.OfflineGames.Game;
using CalveNor.OfflineGames.Main;
using CalveNor.OfflineGames.Popups;
using CalveNor.OfflineGames.Trackings;
using CalveNor.Shared.Models;
using CalveNor.Shared.NPlayers;
using CalveNor.Shared.Utils;
using UnityEngine;

namespace CalveNor.Interop {
    class OfflineGamesGameView : GameView {
        /// <summary>
        /// Hides a base member of the same name; the game prefab and its tutorial are instantiated
        /// under it, and DoMinimalCleanup destroys everything under it.
        /// </summary>
        [SerializeField] new GameObject container;
        /// <summary>
        /// ChangeTurn shows at most one of these three by alpha: red for Red, blue for a human
        /// Blue, and the bot one for a Blue played by the computer.
        /// </summary>
        [SerializeField] Turn turnBot;
        [SerializeField] Turn turnBlue;
        [SerializeField] Turn turnRed;
        
        /// <summary>
        /// Show turns this canvas on and off together with the container.
        /// </summary>
        [SerializeField] Canvas uiCanvas;
        
        [Header("Top Bar"), SerializeField] GameObject topBarParent;
        [SerializeField] GameObject closeButton;
        [SerializeField] RectTransform closeButtonRect;
        [SerializeField] Bottone closeButtonBottone;
        [SerializeField] LanguageSelect languageSelect;
        [SerializeField] GameLevel gameLevel;
        [SerializeField] GameScoreSinglePlayer gameScore;
        [SerializeField] GameScorePvE gameScoreTwoPlayerPvE;
        [SerializeField] GameScorePvP gameScoreTwoPlayerPvP;
       /// <summary>
       /// Only one of the two restart buttons is active at a time: SetRestartButtonGreyed swaps
       /// them, and ActivateRestartButton hides the inactive one.
       /// </summary>
       public JButton restartButton;
       public JButton inactiveRestartButton;
       public JButton pauseButton;
       public JButton statisticsButton;

        /// <summary>
        /// ApplyOverride uses these in place of the stored bests only when they are above zero, and
        /// only for what InitHighScores shows; the comparisons in UpdateScoreUI and the update in
        /// GameOverCo use the stored values.
        /// </summary>
        [Header("Hi-Score overrides (set above 0 to hack for testing)"), SerializeField] double dailyHighScoreOverride;
        [SerializeField] double weeklyHighScoreOverride;
        [SerializeField] double allTimeHighScoreOverride;

        /// <summary>
        /// VictoryCo turns on one of these and GameOverCo shows one of the GameOver panels;
        /// DoMinimalCleanup turns all of them off again before the next game.
        /// </summary>
        [Header("Victory Screens"), SerializeField] Victory victory;
        [SerializeField] GameObject defeat;
        [SerializeField] GameObject draw;
        [SerializeField] GameOver gameOverSuccess;
        [SerializeField] GameOver gameOverFail;
        [SerializeField] GameOver gameOverWithScore;
        [SerializeField] GameObject victoryScreenBlue;
        [SerializeField] GameObject victoryScreenRed;

        [Header("Other Pop-ups"), SerializeField] ConfirmationPopupView resumePopup;
        [SerializeField] ConfirmationPopupView restartPopup;
        [SerializeField] ConfirmationPopupView confirmClosePopup;
        [SerializeField] GameOverExtraLife gameOverExtraLife;
        [SerializeField] ToastHint toastHint;
        [SerializeField] GameObject adBreakPopup;
        [SerializeField] ExitButtonBehaviour exitButtonBehaviour;

        /// <summary>
        /// Loaded for each game under a key made of the game id and difficulty, so every difficulty
        /// keeps its own daily, weekly and all-time bests.
        /// </summary>
        TemporalHighscores temporalHighScores;

        /// <summary>
        /// Root of the instantiated game prefab, or null while no game is loaded; Update,
        /// OnApplicationPause and OnLanguageChange use null to tell the menu from a running game.
        /// </summary>
        GameObject game;
        AudioListener loaderAudioListener;
        GameInfo gameInfo;

        /// <summary>
        /// Set from Time.time at each start and restart; every duration sent to tracking and
        /// statistics is measured from it.
        /// </summary>
        float gameStartedAt;
        Language gameStartedWithLanguage;

        /// <summary>
        /// True during the pause between the end of a game and the showing of its game-over panel.
        /// </summary>
        bool animatingGameFinished;

        Model model;

        /// <summary>
        /// Wins in a row, saved under the key from GetStreakKey; a loss, a restart or leaving an
        /// unfinished streak game sets it back to zero.
        /// </summary>
        int currentStreak = 0;

        /// <summary>
        /// Set by whichever of TrackGameEnd and NoteCloseForTracking runs first, so the other does
        /// nothing; TrackGameRestart clears it after reporting the quit.
        /// </summary>
        bool alreadyTrackedGameEnd;
        bool scoreIsStarting;
        /// <summary>
        /// The last score given to UpdateScoreUI; a best is only shown again when a later score
        /// rises above it.
        /// </summary>
        double previousScore;
        /// <summary>
        /// Reset at each start and suspend, so each tracking call carries the play time since the
        /// previous report.
        /// </summary>
        TimerExcludingAppPauses gameTimeSinceLastReported;
        TimerExcludingAppPauses timeSinceClosedInBetweenLevelsAd;

        /// <summary>
        /// Each controller is looked up once per game, and its got flag records that the search ran
        /// even when it found nothing; DoMinimalCleanup clears all four.
        /// </summary>
        LevelControllerExt levelControllerExt;
        bool gotLevelController;
        LevelController levelControllerBase;
        bool gotLevelControllerBase;

        bool lastGameWon;
        bool justShowedInGameInterstitial;
        bool justShowedBetweenLevelAd;
        bool closingAlready;
        bool showingBannerAlready;
        Player currentPlayer;
        /// <summary>
        /// Set back to Red at every StartGameCo; GetNextStartingPlayer then alternates it between
        /// rounds.
        /// </summary>
        Player nextStartingPlayer = Player.Red;
        ToastModel toastModel;
        internal static OfflineGamesGameView instance => GameView.instance as OfflineGamesGameView;

        SmartToast needToHoldToQuit;

        DarkModeReapplier darkModeReapplier;

        /// <summary>
        /// The PvP display when two humans play or the game asks for that layout anyway, else the
        /// PvE one.
        /// </summary>
        GameScoreTwoPlayer gameScoreTwoPlayer => UsingPvPLayout ? gameScoreTwoPlayerPvP : gameScoreTwoPlayerPvE;

        /// <summary>
        /// Null while no game info has been given yet.
        /// </summary>
        internal override string gameId => gameInfo != null ? gameInfo.id : null;

        public bool JustShowedBetweenLevelAd => justShowedBetweenLevelAd;
        public GameLevel GameLevel => gameLevel;

        /// <summary>
        /// GetStreakKey depends on the current difficulty, so this keeps the key the streak was
        /// actually loaded under; SaveStreak can write back to it.
        /// </summary>
        string lastLoadedStreakKey;

        int playerPosition;

        /// <summary>
        /// Passed to every tracking call; NoteEndReason and NoteWhetherPvp add entries, and
        /// SetExtraTrackingInf replaces the whole dictionary.
        /// </summary>
        Dictionary<string, object> extraTrackingInf;
        public Dictionary<string, object> lastExtraTrackingInf;
        public GameInfo lastGameInfo;

        /// <summary>
        /// Set by ActivateRestartButton and ActivateStatisticsButton; ActivateRestartButton with no
        /// arguments, as at each game start, clears the first three.
        /// </summary>
        Action onRestartDeclined;
        Action onRestartTappedOverride;
        Action onInactiveRestartTapped;
        Action onStatisticsButtonTapped;

        /// <summary>
        /// The controller's level number when the game started, or 0 without one; it is shown in
        /// the level display and sent with each tracking call.
        /// </summary>
        int levelNumberOnGameStart;

        TimerExcludingAppPauses timeSinceLastExitButtonTap;
        /// <summary>
        /// Hold the last two and three back-key presses in the menu for the double and triple tap
        /// quit modes.
        /// </summary>
        readonly RollingWindow<Timer> recentExitTapsD = new RollingWindow<Timer>(2);
        readonly RollingWindow<Timer> recentExitTapsT = new RollingWindow<Timer>(3);

        public void ResetToastCounts() {
            needToHoldToQuit?.ResetCount();
        }

        public void AddToastCountsToStringBuilder(StringBuilder sb) {
            if (needToHoldToQuit != null) {
                sb.Append("needToHoldToQuit: ").Append(needToHoldToQuit.NumShows).AppendLine();
            }
        }

        /// <summary>
        /// Searches the game's children once per game, inactive ones included, and caches the
        /// result. When no game is loaded and the search has not run, it returns the cached value,
        /// which DoMinimalCleanup leaves null. A missing controller is logged as an error unless
        /// the caller allows it.
        /// </summary>
        LevelController GetLevelController(bool okForControllerToBeNull = false) {
            if (!gotLevelControllerBase && game != null) {
                levelControllerBase = game.GetComponentInChildren<LevelController>(true);
                gotLevelControllerBase = true;
            }
            if (levelControllerBase == null && !okForControllerToBeNull) {
                Debug.LogError($"The game {gameId} has no LevelController");
            }
            return levelControllerBase;
        }

        /// <summary>
        /// The same component as GetLevelController, cast to LevelControllerExt; a controller of
        /// the base type gives null without any log. Only a missing game is logged, and only when
        /// the caller does not allow it.
        /// </summary>
        LevelControllerExt GetLevelControllerExt(bool okForGameToBeNull = false) {
            if (!gotLevelController && game != null) {
                levelControllerExt = GetLevelController(true) as LevelControllerExt;
                gotLevelController = true;
            }
            if (game == null && !okForGameToBeNull) {
                Debug.LogError("No game is playing");
            }
            return levelControllerExt;
        }

        bool GameHasDoneSomething(bool okForControllerToBeNull = false) {
            // The game says whether there is something to lose, until it has finished.
            LevelController levelController = GetLevelController(okForControllerToBeNull);
            // Once finished is set, nothing counts as lost any more, so close and restart no
            // longer ask for confirmation.
            return levelController != null && !finished && levelController.GameHasDoneSomething();
        }


        /// <summary>
        /// Only logs: the choice of two-player display depends on UsingPvPLayout, so a view may
        /// lack just the PvP or just the PvE one.
        /// </summary>
        void CheckHaveGameScore() {
            if ((gameInfo.hasSinglePlayerScoreWithHighScore || gameInfo.hasStreakAsScore) && gameScore == null) {
                Debug.LogError($"The game {gameId} shows a score, but the view has no single-player score");
            }
            if (gameInfo.hasTwoPlayerScore && gameScoreTwoPlayer == null) {
                Debug.LogError($"The game {gameId} shows two scores, but the view has no two-player score");
            }
        }


        void Start() {
            // Hidden until a game starts.
            Show(false);
        }


        protected override void Awake() {
            base.Awake();
            // Prefs for streaks and pending failures go through this model, named after the view.
            model = new Model(nameof(OfflineGamesGameView));
            gameTimeSinceLastReported = new TimerExcludingAppPauses();
            timeSinceClosedInBetweenLevelsAd = new TimerExcludingAppPauses();
            timeSinceLastExitButtonTap = new TimerExcludingAppPauses();
            darkModeReapplier = new DarkModeReapplier();
            darkModeReapplier.OnAwake();
            // Used by the ShowToast exit mode: the first back press shows it, and a press while it
            // is still shown quits.
            needToHoldToQuit = new SmartToast("Press back again to quit");
        }

        /// <summary>
        /// The back key leaves a game as its close button does; in the menu it quits the app as
        /// exitButtonBehaviour says.
        /// </summary>
        void Update() {
            if (!Input.GetKeyDown(KeyCode.Escape)) {
                return;
            }
            // With a game loaded, the back key goes through Exit to OnCloseButtonTapped, which may
            // ask for confirmation first.
            if (game != null) {
                Exit();
                return;
            }
            // A value not listed here leaves the switch at once and quits on the first press.
            switch (exitButtonBehaviour) {
                case ExitButtonBehaviour.ShowToast:
                    if (!needToHoldToQuit.IsShown) {
                        needToHoldToQuit.Show();
                        return;
                    }
                    break;
                case ExitButtonBehaviour.AcceptDoubleTap:
                    if (!TappedQuickly(recentExitTapsD)) {
                        return;
                    }
                    break;
                case ExitButtonBehaviour.AcceptTripleTap:
                    if (!TappedQuickly(recentExitTapsT)) {
                        return;
                    }
                    break;
            }
            ApplicationUtil.SafeQuit();
        }

        /// <summary>
        /// True when this tap fills the window with taps all within a second.
        /// </summary>
        static bool TappedQuickly(RollingWindow<Timer> recentTaps) {
            // Once the window holds WindowSize taps, the oldest one's timer gives how long the
            // whole sequence took. For the triple tap, taps at 0, 0.4 and 0.8 seconds leave the
            // oldest reading 0.8, so the app quits; taps at 0, 0.7 and 1.2 seconds leave it at
            // 1.2, so it does not.
            recentTaps.Add(new Timer());
            return recentTaps.Count == recentTaps.WindowSize && recentTaps.queue.Peek().Seconds < 1f;
        }



        public void AddDebugOptions(DebugOptions.Category category) {
        }

        /// <summary>
        /// Falls back to the enum's default when the view has no language selector.
        /// </summary>
        public Language GetLanguage() => languageSelect != null ? languageSelect.language : default;

        string GetStreakKey() {
            // Keyed by game id and difficulty, so switching difficulty starts from that
            // difficulty's own streak.
            return "streak_" + gameInfo.id + "_" + difficulty;
        }

        string GetPendingLevelFailedKey() {
            // Keyed by game id only, so a game left at any difficulty is seen at the next load of
            // that game.
            return "pendingLevelFailed_" + gameInfo.id;
        }

        void SaveStreak(bool saveToLastLoadedStreakKey = false) {
            model.SetPref(saveToLastLoadedStreakKey ? lastLoadedStreakKey : GetStreakKey(), currentStreak);
        }

        void LoadStreak() {
            // Remembered before reading, so SaveStreak(true) can later write to this same key even
            // after the difficulty changes.
            lastLoadedStreakKey = GetStreakKey();
            currentStreak = model.GetPref(lastLoadedStreakKey, 0);
            // A game left unfinished when the app went away counts as lost.
            if (model.GetPref(GetPendingLevelFailedKey(), false)) {
                currentStreak = 0;
                SaveStreak();
                SetPendingLevelFailed(false);
            }
        }

        public void ResetStreak() {
            currentStreak = 0;
            SaveStreak();
        }

        void SetPendingLevelFailed(bool pending) {
            model.SetPref(GetPendingLevelFailedKey(), pending);
        }

        public void ShowGameOverExtraLifePopup(Action<bool> callbackOnCompletion) {
            // Tells the popup whether the game keeps a high score; the popup reports its outcome
            // through the callback.
            gameOverExtraLife.Show(gameInfo.hasSinglePlayerScoreWithHighScore, callbackOnCompletion);
        }

        void Show(bool show) {
            container.SetActive(show);
            uiCanvas.gameObject.SetActive(show);
        }

        public IEnumerator StartGameCo(GameInfo gameInfo, bool justShowedInGameInterstitial, bool justShowedBetweenLevelAd) {
            // The earlier game, if any, is torn down before the new one is loaded.
            DoMinimalCleanup();
            this.gameInfo = gameInfo;
            lastGameInfo = gameInfo;
            this.justShowedInGameInterstitial = justShowedInGameInterstitial;
            this.justShowedBetweenLevelAd = justShowedBetweenLevelAd;
            // A replay from EndGameRoutine arrives with this still set; clearing it here lets the
            // new game be closed.
            closingAlready = false;
            // The new game has not been reported yet.
            alreadyTrackedGameEnd = false;
            playersCount = gameInfo.isTwoPlayer ? 2 : 1;
            nextStartingPlayer = Player.Red;
            // Every player's score goes back to zero, also those of players not in this game.
            foreach (Player player in Enum.GetValues(typeof(Player))) {
                scores[player] = 0;
            }
            // Cleared so ShowVictoryScreen falls back to comparing scores unless the game names a
            // winner again.
            namedWinner = null;
            Show(true);

            // The game's prefab is named by its id; a tutorial prefab comes with it when it has one.
            game = Instantiate(Resources.Load<GameObject>("Games/" + gameInfo.id), container.transform);
            if (gameInfo.HasTutorial) {
                Instantiate(Resources.Load<GameObject>(gameInfo.id + "_TUTORIAL"), container.transform);
            }
            // The game may have no controller; then it gets no vs-computer or difficulty setting.
            LevelController levelController = GetLevelController(true);
            // What the game reads from its start on.
            if (levelController != null) {
                levelController.isVsComputer = gameInfo.isTwoPlayer && playingAgainstBot;
                levelController.difficultySetting = difficulty;
            }
            CheckHaveGameScore();
            // Before the game's Start, which may already report a resumed score.
            LoadTemporalHighScores();

            // The game's own Start runs before it hears that the game is initialized.
            yield return null;
            // LoadStreak runs before UpdateScorePostStart, which shows the streak, and
            // OnGameStartCommon sets the level number that UpdateScorePostStart and TrackGameStart
            // use.
            LoadStreak();
            OnGameStartCommon();
            InitializeGame();
            UpdateScorePostStart();
            TrackGameStart();
        }

        /// <summary>
        /// At most one score display stays on: the single-player one only when the game has no
        /// two-player score and shows a high score or a streak. The two-player displays are both
        /// hidden first, then the one chosen by UsingPvPLayout is turned on and set to zero for
        /// both sides.
        /// </summary>
        void UpdateScorePostStart() {
            gameScore.gameObject.SetActive(!gameInfo.hasTwoPlayerScore && (gameInfo.hasSinglePlayerScoreWithHighScore || gameInfo.hasStreakAsScore));
            gameScoreTwoPlayerPvE.gameObject.SetActive(false);
            gameScoreTwoPlayerPvP.gameObject.SetActive(false);
            if (gameInfo.hasTwoPlayerScore) {
                gameScoreTwoPlayer.gameObject.SetActive(true);
                gameScoreTwoPlayer.Setup(gameInfo);
                gameScoreTwoPlayer.ShowScore(true);
                gameScoreTwoPlayer.SetScoreYou(0);
                gameScoreTwoPlayer.SetScoreBot(0);
            } else if (gameScore.gameObject.activeSelf) {
                gameScore.SetIsStreak(gameInfo.hasStreakAsScore);
                gameScore.SetDifficulty(difficulty);
                // A streak game shows the loaded streak; any other shows the controller's score,
                // or 0 without one. isOnStart keeps this first value from being marked as a best.
                UpdateScoreUI(gameInfo.hasStreakAsScore ? currentStreak : GetLevelControllerExt(true)?.score ?? 0, true);
            }
            gameLevel.gameObject.SetActive(gameInfo.isLevelBased);
            if (gameInfo.isLevelBased) {
                gameLevel.SetLevel(levelNumberOnGameStart, false);
            }
        }


        void SetBaseCamera(Camera baseCamera) {
            // The loader's camera shows while no game brings a camera of its own.
            baseCamera.enabled = game == null || game.GetComponentInChildren<Camera>(true) == null;
        }


        void LoadTemporalHighScores() {
            // The key has the same game id and difficulty parts as the streak key, so each
            // difficulty keeps separate bests.
            temporalHighScores = TemporalHighscores.Load("highscores_" + gameInfo.id + "_" + difficulty);
            if (gameInfo.hasSinglePlayerScoreWithHighScore) {
                gameScore.InitHighScores(ApplyOverride(temporalHighScores.today, dailyHighScoreOverride),
                    ApplyOverride(temporalHighScores.thisWeek, weeklyHighScoreOverride),
                    ApplyOverride(temporalHighScores.allTime, allTimeHighScoreOverride));
            }
        }

        internal override Player GetNextStartingPlayer() {
            // The players take turns to start.
            Player player = nextStartingPlayer;
            // In a one-player game GetNextPlayerInTurnCycle always gives Red, so Red always
            // starts.
            nextStartingPlayer = GetNextPlayerInTurnCycle(player);
            return player;
        }

        internal override void ShowCountdown(float gameRotation, Action callback) {
            // The view has no countdown to show: the game goes on at once.
            callback();
        }

        internal override void ChangeTurn(Player player) {
            currentPlayer = player;
            // Only Blue can be the computer, and only in a two-player game against the bot.
            bool bot = IsPlayerBot(player);
            turnRed.canvasGroup.alpha = player == Player.Red ? 1f : 0f;
            turnBlue.canvasGroup.alpha = player == Player.Blue && !bot ? 1f : 0f;
            turnBot.canvasGroup.alpha = bot ? 1f : 0f;
        }

        internal void MakeChangeTurnNotBlockInput() {
            // The turn panels stay visible but no longer take taps meant for the game below them.
            turnRed.canvasGroup.blocksRaycasts = false;
            turnBlue.canvasGroup.blocksRaycasts = false;
            turnBot.canvasGroup.blocksRaycasts = false;
        }

        internal override void StopTurnTimer() {
            turnRed.canvasGroup.alpha = 0f;
            turnBlue.canvasGroup.alpha = 0f;
            turnBot.canvasGroup.alpha = 0f;
        }

        public float CloseButtonWorldPosBottomY {
            // rect.min is the local lower-left corner, so this is the world height of the close
            // button's bottom edge.
            get { return closeButtonRect.TransformPoint(closeButtonRect.rect.min).y; }
        }

        internal override void ShowCloseButton(bool show) {
            closeButton.SetActive(show);
        }

        internal override void ShowUIScore(bool show) {
            // Two-player games only hide the score values; one-player games turn the whole score
            // object on or off.
            if (gameInfo.hasTwoPlayerScore) {
                gameScoreTwoPlayer.ShowScore(show);
            } else {
                gameScore.gameObject.SetActive(show);
            }
        }

        internal override void ShowVictoryScreen() {
            // The winner the game named, else the best score; two best scores alike are a draw.
            Player? winner = null;
            double best = double.MinValue;
            bool tie = false;
            // Example: Red 3 and Blue 3 set tie, so the result is a draw; Red 3 and Blue 1 give
            // Red. A later higher score clears an earlier tie.
            foreach (Player player in GetPlayersPlaying()) {
                double score = scores[player];
                if (score > best) {
                    best = score;
                    winner = player;
                    tie = false;
                } else if (score == best) {
                    tie = true;
                }
            }
            // A winner named by the game wins even over a tie in scores.
            Victory(namedWinner ?? (tie ? null : winner));
        }

        void Victory(Player? player) {
            StartCoroutine(VictoryCo(player));
        }

        /// <summary>
        /// PvP layout is also used against the computer when the game asks for it.
        /// </summary>
        bool PlayingVsHuman => gameInfo.isTwoPlayer && !playingAgainstBot;
        bool UsingPvPLayout => PlayingVsHuman || gameInfo.usePvpLayoutEvenWhenPve;

        public void SetPlayerPosition(int pos) {
            playerPosition = pos;
        }

        /// <summary>
        /// A draw gives null. lastGameWon is true for any human winner, so in PvP either side's win
        /// counts as won. Against the computer the streak grows by one on a win and goes back to 0
        /// on a loss or draw. After two seconds the success panel shows for a win or any PvP game,
        /// the fail panel otherwise; its choice then goes to OnCompletion.
        /// </summary>
        IEnumerator VictoryCo(Player? player) {
            animatingGameFinished = true;
            finished = true;
            lastGameWon = player != null && !IsPlayerBot(player.Value);
            if (player == null) {
                draw.SetActive(true);
            } else if (PlayingVsHuman) {
                (player == Player.Red ? victoryScreenRed : victoryScreenBlue).SetActive(true);
            } else if (lastGameWon) {
                victory.gameObject.SetActive(true);
                victory.SetPosition(playerPosition);
            } else {
                defeat.SetActive(true);
            }
            // Against the computer, wins in a row make the streak.
            if (!PlayingVsHuman) {
                currentStreak = lastGameWon ? currentStreak + 1 : 0;
                SaveStreak();
            }
            PutStreakInStats();
            TrackGameEnd();
            yield return new WaitForSeconds(2f);
            animatingGameFinished = false;
            (lastGameWon || PlayingVsHuman ? gameOverSuccess : gameOverFail).Show(gameInfo, difficulty, OnCompletion);
        }

        public void OnLanguageChange() {
            // A game plays in the language it started with: a new one starts it again.
            if (game != null && GetLanguage() != gameStartedWithLanguage) {
                // Plays the game again rather than returning to the menu.
                EndGame(false, true);
            }
        }

        internal override void ShowVictoryScreenSinglePlayer(GameFinishedState gameFinishedState) {
            StartCoroutine(GameOverCo(gameFinishedState));
        }

        void DoEndOrRestart(bool playAgain, bool restartFirst = false, bool won = true) {
            if (restartFirst) {
                TrackGameRestart();
            }
            // The flag passed as triggerRateApp is set only for a won game that is not played
            // again.
            EndGame(won && !playAgain, playAgain);
        }

        void OnCompletion(bool playAgain) {
            // Called by the game-over panel with the player's choice to play again or leave.
            DoEndOrRestart(playAgain, false, lastGameWon);
        }

        public void NoteEndReason(string reason) {
            // Creates the tracking dictionary when needed, so an end reason can be noted before
            // anything else set it.
            extraTrackingInf ??= new Dictionary<string, object>();
            extraTrackingInf["endReason"] = reason;
        }

        public void CheckHaveEndReason() {
            // Only warns; the game still ends normally without a reason.
            if (extraTrackingInf == null || !extraTrackingInf.ContainsKey("endReason")) {
                Debug.LogWarning($"No end reason noted for {gameId}");
            }
        }

        public void OnLevelComplete(Action doIfContinuing, Action doIfNotQuittingPriorToAd) {
        }

        public void ShowInterstitialMaybe(Action doIfContinuing) {
        }

        public void ShowAdBreakPopup() {
            adBreakPopup.SetActive(true);
        }

        public void HideAdBreakPopup() {
            adBreakPopup.SetActive(false);
        }

        void PutStreakInStats() {
            // Sent only for games that keep statistics; the streak is stored as text under the key
            // "streak".
            if (gameInfo.hasStatistics) {
                Statistics.UpdateStatistics(gameInfo.id, difficulty, new Statistic { key = "streak", value = currentStreak.ToString() }, false);
            }
        }

        /// <summary>
        /// Each player's time, rounds won and rounds lost (those another player won) and, for a game left before its end,
        /// one game left. A game of one player is one round.
        /// </summary>
        void PutGameInStats(bool left) {
            // Each player gets one record, keyed title_1, title_2 in the order GetPlayersPlaying
            // gives. With Red 3 and Blue 1, rounds is 4, so Red has 3 won and 1 lost and Blue 1
            // won and 3 lost; fractional scores are cut by the int cast. A one-player game records
            // 1 won or 1 lost, or none of either with one left when it was left early. Time is
            // whole seconds since the start.
            List<Player> players = GetPlayersPlaying();
            double rounds = players.Sum(player => scores[player]);
            for (int i = 0; i < players.Count; i++) {
                int won = gameInfo.isTwoPlayer ? (int)scores[players[i]] : !left && lastGameWon ? 1 : 0;
                int lost = gameInfo.isTwoPlayer ? (int)(rounds - scores[players[i]]) : !left && !lastGameWon ? 1 : 0;
                StatisticsTracker.AddGame(gameInfo.id, difficulty, $"title_{i + 1}", Mathf.RoundToInt(Time.time - gameStartedAt), won, lost, left ? 1 : 0);
            }
        }

        public void SetGameOverFailWord(string word, string lang, bool showReportButton) {
            gameOverFail.SetCorrectWord(word, lang, showReportButton);
        }

        public void SetGameOverSuccessWord(string word, string lang, bool showReportButton) {
            gameOverSuccess.SetLastWord(word, lang, showReportButton);
        }

        void OnApplicationQuit() {
            // Quitting is handled as a final pause.
            OnApplicationPause(true);
        }

        void OnApplicationPause(bool paused) {
            // A finished game, or none at all, has nothing to lose and nothing to report.
            if (game == null || finished) {
                return;
            }
            // A streak game left while playing is lost unless the player comes back to it.
            if (gameInfo.hasStreakAsScore) {
                // Coming back from a pause clears the flag again, so only an app that never comes
                // back leaves it set for LoadStreak to count as a loss.
                SetPendingLevelFailed(paused);
            }
            if (paused) {
                // The game may keep its state before the app goes.
                GetLevelControllerExt(true)?.OnAboutToPause();
                TrackGameSuspend();
            }
        }

        /// <summary>
        /// The score comes from the controller, or 0 without one; a streak game uses the new streak
        /// instead. Example: a win with a streak of 4 makes it 5 and reports 5, and a loss makes it
        /// 0. The stored bests are updated with the real score, and after one second a high-score
        /// game shows the panel with scores, others the success or fail panel.
        /// </summary>
        IEnumerator GameOverCo(GameFinishedState gameFinishedState = GameFinishedState.SINGLE_GAME_OVER) {
            animatingGameFinished = true;
            finished = true;
            lastGameWon = gameFinishedState == GameFinishedState.SINGLE_WIN;
            LevelControllerExt levelController = GetLevelControllerExt(true);
            double score = levelController != null ? levelController.score : 0;
            if (gameInfo.hasStreakAsScore) {
                currentStreak = lastGameWon ? currentStreak + 1 : 0;
                SaveStreak();
                score = currentStreak;
                UpdateScoreUI(currentStreak, false);
            }
            if (gameInfo.hasSinglePlayerScoreWithHighScore) {
                temporalHighScores.Update(score);
                gameScore.GameEnding();
            }
            PutStreakInStats();
            TrackGameEnd();
            yield return new WaitForSeconds(1f);
            animatingGameFinished = false;
            GameOver gameOver = gameInfo.hasSinglePlayerScoreWithHighScore ? gameOverWithScore : lastGameWon ? gameOverSuccess : gameOverFail;
            if (gameInfo.hasSinglePlayerScoreWithHighScore) {
                gameOver.FillScores(score, temporalHighScores, difficulty);
            }
            gameOver.Show(gameInfo, difficulty, OnCompletion);
        }

        internal override bool IsPlayerBot(Player player) {
            // Only Blue in a two-player game against the bot is the computer.
            return gameInfo.isTwoPlayer && playingAgainstBot && player == Player.Blue;
        }

        internal override bool IsPlayerPlaying(Player player) {
            // Red plays every game; Blue only plays in two-player games.
            return player == Player.Red || (gameInfo.isTwoPlayer && player == Player.Blue);
        }

        internal override Player GetNextPlayerInTurnCycle(Player player){
            // Two-player games alternate Red and Blue; one-player games always give Red.
            return gameInfo.isTwoPlayer && player == Player.Red ? Player.Blue : Player.Red;
        }

        internal override void PlaceUIExitAtTop(){
            // Only the vertical anchors change; the horizontal anchor is kept.
            closeButtonRect.anchorMin = closeButtonRect.anchorMax = new Vector2(closeButtonRect.anchorMin.x, 1f);
        }

        internal override void PlaceUIExitAtBottom(){
            closeButtonRect.anchorMin = closeButtonRect.anchorMax = new Vector2(closeButtonRect.anchorMin.x, 0f);
        }

        internal override void PlaceUIScoreAtTop(){
            // Moves whichever two-player display UsingPvPLayout picks.
            RectTransform score = (RectTransform)gameScoreTwoPlayer.transform;
            score.anchorMin = score.anchorMax = new Vector2(score.anchorMin.x, 1f);
        }

        internal override void PlaceUIScoreAtBottom(){
            RectTransform score = (RectTransform)gameScoreTwoPlayer.transform;
            score.anchorMin = score.anchorMax = new Vector2(score.anchorMin.x, 0f);
        }

        internal override void Exit(){
            // Takes the same path as a tap on the close button, confirmation included.
            OnCloseButtonTapped();
        }

        void EndGame(bool triggerRateApp, bool playAgain = false, Action doOnCompletion = null) {
            // doOnCompletion runs after the new game has loaded or the menu has opened.
            StartCoroutine(EndGameRoutine(triggerRateApp, playAgain, false, doOnCompletion));
        }

        public void SetExtraTrackingInf(Dictionary<string, object> inf) {
            extraTrackingInf = inf;
        }

        public void TrackGameRestart() {
            // A restart quits this game and begins the next.
            NoteCloseForTracking();
            // Cleared after the quit has been reported, so the new game can later be reported as
            // finished or quit.
            alreadyTrackedGameEnd = false;
            gameStartedAt = Time.time;
            TrackGameStart();
        }

        void NoteWhetherPvp() {
            extraTrackingInf ??= new Dictionary<string, object>();
            // Recorded at each tracked start, since the same view can host PvP and PvE games.
            extraTrackingInf["pvp"] = PlayingVsHuman;
        }

        void TrackGameStart() {
            NoteWhetherPvp();
            gameTimeSinceLastReported.Reset();
            // The interval timer starts afresh, so later reports measure from this start.
            Tracking.instance.TrackLevelBegin(gameId, difficulty.ToString(), levelNumberOnGameStart, extraTrackingInf);
        }

        void TrackGameSuspend() {
            // Sends the total time since the start and the time since the last report, then starts
            // a new interval for the next report.
            Tracking.instance.TrackLevelSuspend(gameId, difficulty.ToString(), Time.time - gameStartedAt, gameTimeSinceLastReported.Seconds, extraTrackingInf);
            gameTimeSinceLastReported.Reset();
        }

        void TrackGameEnd() {
            // Statistics are written here too, so a second call would count the game twice.
            if (alreadyTrackedGameEnd) {
                return;
            }
            alreadyTrackedGameEnd = true;
            PutGameInStats(false);
            // Kept so others can read what was sent with the last finished game.
            lastExtraTrackingInf = extraTrackingInf;
            Tracking.instance.TrackLevelFinished(gameId, difficulty.ToString(), levelNumberOnGameStart, Time.time - gameStartedAt, gameTimeSinceLastReported.Seconds, extraTrackingInf);
        }

        void DoMinimalCleanup() {
            // The game may keep its state before it goes.
            GetLevelControllerExt(true)?.OnAboutToExit();
            // The game and any tutorial go; Unity destroys them at the end of the frame, not at
            // once.
            foreach (Transform child in container.transform) {
                Destroy(child.gameObject);
            }
            // OnAboutToExit must run before these lines, because afterwards GetLevelControllerExt
            // can no longer find the old controller.
            game = null;
            gotLevelController = false;
            gotLevelControllerBase = false;
            levelControllerExt = null;
            levelControllerBase = null;
            victory.gameObject.SetActive(false);
            defeat.SetActive(false);
            draw.SetActive(false);
            victoryScreenBlue.SetActive(false);
            victoryScreenRed.SetActive(false);
            gameOverSuccess.gameObject.SetActive(false);
            gameOverFail.gameObject.SetActive(false);
            gameOverWithScore.gameObject.SetActive(false);
            transitionViewController.gameObject.SetActive(false);
            toastHint.Hide();
        }

        void OnGameStartCommon() {
            // A restart resets this again through TrackGameRestart; a language change later
            // compares against the language saved here.
            gameStartedAt = Time.time;
            gameStartedWithLanguage = GetLanguage();
            finished = false;
            LevelControllerExt levelController = GetLevelControllerExt(true);
            levelNumberOnGameStart = levelController != null ? levelController.levelNumber : 0;
            // ActivateRestartButton with no arguments also clears any restart overrides left from
            // the earlier game.
            ShowCloseButton(true);
            ActivateRestartButton();
            statisticsButton.gameObject.SetActive(false);
        }

        IEnumerator DoUnloadUnusedAssets() {
            yield return Resources.UnloadUnusedAssets();
        }

        IEnumerator EndGameRoutine(bool triggerRateApp, bool playAgain = false, bool onlyEndIfNeeded = false, Action doIfContinuing = null, Action doIfNotQuittingPriorToAd = null, bool doingInGameInterstitial = false, bool doingInBetweenLevelsAd = false) {
            // A second request while one teardown runs is ignored, and with onlyEndIfNeeded
            // nothing happens when no game is loaded. closingAlready stays set until the next
            // StartGameCo clears it.
            if (closingAlready || (onlyEndIfNeeded && game == null)) {
                yield break;
            }
            closingAlready = true;
            // The question that led here closes first.
            yield return new WaitWhile(() => confirmClosePopup.isClosing || restartPopup.isClosing);
            // Runs while the game is still loaded, before the cleanup.
            doIfNotQuittingPriorToAd?.Invoke();
            DoMinimalCleanup();
            // Runs after the game's objects were marked for destruction, so their assets can be
            // freed before the next game loads.
            yield return DoUnloadUnusedAssets();
            if (playAgain) {
                // Reloads from lastGameInfo, which holds the game just ended.
                yield return StartGameCo(lastGameInfo, doingInGameInterstitial, doingInBetweenLevelsAd);
            } else {
                // Back to the menu.
                Show(false);
                GamesListPopupView.instance.Open();
            }
            // Runs after the new game has started or the menu has opened.
            doIfContinuing?.Invoke();
        }

        internal override void ShowBannerAd() {
        }

        void HideBannerAd() {
        }

        void OnBannerHeight(float height) {
        }

        internal override bool IsRewardedAdReady() {
            return false;
        }

        internal override void ShowRewardedAd(Action<bool, string> callback) {
        }

        internal override void ShowHouseAd(int countdownSeconds, Action callback) {
            // The popup calls back when its countdown has run.
            HouseAdPopupView.Open(countdownSeconds, callback);
        }

        internal void ShowRewardedAd(Action<bool, string> callback, RewardedAdReason reason) {
        }

        /// <summary>
        /// Example: with bests all time 500, this week 300 and today 200, a previous score of 250
        /// and a new score of 320, the week's best is shown. Only the widest best passed is marked.
        /// Nothing is marked on the first call of a game or when the score does not rise.
        /// </summary>
        void UpdateScoreUI(double score, bool isOnStart) {
            gameScore.SetScore(score);
            // A score past a best shows in that best's row and the wider ones.
            if (gameInfo.hasSinglePlayerScoreWithHighScore && score > previousScore && !isOnStart) {
                if (score > temporalHighScores.allTime) {
                    gameScore.SetHighScore(score, GameScoreSinglePlayer.Period.AllTime, isOnStart, false);
                } else if (score > temporalHighScores.thisWeek) {
                    gameScore.SetHighScore(score, GameScoreSinglePlayer.Period.ThisWeek, isOnStart, false);
                } else if (score > temporalHighScores.today) {
                    gameScore.SetHighScore(score, GameScoreSinglePlayer.Period.Today, isOnStart, false);
                }
            }
            previousScore = score;
        }

        void DoPostUpdateScoreStuff(Player player, double score) {
            if (gameInfo.hasTwoPlayerScore) {
                gameScoreTwoPlayer.SetScore(score, player);
            }
        }

        internal override void UpdateScore(Player player, double score) {
            // Kept for ShowVictoryScreen and PutGameInStats, which compare and sum these values.
            scores[player] = score;
            DoPostUpdateScoreStuff(player, score);
        }

        internal override void UpdateScoreSingle(double score) {
            UpdateScoreUI(score, false);
        }

        public bool ShowToast(string message, float autoHideAfter, ToastOptions opts) {
            // Returns false and shows nothing while another toast is up.
            return ShowToastCommon(null, message, autoHideAfter, opts);
        }

        public bool ToastIsShowing() {
            return toastHint.isShowing;
        }

        public TimerExcludingAppPauses LastHidToastTimer() {
            return null;
        }

        public void HideToast(bool instant = false) {
            toastHint.Hide();
        }

        public void SetRestartButtonGreyed(bool greyed) {
            // The two buttons swap, so exactly one of them is visible afterwards.
            restartButton.gameObject.SetActive(!greyed);
            inactiveRestartButton.gameObject.SetActive(greyed);
        }

        public void ActivateRestartButton(Action onRestartDeclined = null, Action onRestartTappedOverride = null, bool showRestartButton = true, Action onInactiveRestartTapped = null) {
            this.onRestartDeclined = onRestartDeclined;
            this.onRestartTappedOverride = onRestartTappedOverride;
            this.onInactiveRestartTapped = onInactiveRestartTapped;
            // showRestartButton false hides both restart buttons.
            restartButton.gameObject.SetActive(showRestartButton);
            inactiveRestartButton.gameObject.SetActive(false);
        }

        public void ActivateStatisticsButton(Action onStatisticsButtonTapped) {
            this.onStatisticsButtonTapped = onStatisticsButtonTapped;
            statisticsButton.gameObject.SetActive(true);
        }

        public void OnStatisticsButtonTapped() {
            onStatisticsButtonTapped?.Invoke();
        }

        void UpdateCanTap(LevelControllerExt.CanTapIndex index, bool newValue, bool withDelay) {
            GetLevelControllerExt(true)?.SetCanTap(index, newValue);
        }

        public void ShowResumePopup() {
            // The game takes no taps while the popup is open; each answer lets it take them again.
            DisableTapping();
            resumePopup.Open(gameInfo.resumeTitle, null, null);
        }

        public void OnResumeYes() {
            resumePopup.Close();
            PermitTapping();
            GetLevelControllerExt(true)?.OnResumeYes();
        }

        public void OnResumeNo() {
            resumePopup.Close();
            PermitTapping();
            // Declining to resume restarts the game in place through its controller.
            GetLevelControllerExt(true)?.TryRestart();
        }

        public void OnInactiveRestartButtonTapped() {
            onInactiveRestartTapped?.Invoke();
        }

        public void OnRestartButtonTapped() {
            // An override set by the game takes the tap over completely.
            if (onRestartTappedOverride != null) {
                onRestartTappedOverride();
                return;
            }
            // With nothing to lose the restart happens without asking.
            if (!GameHasDoneSomething(true)) {
                OnRestartYes();
                return;
            }
            DisableTapping();
            // The popup uses a different description when restarting would end a streak above
            // zero.
            bool endsStreak = gameInfo.hasStreakAsScore && currentStreak > 0;
            restartPopup.Open(gameInfo.restartTitle, endsStreak ? gameInfo.restartDescriptionWhenWillEndStreak : gameInfo.restartDescription, gameInfo.restartYesText);
        }

        public void OnRestartYes() {
            // Also reached without the popup when there is nothing to lose, so it closes the popup
            // only if it is open.
            if (restartPopup.isOpen) {
                restartPopup.Close();
            }
            PermitTapping();
            // Restarting an unfinished streak game counts as losing it.
            if (gameInfo.hasStreakAsScore && !finished) {
                ResetStreak();
            }
            // The game restarts in place when it can, else it starts again from its prefab.
            LevelControllerExt levelController = GetLevelControllerExt(true);
            // When the controller cannot restart in place, DoEndOrRestart tracks the restart and
            // reloads the game from its prefab.
            if (levelController != null && levelController.TryRestart()) {
                TrackGameRestart();
                return;
            }
            DoEndOrRestart(true, true);
        }

        public void OnRestartNo() {
            restartPopup.Close();
            PermitTapping();
            // Lets the game react to the player keeping the current game.
            onRestartDeclined?.Invoke();
        }

        public void OnExitButtonTappedNotHeld() {
            // The timer is reset on each such tap before the close runs.
            timeSinceLastExitButtonTap.Reset();
            OnCloseButtonTapped();
        }

        public void OnCloseButtonTapped() {
            // Taps while closing or while the question is already open are ignored.
            if (closingAlready || confirmClosePopup.isOpen) {
                return;
            }
            // A game under way asks first.
            if (gameInfo.closeNeedsConfirmation && GameHasDoneSomething(true)) {
                DisableTapping();
                confirmClosePopup.Open();
                return;
            }
            // Reported as quit before teardown; NoteCloseForTracking does nothing when the end was
            // already reported.
            NoteCloseForTracking();
            EndGame(false);
        }

        void NoteCloseForTracking() {
            // Shares alreadyTrackedGameEnd with TrackGameEnd, so a game reported as finished is
            // not also reported as quit.
            if (alreadyTrackedGameEnd) {
                return;
            }
            alreadyTrackedGameEnd = true;
            // Statistics count this game as left.
            PutGameInStats(true);
            Tracking.instance.TrackLevelQuit(gameId, difficulty.ToString(), levelNumberOnGameStart, Time.time - gameStartedAt, gameTimeSinceLastReported.Seconds, extraTrackingInf);
        }

        public void OnConfirmCloseYes() {
            // The popup is closed before EndGame, and EndGameRoutine waits until it has finished
            // closing.
            confirmClosePopup.Close();
            // Leaving a streak game before its end loses the streak.
            if (gameInfo.hasStreakAsScore && !finished) {
                ResetStreak();
            }
            NoteCloseForTracking();
            EndGame(false);
        }

        public void OnConfirmCloseNo() {
            confirmClosePopup.Close();
            // The game carries on and takes taps again.
            PermitTapping();
        }

        bool ShowToastCommon(string tag, string message, float autoHideAfter, ToastOptions opts) {
            // An earlier toast is never replaced; the new one is dropped.
            if (toastHint.isShowing) {
                return false;
            }
            toastHint.Show(message, autoHideAfter);
            return true;
        }

        void DisableTapping() {
            // Only the Popup flag of the controller is changed, and only when a LevelControllerExt
            // is present.
            UpdateCanTap(LevelControllerExt.CanTapIndex.Popup, false, false);
        }

        void PermitTapping() {
            UpdateCanTap(LevelControllerExt.CanTapIndex.Popup, true, false);
        }

        string HideToastWithStatus() {
            // Reports whether a toast was up before hiding.
            string status = ToastIsShowing() ? "hidden" : "none";
            HideToast();
            return status;
        }

        IEnumerator EndGameAndMaybeGoHomeCo(bool goHome) {
            // goHome false plays the same game again instead of returning to the menu.
            yield return EndGameRoutine(false, !goHome);
        }

        internal static double ApplyOverride(double real, double overriden) {
            // Example: a stored best of 120 with override 0 stays 120; with override 500 the
            // display shows 500.
            return overriden > 0 ? overriden : real;
        }
    }
}
