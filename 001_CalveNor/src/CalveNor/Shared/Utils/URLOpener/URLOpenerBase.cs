/*
 * Abstract base for opening URLs and requesting store reviews; its internal abstract members
 * restrict subclasses to this assembly.
 */
namespace CalveNor.Shared.Utils.URLOpener
{
    [Il2CppDummyDll.Token(Token = "0x20002F1")]
    abstract class URLOpenerBase
    {
        [Il2CppDummyDll.Token(Token = "0x60011D3")]
        internal abstract void OpenURL(string url);

        [Il2CppDummyDll.Token(Token = "0x60011D4")]
        internal abstract void RequestStoreReview();
    }
}
