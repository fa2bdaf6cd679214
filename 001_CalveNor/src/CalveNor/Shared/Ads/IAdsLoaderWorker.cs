namespace CalveNor.Shared.Ads
{
    /// <summary>
    /// Implementations expose a check separate from the load itself.
    /// </summary>
    [Il2CppDummyDll.Token(Token = "0x200036E")]
    public interface IAdsLoaderWorker
    {
        [Il2CppDummyDll.Token(Token = "0x60014C7")]
        bool WillLoadAd();

        /// <summary>
        /// Returns a string result from the load attempt.
        /// </summary>
        [Il2CppDummyDll.Token(Token = "0x60014C8")]
        string LoadAd();
    }
}
