/*
 * Seven impact kinds numbered zero to six in order; inserting a member before the last four
 * renumbers them.
 */
namespace CalveNor.Shared.ObvaLix
{
    [Il2CppDummyDll.Token(Token = "0x200034E")]
    public enum TipoImpatto
    {
        [Il2CppDummyDll.Token(Token = "0x4000FAE")]
        Direzione,
        [Il2CppDummyDll.Token(Token = "0x4000FAF")]
        Radiale,
        [Il2CppDummyDll.Token(Token = "0x4000FB0")]
        RadialePiccolo,
        verde,
        gelatinaVerde,
        Benefico,
        Nocivo
    }
}
