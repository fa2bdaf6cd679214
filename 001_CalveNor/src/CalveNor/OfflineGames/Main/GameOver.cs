/*
 * Runs the end-of-game panel. Show stores the game and difficulty, turns on the marker for that
 * difficulty, shows the statistics button only for games that have statistics, and activates the
 * panel. FillScores writes the score and the day, week and all-time highs as whole numbers.
 * SetCorrectWord shows the answer and, if asked, a report button; the word and language it records
 * are what the report popup later receives. Play-again and close both hide the panel and pass true
 * or false to the callback given to Show.
 */
using System;
using CalveNor.SyviRex;
using CalveNor.OfflineGames.Game;
using CalveNor.Shared.Models;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using CalveNor.Shared.NPlayers;

namespace CalveNor.OfflineGames.Main
{
    public class GameOver : MonoBehaviour
    {
        [SerializeField]
        [Header("Score + Difficulty")]
        private TextMeshProUGUI scoreText;

        [SerializeField]
        private GameObject buttonReport;

        [SerializeField] 
        private GameObject reportDone;

        [SerializeField]
        private TextMeshProUGUI highTodayText;
        
        [SerializeField]
        private TextMeshProUGUI highThisWeekText;
        
        [SerializeField]
        private TextMeshProUGUI highAllTimeText;
        
        [SerializeField]
        private GameObject easy;
        
        [SerializeField]
        private GameObject medium;
        
        [SerializeField]
        private GameObject hard;
        
        [SerializeField]
        private GameObject correctWord;
        
        [SerializeField]
        [Tooltip("Used in GameOverSuccess+GameOverFail for games with stats when stats available.")]
        private GameObject statsButton;

        [SerializeField]
        private TextMeshProUGUI playAgainText;

        /// <summary>
        /// Kept from Show so that the statistics and report buttons, pressed later, know which game
        /// and level they are for.
        /// </summary>
        private GameInfo gameInfo;

        private Difficulty difficulty;

        /// <summary>
        /// Recorded by SetLastWord, either directly or through SetCorrectWord; the report popup
        /// reads the word and the language from these.
        /// </summary>
        private string lastSetCorrectWord;
        private string lastSetLang;
        private bool lastSetShowReportButton;

        public Action<bool> onCompletionCallback = null;

        public void Show(GameInfo gameInfo, Difficulty difficulty, Action<bool> onCompletion)
        {
            this.gameInfo = gameInfo;
            this.difficulty = difficulty;
            onCompletionCallback = onCompletion;
            // Each marker matches exactly one value, so at most one of the three is shown, and a
            // difficulty outside these three shows none.
            easy.SetActive(difficulty == Difficulty.Easy);
            medium.SetActive(difficulty == Difficulty.Medium);
            hard.SetActive(difficulty == Difficulty.Hard);
            statsButton.SetActive(gameInfo.hasStatistics);
            gameObject.SetActive(true);
        }

        public void HideCorrectWord()
        {
            correctWord.SetActive(false);
        }

        /// <summary>
        /// Records the word without touching the UI, so a report can still name the word while the
        /// answer stays hidden.
        /// </summary>
        public void SetLastWord(string word, string lang, bool showReportButton)
        {
            lastSetCorrectWord = word;
            lastSetLang = lang;
            lastSetShowReportButton = showReportButton;
        }

        public void SetCorrectWord(string word, string lang, bool showReportButton)
        {
            SetLastWord(word, lang, showReportButton);
            correctWord.GetComponentInChildren<TextMeshProUGUI>(true).text = word;
            correctWord.SetActive(true);
            buttonReport.SetActive(showReportButton);
            // The done marker is cleared so that an earlier report's confirmation does not carry
            // over to the new word.
            reportDone.SetActive(false);
        }

        public void OnPlayAgainClick()
        {
            // Deactivating before the callback means a callback that calls Show again leaves the
            // panel visible.
            gameObject.SetActive(false);
            onCompletionCallback?.Invoke(true);
        }

        public void OnCloseClick()
        {
            gameObject.SetActive(false);
            onCompletionCallback?.Invoke(false);
        }

        private string ScoreToString(double score)
        {
            // Rounds down before formatting, so 12.9 shows as "12" and -0.5 becomes -1 and shows
            // as "-1".
            return Math.Floor(score).ToString("0");
        }

        internal void FillScores(double score, TemporalHighscores temporalHighScores, Difficulty difficulty)
        {
            scoreText.text = ScoreToString(score);
            highTodayText.text = ScoreToString(temporalHighScores.today);
            highThisWeekText.text = ScoreToString(temporalHighScores.thisWeek);
            highAllTimeText.text = ScoreToString(temporalHighScores.allTime);
        }

        public void OnStatisticsButtonClicked()
        {
            // The popup's close callback has nothing to do here.
            Popups.StatisticsPopupView.Open(gameInfo, difficulty, () => { });
        }

        public void OnReportBadWordButtonClicked()
        {
            // Once the report popup finishes, the report button is replaced by the done marker, so
            // the same word cannot be reported again from this panel.
            Popups.ReportWordPopupView.Open(lastSetCorrectWord, gameInfo.id, lastSetLang, () =>
            {
                buttonReport.SetActive(false);
                reportDone.SetActive(true);
            });
        }
    }
}
