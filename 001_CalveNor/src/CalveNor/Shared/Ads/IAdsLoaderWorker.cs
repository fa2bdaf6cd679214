using System;
using System.Collections.Generic;
using CalveNorUnity.ADS;

namespace CalveNor.Shared.Ads
{
    /// <summary>
    /// Implementations expose a check separate from the load itself.
    /// </summary>
    [Il2CppDummyDll.Token(Token = "0x200036E")]
    internal interface IAdsLoaderWorker
    {
        [Il2CppDummyDll.Token(Token = "0x60014C7")]
        bool WillLoadAd();

        /// <summary>
        /// Returns a string result from the load attempt.
        /// </summary>
        [Il2CppDummyDll.Token(Token = "0x60014C8")]
        string LoadAd();

        // What AdsLoader polls: when to look again, whether and where it may load, and the load.
        void Schedule(Action action, float delay);

        ConnectionState connectionState { get; }

        IEnumerable<string> placements { get; }

        bool canLoad { get; }

        void Load(string placement);
    }
}
