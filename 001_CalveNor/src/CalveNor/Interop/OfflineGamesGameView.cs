using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CalveNor.SyviRex;
using CalveNor.OfflineGames.Game;
using CalveNor.OfflineGames.Main;
using CalveNor.Shared.Models;
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.Interop {
    /// <summary>
    /// Unity serializes this class's fields and sets them from the Inspector, so renaming a
    /// serialized field loses its assigned value in scenes and prefabs.
    /// </summary>
    class OfflineGamesGameView : GameView {
        /// <summary>
        /// The new modifier hides a base-class member of the same name, so code typed as GameView
        /// reads the base member, not this container.
        /// </summary>
        [SerializeField] new GameObject container;
        /// <summary>
        /// One Turn reference per side; bot, blue and red are separate objects with no shared
        /// instance.
        /// </summary>
        [SerializeField] Turn turnBot;
        [SerializeField] Turn turnBlue;
        [SerializeField] Turn turnRed;
        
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
       /// Public fields are serialized like the private SerializeField ones and can also be reached
       /// from other classes.
       /// </summary>
       public JButton restartButton;
       public JButton inactiveRestartButton;
       public JButton pauseButton;
       public JButton statisticsButton;

        [Header("Hi-Score overrides (set above 0 to hack for testing)"), SerializeField] double dailyHighScoreOverride;
        [SerializeField] double weeklyHighScoreOverride;
        [SerializeField] double allTimeHighScoreOverride;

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

        TemporalHighscores temporalHighScores;

        GameObject game;
        AudioListener loaderAudioListener;
        GameInfo gameInfo;

        float gameStartedAt;
        Language gameStartedWithLanguage;

        bool animatingGameFinished;

        Model model;

        /// <summary>
        /// Starts at zero, so an unloaded streak reads as no streak.
        /// </summary>
        int currentStreak = 0;

        bool alreadyTrackedGameEnd;
        bool scoreIsStarting;
        double previousScore;
        TimerExcludingAppPauses gameTimeSinceLastReported;
        TimerExcludingAppPauses timeSinceClosedInBetweenLevelsAd;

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
        Player nextStartingPlayer;
        ToastModel toastModel;
        /// <summary>
        /// Expression-bodied, so the expression is evaluated on every access; no value is stored.
        /// </summary>
        internal static OfflineGamesGameView instance => null;

        SmartToast needToHoldToQuit;

        DarkModeReapplier darkModeReapplier;

        /// <summary>
        /// Computed on every read; no value is stored.
        /// </summary>
        GameScoreTwoPlayer gameScoreTwoPlayer => null;

        internal override string gameId => null;

        public bool JustShowedBetweenLevelAd => false;
        public GameLevel GameLevel => null;

        string lastLoadedStreakKey;

        int playerPosition;

        Dictionary<string, object> extraTrackingInf;
        public Dictionary<string, object> lastExtraTrackingInf;
        public GameInfo lastGameInfo;

        Action onRestartDeclined;
        Action onRestartTappedOverride;
        Action onInactiveRestartTapped;
        Action onStatisticsButtonTapped;

        int levelNumberOnGameStart;

        TimerExcludingAppPauses timeSinceLastExitButtonTap;
        /// <summary>
        /// Readonly only pins the window object itself; its contents can still change after
        /// construction.
        /// </summary>
        readonly RollingWindow<Timer> recentExitTapsD;
        readonly RollingWindow<Timer> recentExitTapsT;

        public void ResetToastCounts() {
        }

        public void AddToastCountsToStringBuilder(StringBuilder sb) {
        }

        LevelController GetLevelController(bool okForControllerToBeNull = false) {
            return null;
        }

        LevelControllerExt GetLevelControllerExt(bool okForGameToBeNull = false) {
            return null;
        }

        bool GameHasDoneSomething(bool okForControllerToBeNull = false) {
            return false;
        }


        void CheckHaveGameScore() {
        }


        /// <summary>
        /// Unity calls Start by name after Awake, before the first frame update; renaming it stops
        /// the call.
        /// </summary>
        void Start() {
        }


        /// <summary>
        /// Unity invokes Awake by name, and it is an override, so any work GameView.Awake does
        /// depends on whether this version calls base.Awake.
        /// </summary>
        protected override void Awake() {
        }



        public void AddDebugOptions(DebugOptions.Category category) {
        }

        public Language GetLanguage() => default;

        string GetStreakKey() {
            return null;
        }

        string GetPendingLevelFailedKey() {
            return null;
        }

        void SaveStreak(bool saveToLastLoadedStreakKey = false) {
        }

        void LoadStreak() {
        }

        public void ResetStreak() {
        }

        void SetPendingLevelFailed(bool pending) {
        }

        public void ShowGameOverExtraLifePopup(Action<bool> callbackOnCompletion) {
        }

        void Show(bool show) {
        }

        /// <summary>
        /// Returns an IEnumerator in the Unity coroutine shape; it is meant to be run through
        /// StartCoroutine, not called for a direct result.
        /// </summary>
        public IEnumerator StartGameCo(GameInfo gameInfo, bool justShowedInGameInterstitial, bool justShowedBetweenLevelAd) {
            return null;
        }

        void UpdateScorePostStart() {
        }


        void SetBaseCamera(Camera baseCamera) {
        }


        void LoadTemporalHighScores() {
        }

        internal override Player GetNextStartingPlayer() {
            return default;
        }

        internal override void ShowCountdown(float gameRotation, Action callback) {
        }

        internal override void ChangeTurn(Player player) {
        }

        internal void MakeChangeTurnNotBlockInput() {
        }

        internal override void StopTurnTimer() {
        }

        public float CloseButtonWorldPosBottomY {
            get { return 0f; }
        }

        internal override void ShowCloseButton(bool show) {
        }

        internal override void ShowUIScore(bool show) {
        }

        internal override void ShowVictoryScreen() {
        }

        void Victory(Player? player) {
        }

        bool PlayingVsHuman => false;
        bool UsingPvPLayout => false;

        public void SetPlayerPosition(int pos) {
        }

        IEnumerator VictoryCo(Player? player) {
            return null;
        }

        public void OnLanguageChange() {
        }

        internal override void ShowVictoryScreenSinglePlayer(GameFinishedState gameFinishedState) {
        }

        void DoEndOrRestart(bool playAgain, bool restartFirst = false, bool won = true) {
        }

        void OnCompletion(bool playAgain) {
        }

        public void NoteEndReason(string reason) {
        }

        public void CheckHaveEndReason() {
        }

        public void OnLevelComplete(Action doIfContinuing, Action doIfNotQuittingPriorToAd) {
        }

        public void ShowInterstitialMaybe(Action doIfContinuing) {
        }

        public void ShowAdBreakPopup() {
        }

        public void HideAdBreakPopup() {
        }

        void PutStreakInStats() {
        }

        public void SetGameOverFailWord(string word, string lang, bool showReportButton) {
        }

        public void SetGameOverSuccessWord(string word, string lang, bool showReportButton) {
        }

        /// <summary>
        /// Unity message called by name when the application quits; renaming it stops the call.
        /// </summary>
        void OnApplicationQuit() {
        }

        /// <summary>
        /// Unity message called by name with true when the app goes to the background and false
        /// when it returns.
        /// </summary>
        void OnApplicationPause(bool paused) {
        }

        IEnumerator GameOverCo(GameFinishedState gameFinishedState = GameFinishedState.SINGLE_GAME_OVER) {
            return null;
        }

        internal override bool IsPlayerBot(Player player) {
            return false;
        }

        internal override bool IsPlayerPlaying(Player player) {
            return false;
        }

        internal override Player GetNextPlayerInTurnCycle(Player player){
            return default;
        }

        internal override void PlaceUIExitAtTop(){}

        internal override void PlaceUIExitAtBottom(){}

        internal override void PlaceUIScoreAtTop(){}

        internal override void PlaceUIScoreAtBottom(){}

        internal override void Exit(){
        }

        void EndGame(bool triggerRateApp, bool playAgain = false, Action doOnCompletion = null) {
        }

        public void SetExtraTrackingInf(Dictionary<string, object> inf) {
        }

        public void TrackGameRestart() {
        }

        void NoteWhetherPvp() {
        }

        void TrackGameStart() {
        }

        void TrackGameSuspend() {
        }

        void TrackGameEnd() {
        }

        void DoMinimalCleanup() {
        }

        void OnGameStartCommon() {
        }

        IEnumerator DoUnloadUnusedAssets() {
            return null;
        }

        /// <summary>
        /// Every flag defaults to false and both callbacks to null, so callers pass only the
        /// options they need.
        /// </summary>
        IEnumerator EndGameRoutine(bool triggerRateApp, bool playAgain = false, bool onlyEndIfNeeded = false, Action doIfContinuing = null, Action doIfNotQuittingPriorToAd = null, bool doingInGameInterstitial = false, bool doingInBetweenLevelsAd = false) {
            return null;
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
        }

        internal void ShowRewardedAd(Action<bool, string> callback, RewardedAdReason reason) {
        }

        void UpdateScoreUI(double score, bool isOnStart) {
        }

        void DoPostUpdateScoreStuff(Player player, double score) {
        }

        internal override void UpdateScore(Player player, double score) {
        }

        internal override void UpdateScoreSingle(double score) {
        }

        public bool ShowToast(string message, float autoHideAfter, ToastOptions opts) {
            return false;
        }

        public bool ToastIsShowing() {
            return false;
        }

        public TimerExcludingAppPauses LastHidToastTimer() {
            return null;
        }

        public void HideToast(bool instant = false) {
        }

        public void SetRestartButtonGreyed(bool greyed) {
        }

        /// <summary>
        /// Every argument is optional, and showRestartButton defaults to true, so a bare call shows
        /// the button with no callbacks attached.
        /// </summary>
        public void ActivateRestartButton(Action onRestartDeclined = null, Action onRestartTappedOverride = null, bool showRestartButton = true, Action onInactiveRestartTapped = null) {
        }

        public void ActivateStatisticsButton(Action onStatisticsButtonTapped) {
        }

        public void OnStatisticsButtonTapped() {
        }

        void UpdateCanTap(LevelControllerExt.CanTapIndex index, bool newValue, bool withDelay) {
        }

        public void ShowResumePopup() {
        }

        public void OnResumeYes() {
        }

        public void OnResumeNo() {
        }

        public void OnInactiveRestartButtonTapped() {
        }

        public void OnRestartButtonTapped() {
        }

        public void OnRestartYes() {
        }

        public void OnRestartNo() {
        }

        public void OnExitButtonTappedNotHeld() {
        }

        public void OnCloseButtonTapped() {
        }

        void NoteCloseForTracking() {
        }

        public void OnConfirmCloseYes() {
        }

        public void OnConfirmCloseNo() {
        }

        bool ShowToastCommon(string tag, string message, float autoHideAfter, ToastOptions opts) {
            return false;
        }

        void DisableTapping() {
        }

        void PermitTapping() {
        }

        string HideToastWithStatus() {
            return null;
        }

        IEnumerator EndGameAndMaybeGoHomeCo(bool goHome) {
            return null;
        }

        internal static double ApplyOverride(double real, double overriden) {
            return 0;
        }
    }
}
