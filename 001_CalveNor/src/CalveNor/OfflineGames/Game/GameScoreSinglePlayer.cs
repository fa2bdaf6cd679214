/*
 * Drives the single-player score panel: the current score, the difficulty label, the today, weekly
 * and all-time high score rows, and a lazily created new-high animation. Callers set streak mode
 * and difficulty, seed the rows with InitHighScores, push scores with SetScore and report highs
 * with SetHighScore, and GameEnding makes a final all-time report. Three pieces of state carry
 * over between calls: the last score shown, the last period reported and whether an all-time high
 * was reached. Together they decide whether a high is shown as a gain over the current score or
 * only changes which rows are visible.
 */
using System;
using DG.Tweening;
using CalveNor.Shared.NPlayers;
using TMPro;
using UnityEngine;

namespace CalveNor.OfflineGames.Game
{
    public class GameScoreSinglePlayer : MonoBehaviour
    {
        #region Fields

        [SerializeField] private TextMeshProUGUI difficultyText;

        #region Score

        [SerializeField] private TextMeshProUGUI scoreText;

        #endregion

        #region Highscore

        [SerializeField] private TextMeshProUGUI highScoreTodayText;
        [SerializeField] private TextMeshProUGUI highScoreWeeklyText;
        [SerializeField] private TextMeshProUGUI highScoreAllTimeText;
        [SerializeField] private GameObject highScorePeriodVerticalLayout;
        [SerializeField] private float heightOfEachPeriod;
        [SerializeField] private float scrollTime;

        [SerializeField] private GameObject newHighAnimation;
        [SerializeField] private GameObject highScoreArea;

        #endregion

        /// <summary>
        /// Starts at -1 so that, before any SetScore, every positive high score counts as above the
        /// current score in SetHighScore.
        /// </summary>
        private double lastSetScore = -1;

        private bool haveReachedAllTimeHigh = false;
        /// <summary>
        /// Null until the first SetHighScore call finishes. It is compared by enum order (Today 0,
        /// ThisWeek 1, AllTime 2) to spot a move to a longer period.
        /// </summary>
        private Period? lastPeriod;

        private bool isStreak = false;

        private GameObject newHighAnimationInst;

        #endregion

        #region Public functions

        public void SetIsStreak(bool streak)
        {
            isStreak = streak;
        }

        /// <summary>
        /// Only Easy, Medium and Hard have cases; any other value leaves the label as it was.
        /// </summary>
        public void SetDifficulty(Difficulty diff)
        {
            switch (diff)
            {
                case Difficulty.Easy:
                    difficultyText.text = G.L10n.Trad_UIBE.assetTraduzione.GetValutaAppropriata();
                    break;
                case Difficulty.Medium:
                    difficultyText.text = G.L10n.Trad_UIBT.assetTraduzione.GetValutaAppropriata();
                    break;
                case Difficulty.Hard:
                    difficultyText.text = G.L10n.Trad_UIBA.assetTraduzione.GetValutaAppropriata();
                    break;
            }
        }

        #region Score

        private string ScoreToString(double score)
        {
            // Drops the fraction before formatting, so 12.7 becomes "12 pts", or "12 streak" in
            // streak mode.
            return Math.Floor(score).ToString("0") + (isStreak ? " streak" : " pts");
        }

        public void SetScore(double score)
        {
            // Remembered so SetHighScore can tell whether a reported high beats the score on
            // screen, and by how much.
            lastSetScore = score;

            scoreText.text = ScoreToString(score);
        }

        #endregion

        #region Highscore

        public void InitHighScores(double today, double thisWeek, double allTime)
        {
            highScoreTodayText.text = ScoreToString(today);
            highScoreWeeklyText.text = ScoreToString(thisWeek);
            highScoreAllTimeText.text = ScoreToString(allTime);
        }

        public void GameEnding()
        {
            highScorePeriodVerticalLayout.SetActive(true);
            // once it ends, we want to show all times. therefore we have to have all available as high score.
            SetHighScore(0, Period.AllTime, false, true);
        }

