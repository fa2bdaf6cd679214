/*
 * Names four ways an exit button can respond; Default is zero, so a field of this type that is
 * never set reads as Default.
 */
namespace CalveNor.OfflineGames.Main
{
    [Il2CppDummyDll.Token(Token = "0x200191")]
    enum ExitButtonBehaviour
    {
        [Il2CppDummyDll.Token(Token = "0x400090A")]
        Default,
        [Il2CppDummyDll.Token(Token = "0x400090B")]
        ShowToast,
        [Il2CppDummyDll.Token(Token = "0x400090C")]
        AcceptDoubleTap,
        [Il2CppDummyDll.Token(Token = "0x400090D")]
        AcceptTripleTap
    }
}
