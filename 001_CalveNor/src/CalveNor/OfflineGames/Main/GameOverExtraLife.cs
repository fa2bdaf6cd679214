/*
 * Holds the views for an extra-life offer at game over: one text and description pair for
 * score-based games and another for all other games, together with a completion callback that
 * takes a bool for the player's choice between saving the run and going home.
 */
using System;
using CalveNor.OfflineGames;
using CalveNor.OfflineGames.Game;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CalveNor.SyviRex;

namespace CalveNor.OfflineGames.Main
{
    public class GameOverExtraLife : MonoBehaviour
    {
        [SerializeField]
        private GameObject scoreBasedGamesText;

        [SerializeField]
        private GameObject scoreBasedGamesDescription;

        [SerializeField]
        private GameObject nonScoreBasedGamesText;

        [SerializeField]
        private GameObject nonScoreBasedGamesDescription;

        private Timer timeSinceShow;
        private const int minTimeBeforeAcceptTap = 700;

        private Action<bool> onCompletionCallback = null;

        public void Show(bool gameIsScoreBased, Action<bool> completionCallback)
        {
            
        }

        private void SetDescription(bool gameIsScoreBased)
        {
            
        }

        public void OnSaveMeClick()
        {
            
        }


        public void OnHomeClick()
        {
            
        }
    }
}
