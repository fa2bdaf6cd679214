/*
 * Eight ray directions as int constants, counter-clockwise from East at 0 to SouthEast at 7.
 * Opposite directions differ by four (North 2 and South 6), so (d + 4) % 8 gives the reverse of d.
 */
namespace CalveNor.TwoPlayers.Chess2.Engine
{
    [Il2CppDummyDll.Token(Token = "0x2000530")]
    public static class RayDirection
    {
        [Il2CppDummyDll.Token(Token = "0x40019D2")]
        public const int East = 0;
        [Il2CppDummyDll.Token(Token = "0x40019D3")]
        public const int NorthEast = 1;
        [Il2CppDummyDll.Token(Token = "0x40019D4")]
        public const int North = 2;
        [Il2CppDummyDll.Token(Token = "0x40019D5")]
        public const int NorthWest = 3;
        [Il2CppDummyDll.Token(Token = "0x40019D6")]
        public const int West = 4;
        [Il2CppDummyDll.Token(Token = "0x40019D7")]
        public const int SouthWest = 5;
        [Il2CppDummyDll.Token(Token = "0x40019D8")]
        public const int South = 6;
        [Il2CppDummyDll.Token(Token = "0x40019D9")]
        public const int SouthEast = 7;
    }
}
