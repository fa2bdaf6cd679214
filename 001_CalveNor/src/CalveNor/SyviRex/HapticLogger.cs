using UnityEngine;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// The haptic feedback of a player's action: logged, the stand-in device does not vibrate.
    /// </summary>
    public static class HapticLogger
    {
        public static void LogTakeAction(string theme) => Debug.Log("Haptic take action, theme " + theme);
    }

    public static class LevelThemes
    {
        public static string GetTheme() => MMS_DarkMode.darkMode ? "dark" : "light";
    }
}
