using CalveNor.SyviRex;

namespace CalveNor.OfflineGames.FlowControl
{
    /// <summary>
    /// The user's choices made in the loader's popups, kept in their own model.
    /// </summary>
    internal static class UserPreferences
    {
        internal const string PROP_TARGETED_ADS = "targetedAds";
        internal const string PROP_60FPS = "60fps";

        private static readonly Model model = new Model("UserPreferences");

        internal static void SetBool(string key, bool value)
        {
            model.SetBool(key, value);
        }

        internal static bool HasKey(string key)
        {
            return model.TryGet(key, out int _);
        }

        internal static void Save()
        {
            model.Save();
        }
    }
}
