/*
 * Base two-player score panel that writes each side's score into its own text. Subclasses change
 * how the panel is shown and laid out through the virtual ShowScore and Setup.
 */
using CalveNor.Shared.NPlayers;
using TMPro;
using UnityEngine;

namespace CalveNor.OfflineGames.Game
{
    public class GameScoreTwoPlayer : MonoBehaviour
    {
        #region Fields

        [SerializeField] private TextMeshProUGUI scoreYouText;
        [SerializeField] private TextMeshProUGUI scoreBotText;

        #endregion

        #region Score screen functions

        public virtual void ShowScore(bool show)
        {
            gameObject.SetActive(show);
        }

        /// <summary>
        /// Does nothing here; the PvP panel overrides it to place its controls.
        /// </summary>
        public virtual void Setup(GameInfo gameInfo)
        {
        }

        public void SetScoreYou(double score)
        {
            SetScore(score, Player.Red);
        }

        public void SetScoreBot(double score)
        {
            SetScore(score, Player.Blue);
        }

        /// <summary>
        /// Red goes to the "you" text and Blue to the bot text; other players are ignored. Unlike
        /// the single-player panel, the value is not floored, so 3.5 shows as "3.5".
        /// </summary>
        public void SetScore(double score, Player player)
        {
            switch (player)
            {
                case Player.Red:
                    scoreYouText.text = score.ToString();
                    break;
                case Player.Blue:
                    scoreBotText.text = score.ToString();
                    break;
            }
        }

        #endregion
    }
}
