/*
 * Lists four tutorial button behaviours, numbered from zero in declared order, so a field that is
 * never set reads as Default.
 */
namespace CalveNor.OfflineGames.Main
{
    [Il2CppDummyDll.Token(Token = "0x20001AE")]
    enum TutorialButtonBehaviour
    {
        [Il2CppDummyDll.Token(Token = "0x40009C9")]
        Default,
        [Il2CppDummyDll.Token(Token = "0x40009CA")]
        ShowToast,
        [Il2CppDummyDll.Token(Token = "0x40009CB")]
        ShowToastLessAggressive,
        [Il2CppDummyDll.Token(Token = "0x40009CC")]
        AlwaysAllowOk
    }
}
