using System.Collections.Generic;
using CalveNor.Interop;
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.SyviRex
{
    public partial class LevelControllerExt
    {
        /// <summary>
        /// The game being played, as the view started it: its difficulty and language.
        /// </summary>
        public class Game
        {
            private readonly LevelControllerExt owner;

            public Game(LevelControllerExt owner)
            {
                this.owner = owner;
            }

            public Difficulty currDifficulty => GameView.instance != null ? GameView.instance.difficulty : owner.difficultySetting;
            public string difficulty => currDifficulty.ToString();
            public Language lang => GameView.instance is OfflineGamesGameView view ? view.GetLanguage() : Language.English;
        }

        protected Game _game;
        protected Language lang => _game.lang;

        // Whether the player left meaning to come back to this level.
        protected bool ExpectingComeback;

        protected readonly FirebaseLogger firebaseLogger = new FirebaseLogger();
        protected readonly TrackAbsoluteSources trackAbsoluteSources = new TrackAbsoluteSources();

        // Whether this level has been solved.
        protected bool isLevelComplete;
        protected PowerButton restartButton;
        // The saved game is kept per controller.
        protected LevelControllerExt stateManager => this;

        protected Game GetGame() => _game = new Game(this);

        protected void Log(string message) => log.Info(message);

        /// <summary>
        /// Analytics values by name: logged, nothing is sent.
        /// </summary>
        public class FirebaseLogger
        {
            public static readonly FirebaseLogger Instance = new FirebaseLogger();

            public enum Event
            {
                BadAbValue,
            }

            public void LogEvent(Event e, string key, string value) => Log(new List<string> { e.ToString(), key }, new List<object> { value });

            public void Log(List<string> keys, List<object> values)
            {
                Debug.Log("Analytics " + string.Join(", ", keys) + ": " + string.Join(", ", values));
            }
        }

        /// <summary>
        /// Where a level start came from; nothing is tracked here.
        /// </summary>
        public class TrackAbsoluteSources
        {
            public void CheckLevelStartFlags()
            {
            }
        }
    }

    public static class LevelControllerExtAnalytics
    {
        public static Dictionary<string, object> CreateAnalyticsPropertiesWithTimeTakenInMS(this LevelControllerExt controller, int ms)
        {
            return new Dictionary<string, object> { ["level"] = controller.level, ["difficulty"] = controller.difficultySetting.ToString(), ["timeTakenMs"] = ms };
        }
    }
}
