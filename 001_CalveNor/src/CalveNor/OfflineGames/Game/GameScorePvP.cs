/*
 * Two-player score panel for player-versus-player layouts that places its score and exit controls
 * where a GameInfo asset says. Setup must run with that asset before the panel is used, so that
 * one anchor from each trio of top, middle and bottom objects is active. ShowScore then toggles
 * only the score object instead of the whole panel.
 */
using CalveNor.Shared.NPlayers;
using TMPro;
using UnityEngine;

namespace CalveNor.OfflineGames.Game
{
    public class GameScorePvP : GameScoreTwoPlayer
    {
        #region Fields

        [SerializeField] private GameObject scoreTop;
        [SerializeField] private GameObject scoreMiddle;
        [SerializeField] private GameObject scoreBot;
        [SerializeField] private GameObject exitTop;
        [SerializeField] private GameObject exitMiddle;
        [SerializeField] private GameObject exitBot;

        [SerializeField] private GameObject scoreObj;
        [SerializeField] private GameObject exitObj;

        #endregion

        #region Score screen functions

        public override void ShowScore(bool show)
        {
            // Unlike the base, which toggles this component's own object, only scoreObj changes
            // here, so everything else under the panel keeps its state.
            scoreObj.SetActive(show);
        }

        public override void Setup(GameInfo gameInfo)
        {
            // Each case enables one anchor and disables the other two. A position outside Top,
            // Middle and Bottom matches no case and leaves all three as they were.
            switch (gameInfo.pvpScorePosition)
            {
                case LayoutPosition.Top:
                    scoreTop.SetActive(true);
                    scoreMiddle.SetActive(false);
                    scoreBot.SetActive(false);
                    break;
                case LayoutPosition.Middle:
                    scoreTop.SetActive(false);
                    scoreMiddle.SetActive(true);
                    scoreBot.SetActive(false);
                    break;
                case LayoutPosition.Bottom:
                    scoreTop.SetActive(false);
                    scoreMiddle.SetActive(false);
                    scoreBot.SetActive(true);
                    break;
            }

            switch (gameInfo.pvpExitPosition)
            {
                case LayoutPosition.Top:
                    exitTop.SetActive(true);
                    exitMiddle.SetActive(false);
                    exitBot.SetActive(false);
                    break;
                case LayoutPosition.Middle:
                    exitTop.SetActive(false);
                    exitMiddle.SetActive(true);
                    exitBot.SetActive(false);
                    break;
                case LayoutPosition.Bottom:
                    exitTop.SetActive(false);
                    exitMiddle.SetActive(false);
                    exitBot.SetActive(true);
                    break;
            }

            base.Setup(gameInfo);
        }

        #endregion
    }
}
