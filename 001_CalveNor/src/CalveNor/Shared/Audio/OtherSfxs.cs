namespace CalveNor.Shared.Audio
{
    /// <summary>
    /// Names of the shared sound effects AudioManager plays.
    /// </summary>
    internal static class OtherSfxs
    {
        internal const string POPUP_OPEN_NAME = "PopupOpen";
    }
}
