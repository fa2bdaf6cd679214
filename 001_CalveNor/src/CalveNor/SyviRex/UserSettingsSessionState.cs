namespace CalveNor.SyviRex
{
    public static class UserSettingsSessionState
    {
        /// <summary>
        /// How many recently played words are remembered so they are not picked again soon.
        /// </summary>
        public static int WordsPlayedHistory = 100;
    }
}
