/*
 * Declares banner control keyed by a placement string: show, hide and ask whether a placement is
 * active, and attach a float callback per placement for its height. blocksLoading is a read-only
 * flag, and removing a listener takes the same delegate that was added.
 */
using System;

namespace CalveNor.Shared.Ads
{
    [Il2CppDummyDll.Token(Token = "0x200036F")]
    interface IBanner
    {
        [Il2CppDummyDll.Token(Token = "0x1700022C")]
        bool blocksLoading { [Il2CppDummyDll.Token(Token = "0x60014C9")] get; }

        [Il2CppDummyDll.Token(Token = "0x60014CA")]
        void Hide(string placement);

        [Il2CppDummyDll.Token(Token = "0x60014CB")]
        void Initialize();

        [Il2CppDummyDll.Token(Token = "0x60014CC")]
        bool IsActive(string placement);

        [Il2CppDummyDll.Token(Token = "0x60014CD")]
        void Show(string placement);

        [Il2CppDummyDll.Token(Token = "0x60014CE")]
        void AddHeightListener(string placement, Action<float> listener);

        [Il2CppDummyDll.Token(Token = "0x60014CF")]
        void RemoveHeightListener(string placement, Action<float> listener);
    }
}
