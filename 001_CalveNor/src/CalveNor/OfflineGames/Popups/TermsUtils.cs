namespace CalveNor.OfflineGames.Popups
{
    /// <summary>
    /// The ids of the links in the terms text.
    /// </summary>
    internal static class TermsUtils
    {
        internal const string LINKID_GDPR = "gdpr";
        internal const string LINKID_CALIFORNIA_INFORMATION = "california";
    }
}
