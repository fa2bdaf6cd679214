/*
 * Declares rewarded ad control like the interstitial contract minus TrackNotReady: per-placement
 * IsReady, Show with a bool-and-string callback, Initialize, and read-only blocksLoading and
 * showing flags.
 */
using System;

namespace CalveNor.Shared.Ads
{
    [Il2CppDummyDll.Token(Token = "0x2000371")]
    interface IRewardedAd
    {
        [Il2CppDummyDll.Token(Token = "0x1700022F")]
        bool blocksLoading { [Il2CppDummyDll.Token(Token = "0x60014D6")] get; }

        [Il2CppDummyDll.Token(Token = "0x17000230")]
        bool showing { [Il2CppDummyDll.Token(Token = "0x60014D7")] get; }

        [Il2CppDummyDll.Token(Token = "0x60014D8")]
        void Initialize();

        [Il2CppDummyDll.Token(Token = "0x60014D9")]
        void Show(string placement, Action<bool, string> callback);

        [Il2CppDummyDll.Token(Token = "0x60014DA")]
        bool IsReady(string placement);
    }
}
