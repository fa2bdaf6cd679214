/*
 * Side signs as sbyte constants, Black -1 and White 1, so negating one gives the other.
 */
namespace CalveNor.TwoPlayers.Chess2.Engine
{
    [Il2CppDummyDll.Token(Token = "0x2000531")]
    public class Side
    {
        [Il2CppDummyDll.Token(Token = "0x40019DA")]
        public const sbyte Black = -1;
        [Il2CppDummyDll.Token(Token = "0x40019DB")]
        public const sbyte White = 1;
    }
}
