using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CalveNor.Shared.NPlayers;
using Core;
using UnityEngine;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// Base of the single-screen games the offline games view hosts. A game overrides what it
    /// needs; the view drives it through the public members (restart, exit, pause, tracking,
    /// banner, tapping).
    /// </summary>
    public partial class LevelControllerExt : LevelController
    {
        /// <summary>
        /// Reasons the view may hold tapping off; each one is held and released on its own.
        /// </summary>
        public enum CanTapIndex
        {
            Popup,
            Toast,
            Countdown,
            Ad,
        }

        private readonly LockMulti canTapLocks = new LockMulti();

        public override bool canTap
        {
            get => base.canTap && !canTapLocks.Locked;
            set => base.canTap = value;
        }

        /// <summary>
        /// Localised text by key, with {0}-style arguments.
        /// </summary>
        public class Localizer
        {
            public string this[string key, params object[] args]
            {
                get
                {
                    string text = I2.Loc.ScriptLocalization.Get(key);
                    if (string.IsNullOrEmpty(text))
                        text = key;
                    return args.Length == 0 ? text : string.Format(text, args);
                }
            }
        }

        protected readonly Localizer Loc = new Localizer();

        protected PrefixedLog log;

        // Whether the last statistics update counted as a win.
        protected bool logUpdatesToWinCount;
        public bool inputBlocked;
        public bool ended;
        public int level;
        public int levelNumber => level;

        private int _score;

        /// <summary>
        /// The single player's score; each change is shown by the view.
        /// </summary>
        public int score
        {
            get => _score;
            set
            {
                _score = value;
                if (GameView.instance != null)
                    GameView.instance.UpdateScoreSingle(value);
            }
        }

        protected LevelCompleteController levelCompleteController;

        /// <summary>
        /// The best gain the level-complete screen holds.
        /// </summary>
        protected int BetterScore => levelCompleteController != null ? levelCompleteController.betterScore : 0;

        // Time on this level, leaving out pauses; restarts with the level.
        protected readonly TimerExcludingAppPauses levelTimer = new TimerExcludingAppPauses();

        /// <summary>
        /// The difficulty the view started the game with.
        /// </summary>
        public Difficulty diff => difficultySetting;
        public Difficulty Difficulty => difficultySetting;
        public Difficulty TargetDifficulty => difficultySetting;
        public Difficulty GetDiff() => difficultySetting;
        public int GetLevel() => level;

        protected virtual void Awake()
        {
            log = new PrefixedLog(GetType().Name);
        }

        public virtual bool CanRestart()
        {
            return true;
        }

        /// <summary>
        /// CanRestart says whether the game has a restart at all; this whether it may happen now.
        /// </summary>
        public virtual bool CanRestartRightNow()
        {
            return CanRestart() && !inputBlocked;
        }

        /// <summary>
        /// Starts the level again: not ended, input allowed, time from zero.
        /// </summary>
        protected virtual void Restart()
        {
            ended = false;
            gameWon = false;
            inputBlocked = false;
            levelTimer.Reset();
        }

        protected virtual void GameIsAboutToExit()
        {
        }

        protected virtual void GameIsAboutToPause()
        {
        }

        /// <summary>
        /// What is sent with the game's tracking events; games add their own entries.
        /// </summary>
        protected virtual void FillTrackingInf(Dictionary<string, object> inf)
        {
            inf["level"] = level;
            inf["score"] = score;
            inf["difficulty"] = difficultySetting.ToString();
            inf["timeMs"] = levelTimer.Ms;
        }

        public virtual void OnResumeYes()
        {
        }

        protected virtual void OnBannerHeightChanged(float height)
        {
        }

        // --- What the view calls ---

        public bool TryRestart()
        {
            if (!CanRestartRightNow())
                return false;
            Restart();
            return true;
        }

        public void OnAboutToExit() => GameIsAboutToExit();

        public void OnAboutToPause() => GameIsAboutToPause();

        public Dictionary<string, object> GetTrackingInf()
        {
            var inf = new Dictionary<string, object>();
            FillTrackingInf(inf);
            return inf;
        }

        public void SetBannerHeight(float height) => OnBannerHeightChanged(height);

        public void SetCanTap(CanTapIndex index, bool value)
        {
            if (value)
                canTapLocks.RemoveLock((int)index);
            else
                canTapLocks.AddLock((int)index);
        }

        // --- For the games ---

        /// <summary>
        /// The game is over: won or lost. Input stops and the view shows the result.
        /// </summary>
        protected void Ended(bool won)
        {
            ended = true;
            gameWon = won;
            inputBlocked = true;
            log.Info("Ended, won: " + won + ", score " + score + ", " + levelTimer);
            if (GameView.instance != null)
                GameView.instance.ShowVictoryScreenSinglePlayer(won ? GameFinishedState.SINGLE_WIN : GameFinishedState.SINGLE_LOSE);
        }

        protected void Victory() => Ended(true);

        protected void Loser() => Ended(false);

        /// <summary>
        /// Leaves the game as the back button does.
        /// </summary>
        protected void BackButton()
        {
            GameIsAboutToExit();
            if (GameView.instance != null)
                GameView.instance.Exit();
        }

        protected IEnumerator AfterSeconds(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        /// <summary>
        /// Where the touch is in the world, on the touch manager's camera.
        /// </summary>
        protected Vector3 WorldPos(JTouch touch)
        {
            Camera cam = touch.GetTouchable().telecamera;
            Vector3 pixel = touch.GetScreenPosition(true);
            return cam.ScreenToWorldPoint(new Vector3(pixel.x, pixel.y, -cam.transform.position.z));
        }

        protected void LogNotice(string message) => log.Info(message);

        protected void LogWarning(string message) => log.Warning(message);

        protected void LogError(string message) => log.Error(message);

        /// <summary>
        /// An A/B statistic is counted only in the log here.
        /// </summary>
        protected void SendABStat(string stat) => log.Info("AB stat: " + stat);

        /// <summary>
        /// "key: value", for tracking text.
        /// </summary>
        protected string I(string key, object value) => key + ": " + value;

        /// <summary>
        /// The grid as rows of cells, the highest row first.
        /// </summary>
        protected string DumpGrid<T>(Grid2D<T> grid) where T : new()
        {
            var sb = new StringBuilder();
            for (int y = grid.height - 1; y >= 0; y--)
            {
                for (int x = 0; x < grid.width; x++)
                    sb.Append(grid.Get(x, y)).Append(' ');
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }
}
