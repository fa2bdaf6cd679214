/*
 * Declares interstitial ad control per placement string: IsReady checks availability, Show takes a
 * callback receiving a bool and a string, and TrackNotReady is called with a placement.
 * blocksLoading and showing are read-only state flags.
 */
using System;

namespace CalveNor.Shared.Ads
{
    [Il2CppDummyDll.Token(Token = "0x2000370")]
    interface IInterstitial
    {
        [Il2CppDummyDll.Token(Token = "0x1700022D")]
        bool blocksLoading { [Il2CppDummyDll.Token(Token = "0x60014D0")] get; }

        [Il2CppDummyDll.Token(Token = "0x1700022E")]
        bool showing { [Il2CppDummyDll.Token(Token = "0x60014D1")] get; }

        [Il2CppDummyDll.Token(Token = "0x60014D2")]
        void Initialize();

        [Il2CppDummyDll.Token(Token = "0x60014D3")]
        void Show(string placement, Action<bool, string> callback);

        [Il2CppDummyDll.Token(Token = "0x60014D4")]
        bool IsReady(string placement);

        [Il2CppDummyDll.Token(Token = "0x60014D5")]
        void TrackNotReady(string placement);
    }
}
