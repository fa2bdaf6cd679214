/*
 * A difficulty popup variant that also offers a play-versus-friend choice. Closing it does not
 * force a return home, and its play button hides the view and closes every popup through
 * PopupManager.
 */
using CalveNor.SyviRex;
using CalveNor.OfflineGames.Game;
using CalveNor.Shared.ObvaLix;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

using CalveNor.Shared.Common;

namespace CalveNor.OfflineGames.Popups
{
    class GameModeAndDifficultyPopupView : GameDifficultyPopupView
    {
        protected override bool CloseAlwaysGoesHome => false;

        public void OnPlayVsFriendButtonClicked()
        {
            if (blocked)
            {
                return;
            }
            blocked = true;

            // Re-sends the current difficulty as a user change so that onSliderChanged listeners
            // run; blocked turns away repeated taps.
            difficultyPopupSlider.OnSliderChangedInternal((int)difficultyPopupSlider.DifficultySelected, false);
        }

        public override void OnPlayButtonClicked()
        {
            HideAll();
            Shared.Views.PopupManager.instance.CloseAllPopups();
        }
    }
}