        /// <summary>
        /// The first branch handles a positive high above the last score when scoreHasChanged is
        /// set. It updates the rows through a nested call with scoreHasChanged false, writes the
        /// score label, then returns. Otherwise the rows are only rearranged, and lastPeriod is
        /// updated at the end.
        /// </summary>
        public void SetHighScore(double highScore, Period period, bool isOnStart, bool scoreHasChanged)
        {
            
            if (highScore > lastSetScore && scoreHasChanged && highScore > 0.0)
            {
                // In this branch isOnStart takes precedence over the period. Example: lastSetScore
                // 40, highScore 55 and period ThisWeek, not on start, shows the week and all-time
                // rows at "55 pts" and sets the label to "+15 pts".
                if (isOnStart || period == Period.AllTime)
                {
                    Debug.Log("sendall");
                    haveReachedAllTimeHigh = true;
                    // The nested call has scoreHasChanged false, so it skips this branch, updates
                    // the rows and sets lastPeriod. The return below then leaves lastPeriod as the
                    // nested call set it.
                    SetHighScore(highScore, Period.AllTime, isOnStart, false);
                    scoreText.text = isOnStart
                        ? "Current All Time\n" + ScoreToString(highScore)
                        : "+" + ScoreToString(highScore - lastSetScore);
                }
                else if (period == Period.ThisWeek)
                {
                    Debug.Log("sendweek");
                    SetHighScore(highScore, Period.ThisWeek, isOnStart, false);
                    scoreText.text = isOnStart
                        ? "Current Week\n" + ScoreToString(highScore)
                        : "+" + ScoreToString(highScore - lastSetScore);
                }
                else
                {
                    Debug.Log("sendtoday");
                    SetHighScore(highScore, Period.Today, isOnStart, false);
                    scoreText.text = isOnStart
                        ? "Current Day\n" + ScoreToString(highScore)
                        : "+" + ScoreToString(highScore - lastSetScore);
                }

                return;
            }

            Debug.Log($"{Period.AllTime}: highscore: {highScore}.");
            
            // Created once under highScoreArea and reused on later calls.
            if (newHighAnimationInst == null)
            {
                newHighAnimationInst = Instantiate(newHighAnimation, highScoreArea.transform);
            }
            
            // A report with no score change hides the animation and shows the row for the given
            // period and every longer one, all set to the same value.
            if (!scoreHasChanged)
            {
                newHighAnimationInst.SetActive(false);
                if (period == Period.AllTime)
                {
                    highScoreAllTimeText.text = ScoreToString(highScore);
                    highScoreTodayText.transform.parent.gameObject.SetActive(false);
                    highScoreWeeklyText.transform.parent.gameObject.SetActive(false);
                    highScoreAllTimeText.transform.parent.gameObject.SetActive(true);
                }
                else if (period == Period.ThisWeek)
                {
                    highScoreAllTimeText.text = ScoreToString(highScore);
                    highScoreWeeklyText.text = ScoreToString(highScore);
                    highScoreTodayText.transform.parent.gameObject.SetActive(false);
                    highScoreWeeklyText.transform.parent.gameObject.SetActive(true);
                    highScoreAllTimeText.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    highScoreAllTimeText.text = ScoreToString(highScore);
                    highScoreWeeklyText.text = ScoreToString(highScore);
                    highScoreTodayText.text = ScoreToString(highScore);
                    highScoreTodayText.transform.parent.gameObject.SetActive(true);
                    highScoreWeeklyText.transform.parent.gameObject.SetActive(true);
                    highScoreAllTimeText.transform.parent.gameObject.SetActive(true);
                }
            }
            else if (lastPeriod != null && (int)lastPeriod < (int)period)
            {
                newHighAnimationInst.SetActive(true);

                var show = false;
                switch (period)
                {
                    case Period.AllTime:
                        // The row texts are rewritten only while haveReachedAllTimeHigh is still
                        // false.
                        show = !haveReachedAllTimeHigh;
                        highScoreTodayText.transform.parent.gameObject.SetActive(false);
                        highScoreWeeklyText.transform.parent.gameObject.SetActive(false);
                        break;
                    case Period.ThisWeek:
                        highScoreAllTimeText.transform.parent.gameObject.SetActive(true);
                        show = !(haveReachedAllTimeHigh || (int)lastPeriod < (int)Period.ThisWeek);
                        highScoreTodayText.transform.parent.gameObject.SetActive(false);
                        break;
                    case Period.Today:
                        highScoreAllTimeText.transform.parent.gameObject.SetActive(true);
                        highScoreWeeklyText.transform.parent.gameObject.SetActive(true);
                        show = !(haveReachedAllTimeHigh || (int)lastPeriod < (int)Period.Today);
                        break;
                }

                if (show)
                {
                    highScoreAllTimeText.text = ScoreToString(highScore);
                    highScoreWeeklyText.text = highScoreAllTimeText.text;
                    highScoreTodayText.text = highScoreAllTimeText.text;
                }
            }

            lastPeriod = period;
        }

        #endregion

        #endregion

        public enum Period
        {
            Today,
            ThisWeek,
            AllTime
        }
    }
}
