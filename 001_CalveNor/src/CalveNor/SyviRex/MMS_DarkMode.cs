namespace CalveNor.SyviRex
{
    /// <summary>
    /// Whether the app is in dark mode, as the user set it.
    /// </summary>
    internal static class MMS_DarkMode
    {
        public static bool darkMode => SyviRexUserSettings.Instance.DarkModeEnabled;
    }
}
