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
    /// <summary>
    /// Game-over popup. It shows the score, three high scores, the difficulty and, optionally, the
    /// correct word.
    /// </summary>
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
        
        /// <summary>
        /// Each difficulty level is its own GameObject rather than one shared label, so each of the
        /// three must be assigned in the inspector.
        /// </summary>
        [SerializeField]
        private GameObject easy;
        
        [SerializeField]
        private GameObject medium;
        
        [SerializeField]
        private GameObject hard;
        
        [SerializeField]
        private GameObject correctWord;
        
        /// <summary>
        /// As the tooltip says, this button is meant only for games that have stats available.
        /// </summary>
        [SerializeField]
        [Tooltip("Used in GameOverSuccess+GameOverFail for games with stats when stats available.")]
        private GameObject statsButton;

        [SerializeField]
        private TextMeshProUGUI playAgainText;

        private GameInfo gameInfo;

        private Difficulty difficulty;

        /// <summary>
        /// These values persist in fields, so they outlive the call that set them.
        /// </summary>
        private string lastSetCorrectWord;
        private string lastSetLang;
        private bool lastSetShowReportButton;

        /// <summary>
        /// This is a public field, so any caller can replace or clear it. Check it for null before
        /// invoking it.
        /// </summary>
        public Action<bool> onCompletionCallback = null;

        public void Show(GameInfo gameInfo, Difficulty difficulty, Action<bool> onCompletion)
        {
            
        }

        public void HideCorrectWord()
        {
            
        }

        public void SetLastWord(string word, string lang, bool showReportButton)
        {
            
        }

        public void SetCorrectWord(string word, string lang, bool showReportButton)
        {
            
        }

        public void OnPlayAgainClick()
        {
            
        }

        public void OnCloseClick()
        {
            
        }

        /// <summary>
        /// It takes a double, so fractional scores reach the formatter unrounded.
        /// </summary>
        private string ScoreToString(double score)
        {
            return null;
        }

        internal void FillScores(double score, TemporalHighscores temporalHighScores, Difficulty difficulty)
        {
            
        }

        public void OnStatisticsButtonClicked()
        {
            
        }

        public void OnReportBadWordButtonClicked()
        {
            
        }
    }
}
