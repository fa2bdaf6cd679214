/*
 * Popup that records whether the player accepts targeted ads, saves that choice and closes.
 * Afterwards it may open the welcome popup.
 */
using CalveNor.OfflineGames.FlowControl;
using CalveNor.Shared.ObvaLix;
using CalveNor.Shared.Views;

namespace CalveNor.OfflineGames.Loader.WelcomePopup
{
    internal class TargetedAdsPopupView : ObvaLixPopupView
    {
        #region Fields

        private bool closing;

        #endregion

        #region ObvaLixPopupView

        internal override void Open()
        {
            base.Open();

            // Reset on each opening, so the guard in Close(bool) only blocks repeat presses within
            // one showing.
            closing = false;
        }

        #endregion

        #region Other functions

        public void AcceptPressed()
        {
            Close(true);
        }

        public void RejectPressed()
        {
            Close(false);
        }

        private void Close(bool targetedAds)
        {
            if (closing)
                return;

            closing = true;

            UserPreferences.SetBool(UserPreferences.PROP_TARGETED_ADS, targetedAds);
            UserPreferences.Save();

            Close();

            // The welcome popup is opened only when WelcomePopupUtils.HideAll returns true.
            if (WelcomePopupUtils.HideAll())
                PopupManager.instance.OpenPopup<WelcomePopupView>();
        }

        #endregion
    }
}
