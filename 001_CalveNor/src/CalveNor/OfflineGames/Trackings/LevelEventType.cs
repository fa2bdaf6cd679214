/*
 * Names level lifecycle events for tracking, valued zero to four in declared order; reordering
 * them changes each member's numeric value.
 */
namespace CalveNor.OfflineGames.Trackings
{
    [Il2CppDummyDll.Token(Token = "0x200015B")]
    public enum LevelEventType
    {
        [Il2CppDummyDll.Token(Token = "0x40007D9")]
        LevelBegin,
        [Il2CppDummyDll.Token(Token = "0x40007DA")]
        LevelQuit,
        [Il2CppDummyDll.Token(Token = "0x40007DB")]
        LevelFinish,
        [Il2CppDummyDll.Token(Token = "0x40007DC")]
        LevelResume,
        LevelRestart
    }
}
