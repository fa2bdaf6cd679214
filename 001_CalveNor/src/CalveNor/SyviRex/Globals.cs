using UnityEngine;

namespace CalveNor.SyviRex
{
    public static partial class Globals
    {
        // Separates the numbers the JSON converters write into arrays.
        public static string decSep = ",";
    }

    public static class UtilityBase
    {
        /// <summary>
        /// Scales every animation duration; 1 plays them as written.
        /// </summary>
        public static float animationTimeFactor = 1f;

        public static float axf(float seconds) => seconds * animationTimeFactor;
    }

    public static class Performance
    {
        /// <summary>
        /// Writes the saved progress to disk.
        /// </summary>
        public static void Save() => PlayerPrefs.Save();
    }
}
