using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TMPro;


using CalveNor.Shared.ObvaLix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Serialization;
using CalveNor.OfflineGames.Api;
using CalveNor.OfflineGames.Enums;
using CalveNor.SyviRex;
using CalveNor.OfflineGames.Game;

namespace CalveNor.OfflineGames.Popups
{
    class GameModePopupView : ObvaLixPopupView
    {
        [FormerlySerializedAs("_gameTitle")]
        [SerializeField, Header("Game Info References")] private TextMeshProUGUI gameTitle;

        [SerializeField, FormerlySerializedAs("_gameDescription")] private TextMeshProUGUI gameDescription;
        [SerializeField, FormerlySerializedAs("_gameIcon")] private Image gameIcon;
        [FormerlySerializedAs("_gameGraphicMask"), SerializeField] private Image gameGraphicMask;
        [FormerlySerializedAs("_gameGraphicIcon"), SerializeField] private Image gameGraphicIcon;

        private GameInfo gameInfo;
        private bool startingGame;

        public void UpdateGameInfo(GameInfo gameInfo)
        {
            this.gameInfo = gameInfo;

            gameTitle.text = gameInfo.title;
            gameDescription.text = gameInfo.description;
        }

        public override void ClosePressed()
        {
            // If first time playing, there's no cache file
            ApiOfflineGames.CacheGames();
            // After caching games (which may have added info to game info if there were 
            // new games), just reset our local game info from API's static game info.
            gameInfo = ApiOfflineGames.GetGameByName(gameInfo.gameNameEnglish);
            // The play button label is reloaded from the fresh game info, because caching may have
            // changed it.
            playButtonText.text = gameInfo.PlayButtonText;
            base.ClosePressed();
        }

        /// <summary>
        /// Opens the Local Difficulty Popup for a particular game
        /// </summary>
        public void OnPlayVsComputerClicked()
        {
            if (blocked)
            {
                return;
            }
            // Stays blocked until TryHide finishes, so repeated taps cannot open the popup twice.
            blocked = true;

            ApiOfflineGames.CacheDifficulty();

            // Get game popup prefab, instantiate it, and start difficulty menu in sequence
            var prefab = PopupManagerRenvevik.instance.gameDifficultyPopupView;

            var xgames = ApiOfflineGames.GetGameByNameOnline(gameInfo.gameNameEnglish);
            var prefabToDisplay = prefab;
            // The single-difficulty-with-extra-hard case takes priority over the online extra-hard
            // flag when picking the prefab.
            if (gameInfo.hasSingleDifficultyWithExtraHardAvailable)
            {
                prefabToDisplay = PopupManagerRenvevik.instance.gameDifficultyAndGameModePopupView;
            }
            else if (xgames.hasExtraHardDifficulty) prefabToDisplay = PopupManagerRenvevik.instance.extraHardDifficultyPopupView;

            PopupManagerRenvevik.instance.ShowPopupNoDarken(prefabToDisplay, popupPrefab =>
            {
                popupPrefab.UpdateGameInfo(gameInfo);
            });

            ApiTracking.LogCustom("GameinfoChoose_Launch_Point", new Dictionary<string, object>
            {
                { "application_mode", "Play vs Computer" },
                { "game_name", gameInfo.gameNameEnglish }
            });

            ApiTracking.LogCustom("GameinfoChoose_Launch_Rate", new Dictionary<string, object>
            {
                { "application_mode", "Play vs Computer" },
                { "game_name", gameInfo.gameNameEnglish }
            });

            // Dismiss game popup view to navigate to difficulty selector menu
            PopupManagerRenvevik.instance.TryHide(() => { blocked = false; });
        }

        /// <summary>
        /// Opens the Play Online Popup with some initial settings, runs on any touch event on GamePopupView
        /// </summary>
        public void OnPlayVsFriendButtonClicked()
        {
            if (blocked)
            {
                return;
            }
            blocked = true;

            ApiOfflineGames.CacheDifficulty();

            // Get play online popup prefab, instantiate it, and start piece selector menu in sequence
            var prefab = PopupManagerRenvevik.instance.playOnlinePopupView;
            PopupManagerRenvevik.instance.ShowPopupNoDarken(prefab, popupPrefab =>
            {
                popupPrefab.game = gameInfo;
                popupPrefab.InitializePieceSelector();
            });

            // Dismiss game popup view to navigate to difficulty selector menu
            PopupManagerRenvevik.instance.TryHide(() =>
            {
                PopupManagerRenvevik.instance.gameModePopupView.TryHide(() => { blocked = false; });
            });
        }
    }
}
