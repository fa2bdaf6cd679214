/*
 * A popup that shows a game's statistics for one difficulty. The static Open asks the PopupManager
 * for the popup and sets the game, difficulty and close callback in its setup lambda. The instance
 * Open then fills the tiles before base.Open shows the popup. Both the OK and the close buttons
 * close it and then run the callback.
 */
using CalveNor.SyviRex;
using CalveNor.OfflineGames.Game;
using CalveNor.Shared.NPlayers;
using I2.Loc;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.OfflineGames.Popups
{
    internal class StatisticsPopupView : DarkModeSupportingPopupView
    {
        [SerializeField] private GameObject content;
        [SerializeField] private GameObject leftColumn;
        [SerializeField] private GameObject rightColumn;
        [SerializeField] private Image bannerImage;

        private GameInfo gameInfo;
        private Difficulty difficulty;
        private Action onCloseCallback;

        public static void Open(GameInfo gameInfo, Difficulty difficulty, Action onCloseCallback)
        {
            Shared.Views.PopupManager.instance.OpenPopup<StatisticsPopupView>(popupView =>
            {
                popupView.gameInfo = gameInfo;
                popupView.difficulty = difficulty;
                popupView.onCloseCallback = onCloseCallback;
            });
        }

        internal override void Open()
        {
            // With no game set, the popup opens with its tiles untouched.
            if (gameInfo == null)
            {
                base.Open();
                return;
            }

            // The left column must hold at least four tiles, in hierarchy order; each gets a
            // localized label in upper case.
            var leftColumnTiles = leftColumn.GetComponentsInChildren<CalveNor.OfflineGames.Popups.StatisticsTile>();
            leftColumnTiles[0].SetText(ScriptLocalization.Get("time").ToUpper());
            leftColumnTiles[1].SetText(ScriptLocalization.Get("rounds_won").ToUpper());

            leftColumnTiles[2].SetText(ScriptLocalization.Get("rounds_lost").ToUpper());

            leftColumnTiles[3].SetText(ScriptLocalization.Get("pirate_bounty_incomplete").ToUpper());

            // There is one right-hand tile per player slot. With MaxPlayers 3, children 0 to 2 get
            // the tracker texts for title_1 to title_3, so the column needs at least that many
            // children.
            var rightTilesCount = gameInfo.MaxPlayers;
            for (var i = 0; i < rightTilesCount; ++i)
            {
                var rightColumnTile = rightColumn.transform.GetChild(i).GetComponentInChildren<StatisticsTile>();
                rightColumnTile.SetText(StatisticsTracker.GetText(gameInfo.id, difficulty, $"title_{i + 1}"));
            }

            base.Open();
        }

        private void DoClose()
        {
            Close();
        }

        public void OkPressed()
        {
            DoClose();
            onCloseCallback();
        }

        /// <summary>
        /// The close button goes through OkPressed, so the callback runs however the popup is
        /// dismissed.
        /// </summary>
        public override void ClosePressed()
        {
            OkPressed();
        }
    }
}
