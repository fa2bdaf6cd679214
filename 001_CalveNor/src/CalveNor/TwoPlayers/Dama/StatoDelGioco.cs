/*
 * Four game-state values numbered from zero in declared order; Scelta is zero and is therefore the
 * value of a field that is never set.
 */
namespace CalveNor.TwoPlayers.Dama
{
    [Il2CppDummyDll.Token(Token = "0x2000610")]
    public enum StatoDelGioco
    {
        [Il2CppDummyDll.Token(Token = "0x4001EC1")]
        Scelta,
        [Il2CppDummyDll.Token(Token = "0x4001EC2")]
        PedinaInMano,
        [Il2CppDummyDll.Token(Token = "0x4001EC3")]
        Mosso,
        [Il2CppDummyDll.Token(Token = "0x4001EC4")]
        SceltaCatena
    }
}
