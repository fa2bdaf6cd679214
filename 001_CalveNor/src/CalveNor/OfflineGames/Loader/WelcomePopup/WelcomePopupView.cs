/*
 * Welcome popup whose closing saves the 60fps preference once. AcceptPressed closes it and, when
 * WelcomePopupUtils.HideAll returns true, opens a WelcomePopupView again.
 */
using CalveNor.OfflineGames.FlowControl;
using CalveNor.Shared.ObvaLix;
using CalveNor.Shared.Views;

namespace CalveNor.OfflineGames.Loader.WelcomePopup
{
    internal class WelcomePopupView : ObvaLixPopupView
    {
        #region Fields

        private bool closing;

        #endregion

        #region ObvaLixPopupView

        internal override void Open()
        {
            base.Open();

            closing = false;
        }

        internal override void Close()
        {
            // The flag makes repeated Close calls in one showing return early, so the preference
            // is written and the base Close runs only once. Open clears the flag.
            if (closing)
            {
                return;
            }

            closing = true;

            //Always enable 60fps for new users (when this popup is triggered they do not have the key yet)
            UserPreferences.SetBool(UserPreferences.PROP_60FPS, true);
            UserPreferences.Save();

            base.Close();
        }

        #endregion

        #region Other functions

        public void AcceptPressed()
        {
            Close();

            if (WelcomePopupUtils.HideAll())
                PopupManager.instance.OpenPopup<WelcomePopupView>();
        }

        #endregion
    }
}
