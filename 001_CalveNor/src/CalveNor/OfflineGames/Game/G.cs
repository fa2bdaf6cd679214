namespace CalveNor.OfflineGames.Game
{
    /// <summary>
    /// Texts the app shares, set by the scene that holds them.
    /// </summary>
    internal static class G
    {
        internal static class L10n
        {
            /// <summary>
            /// The names of the difficulties: easy, medium, hard.
            /// </summary>
            internal static Traduzione_UI Trad_UIBE;
            internal static Traduzione_UI Trad_UIBT;
            internal static Traduzione_UI Trad_UIBA;
        }
    }
}
