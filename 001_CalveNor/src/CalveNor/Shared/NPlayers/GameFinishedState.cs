/*
 * Outcomes of a finished game: the PLAYER_WIN, BOT_WIN and TIE trio and three SINGLE_ outcomes,
 * numbered from zero so PLAYER_WIN is the default.
 */
namespace CalveNor.Shared.NPlayers
{
    [Il2CppDummyDll.Token(Token = "0x2000313")]
    public enum GameFinishedState
    {
        [Il2CppDummyDll.Token(Token = "0x4000ED1")]
        PLAYER_WIN,
        [Il2CppDummyDll.Token(Token = "0x4000ED2")]
        BOT_WIN,
        [Il2CppDummyDll.Token(Token = "0x4000ED3")]
        TIE,
        [Il2CppDummyDll.Token(Token = "0x4000ED4")]
        SINGLE_WIN,
        [Il2CppDummyDll.Token(Token = "0x4000ED5")]
        SINGLE_LOSE,
        [Il2CppDummyDll.Token(Token = "0x4000ED6")]
        SINGLE_GAME_OVER
    }
}
