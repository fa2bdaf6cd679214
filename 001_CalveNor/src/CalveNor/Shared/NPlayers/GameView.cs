/*
 * Base view for a game mode. It keeps per-match settings and scores, and declares virtual hooks
 * for turns, scores, ads, countdowns, victory screens, UI layout and joysticks, which a subclass
 * overrides per scene. Each hook that is left unoverridden logs an error naming itself and the
 * scene, then returns its type's default. Awake publishes the object as the static instance that
 * components such as GameJoystickView call into. InitializeGame asks the IsPlayerPlaying override
 * which players take part, maps each one to this view in a static table, and then raises
 * OnGameInitialized.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace CalveNor.Shared.NPlayers
{
    internal class GameView : MonoBehaviour
    {
        static GameView _instance;
        /// <summary>
        /// Holds the GameView that ran Awake most recently; a later view replaces an earlier one,
        /// and OnDestroy sets it to null whichever view it holds.
        /// </summary>
        internal static GameView instance
        {
            get { return _instance; }
            private set { _instance = value; }
        }

        private static Player[] DEFAULT_PLAYERS_ORDER = new Player[] { Player.Green, Player.Blue, Player.Yellow, Player.Red };

        /// <summary>
        /// The view of each player in the game, set by InitializeGame.
        /// </summary>
        internal static Dictionary<Player, GameView> instances = new Dictionary<Player, GameView>();

        /// <summary>
        /// Raised by InitializeGame; level controllers start their game on it.
        /// </summary>
        internal static event System.Action OnGameInitialized;

        [SerializeField] internal AimingView aimingView;
        [SerializeField] internal PlayerStatusView playerStatus;
        [SerializeField] internal TransitionViewController transitionViewController;

        [Header("Global Player Colors")]
        public Color blueColor;
        public Color blueBackgroundColor;
        public Color redColor;
        public Color redBackgroundColor;
        public Color greenColor;
        public Color greenBackgroundColor;
        public Color yellowColor;
        public Color yellowBackgroundColor;

        Scores _scores;
        Difficulty _difficulty;
        bool _playingTeamMatch;
        bool _playingAgainstBot;
        bool _finished;
        int _playersCount;

        internal Scores scores => _scores;
        /// <summary>
        /// These properties are virtual so a subclass can read and write the setting from its own
        /// source; the base only stores the value in the backing field.
        /// </summary>
        internal virtual Difficulty difficulty { get { return _difficulty; } set { _difficulty = value; } }
        internal virtual bool playingTeamMatch { get { return _playingTeamMatch; } set { _playingTeamMatch = value; } }
        internal virtual bool playingAgainstBot { get { return _playingAgainstBot; } set { _playingAgainstBot = value; } }
        internal virtual bool finished { get { return _finished; } set { _finished = value; } }
        internal virtual int playersCount { get { return _playersCount; } set { _playersCount = value; } }
        /// <summary>
        /// Without an override, callers receive null.
        /// </summary>
        internal virtual string gameId
        {
            get
            {
                LogNotImplemented(MethodBase.GetCurrentMethod());
                return null;
            }
        }

        /// <summary>
        /// A subclass that overrides Awake must call base.Awake, or instance and scores stay unset.
        /// </summary>
        protected virtual void Awake()
        {
            instance = this;
            _scores = new Scores();
        }

        /// <summary>
        /// Makes this the view of every player playing, then raises OnGameInitialized.
        /// </summary>
        internal void InitializeGame()
        {
            // Clearing first stops players from an earlier game from still mapping to an old view.
            instances.Clear();
            foreach (Player player in GetPlayersPlaying())
                instances[player] = this;
            // The event fires only after the table is filled, so handlers can already read
            // instances.
            OnGameInitialized?.Invoke();
        }

        private void OnDestroy()
        {
            instance = null;
        }

        internal virtual void InitTurnView(GameTurnView turnView)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The base returns default(Player), the enum's zero value, after logging.
        /// </summary>
        internal virtual Player GetNextPlayerInTurnCycle(Player player)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
            return default;
        }

        /// <summary>
        /// Scans for the first entry equal to player and returns the entry after it, wrapping from
        /// the last entry back to the first. With the order Green, Blue, Yellow, Red, Blue gives
        /// Yellow and Red gives Green. A player that is not in the array, or an empty array, gives
        /// default(Player).
        /// </summary>
        internal Player GetNextPlayerInTurnCycle(Player[] playersOrder, Player player)
        {
            bool playerMatch;
            for (int i = 0; i < playersOrder.Length; i++)
            {
                playerMatch = playersOrder[i] == player;
                if (playerMatch)
                {
                    if (i == playersOrder.Length - 1)
                        return playersOrder[0];
                    else
                        return playersOrder[i + 1];
                }
            }

            return default;
        }

        /// <summary>
        /// The hooks from here down return false or default(T) after logging, unless a subclass
        /// overrides them.
        /// </summary>
        internal virtual bool IsPlayerBot(Player player)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
            return default;
        }

        /// <summary>
        /// The base returns false, so GetPlayersPlaying yields an empty list and InitializeGame
        /// maps no players.
        /// </summary>
        internal virtual bool IsPlayerPlaying(Player player)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
            return default;
        }

        internal virtual Player GetNextStartingPlayer()
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
            return default;
        }

        internal virtual void ShowBannerAd()
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual bool IsRewardedAdReady()
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
            return default;
        }

        /// <summary>
        /// The base never invokes callback, so the caller gets no result unless a subclass calls
        /// it.
        /// </summary>
        internal virtual void ShowRewardedAd(System.Action<bool, string> callback)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Likewise, the base never calls callback.
        /// </summary>
        internal virtual void ShowHouseAd(int countdownSeconds, System.Action callback)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual void ShowCloseButton(bool show)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The base never calls initialize, so a game that starts from it does not start without an
        /// override.
        /// </summary>
        internal virtual void ShowCountdown(float gameRotation, System.Action initialize)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual void StopCountdown()
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual void ShowPlayerStartSelection(System.Action<Player> onPlayerSelect)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The winner the game named when it finished (GameFinished with a player).
        /// </summary>
        internal Player? namedWinner;

        internal virtual void ShowVictoryScreen()
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual void ShowVictoryScreenSinglePlayer(GameFinishedState gameFinishedState)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual void Exit()
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Widens the long to double and forwards it, so subclasses only override the double
        /// overload; values above 2^53 get rounded.
        /// </summary>
        internal void UpdateScore(Player player, long score)
        {
            UpdateScore(player, (double)score);
        }

        internal virtual void UpdateScore(Player player, double score)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Same widening as UpdateScore, for the single-score display.
        /// </summary>
        internal void UpdateScoreSingle(long score)
        {
            UpdateScoreSingle((double)score);
        }

        internal virtual void UpdateScoreSingle(double score)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual void ChangeTurn(Player player)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The base never invokes onCompleted.
        /// </summary>
        internal virtual void StartTurnTimer(Player player, float duration, System.Action onCompleted)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual void StopTurnTimer()
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual void PrepareTurnTimer()
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Like every other UI placement hook below, this only logs in the base.
        /// </summary>
        internal virtual void PlaceUIExitAtTop()
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual void PlaceUIExitAtBottom()
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual void PlaceUIExitAtBottomCenter()
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual void PlaceUIScoreAtTop()
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual void PlaceUIScoreAtTopCenter()
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual void PlaceUIScoreAtBottom()
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual void ShowUIScore(bool show)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual void SetJoystickActive(Player player, bool active)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Called from GameJoystickView.Start, once for each joystick view in the scene.
        /// </summary>
        internal virtual void InitGameJoystickView(GameJoystickView joystickView)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
        }

        internal virtual JoystickMobile GetJoystickMobile(Player player)
        {
            LogNotImplemented(MethodBase.GetCurrentMethod());
            return default;
        }

        /// <summary>
        /// Builds a new list on each call, in the fixed order Red, Blue, Green, Yellow, keeping
        /// only the players the IsPlayerPlaying override reports. For example, if only Yellow and
        /// Red play, the result is [Red, Yellow].
        /// </summary>
        internal List<Player> GetPlayersPlaying()
        {
            List<Player> players = new List<Player>();

            if (IsPlayerPlaying(Player.Red))
                players.Add(Player.Red);

            if (IsPlayerPlaying(Player.Blue))
                players.Add(Player.Blue);

            if (IsPlayerPlaying(Player.Green))
                players.Add(Player.Green);

            if (IsPlayerPlaying(Player.Yellow))
                players.Add(Player.Yellow);

            return players;
        }

        private void LogNotImplemented(MethodBase methodBase)
        {
            // Passing gameObject as context lets the console select the object, and the scene name
            // shows which mode's subclass lacks the override. For a property getter, the name is
            // its accessor name, such as get_gameId.
            Debug.LogError($"Method '{methodBase.Name}' not implemented in this subclass ({gameObject.scene.name})", gameObject);
        }
    }
}
