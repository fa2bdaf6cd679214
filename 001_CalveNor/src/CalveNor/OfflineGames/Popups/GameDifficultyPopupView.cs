using CalveNor.Interop;
using CalveNor.OfflineGames.Game;
using CalveNor.OfflineGames.Main;
using CalveNor.Shared.NPlayers;
using CalveNor.Shared.ObvaLix;
using CalveNor.Shared.Views;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.OfflineGames.Popups
{
    /// <summary>
    /// Chooses a game's difficulty on a slider, then plays it against the computer.
    /// </summary>
    class GameDifficultyPopupView : ObvaLixPopupView
    {
        [SerializeField] protected GameDifficultySlider difficultyPopupSlider;

        /// <summary>
        /// Set by a play button, so a second tap does nothing while the game starts.
        /// </summary>
        protected bool blocked;

        private readonly Model model = new Model(nameof(GameDifficultyPopupView));
        private GameInfo gameInfo;
        private bool vsFriend;

        /// <summary>
        /// Whether closing goes back to the games list rather than to the popup below.
        /// </summary>
        protected virtual bool CloseAlwaysGoesHome => true;

        public void UpdateGameInfo(GameInfo gameInfo)
        {
            this.gameInfo = gameInfo;
            blocked = false;
            vsFriend = false;
            difficultyPopupSlider.UpdateGameInfo(gameInfo, false);
            // The slider starts at the difficulty the game was played at last.
            if (!string.IsNullOrEmpty(gameInfo.difficultyKey))
            {
                difficultyPopupSlider.OnSliderChangedInternal(model.GetPref(gameInfo.difficultyKey, (int)Difficulty.Medium), false);
            }
        }

        public virtual void OnPlayButtonClicked()
        {
            if (blocked)
            {
                return;
            }
            blocked = true;
            HideAll();
        }

        /// <summary>
        /// The slider's change event. One sent while a play button holds the popup blocked asks for
        /// the game against a friend.
        /// </summary>
        public void OnDifficultyChanged()
        {
            if (!blocked)
            {
                return;
            }
            vsFriend = true;
            HideAll();
        }

        /// <summary>
        /// Closes the popups and starts the game at the chosen difficulty.
        /// </summary>
        protected void HideAll()
        {
            PopupManager.instance.CloseAllPopups();
            if (!string.IsNullOrEmpty(gameInfo.difficultyKey))
            {
                model.SetPref(gameInfo.difficultyKey, (int)difficultyPopupSlider.DifficultySelected);
            }
            OfflineGamesGameView gameView = OfflineGamesGameView.instance;
            gameView.difficulty = difficultyPopupSlider.DifficultySelected;
            gameView.playingAgainstBot = !vsFriend;
            GamesListPopupView.instance.StartGame(gameInfo);
        }

        /// <summary>
        /// The game's own settings, over this popup.
        /// </summary>
        public void OnSettingsButtonClicked()
        {
            SettingsMiniGamePopupView.Open(gameInfo, null);
        }

        public override void ClosePressed()
        {
            if (CloseAlwaysGoesHome)
            {
                PopupManager.instance.CloseAllPopups();
                return;
            }
            base.ClosePressed();
        }
    }
}
