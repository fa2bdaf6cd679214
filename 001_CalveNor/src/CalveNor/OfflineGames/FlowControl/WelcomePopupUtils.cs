using CalveNor.Shared.Views;

namespace CalveNor.OfflineGames.FlowControl
{
    internal static class WelcomePopupUtils
    {
        /// <summary>
        /// Closes every open popup. True while the welcome has still to be shown: the user has not
        /// yet had the frame-rate choice it sets.
        /// </summary>
        internal static bool HideAll()
        {
            PopupManager.instance.CloseAllPopups();
            return !UserPreferences.HasKey(UserPreferences.PROP_60FPS);
        }
    }
}
