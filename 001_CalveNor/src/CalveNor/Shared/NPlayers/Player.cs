namespace CalveNor.Shared.NPlayers
{
    /// <summary>
    /// Numbering starts at one, so zero matches no member and is what an uninitialized field holds.
    /// </summary>
    [Il2CppDummyDll.Token(Token = "0x2000324")]
    public enum Player
    {
        [Il2CppDummyDll.Token(Token = "0x4000F2B")]
        RED = 1,
        [Il2CppDummyDll.Token(Token = "0x4000F2C")]
        BLUE,
        [Il2CppDummyDll.Token(Token = "0x4000F2D")]
        GREEN,
        [Il2CppDummyDll.Token(Token = "0x4000F2E")]
        YELLOW,
        /// <summary>
        /// RED2 is five and BLUE2 six, following the implicit sequence from RED.
        /// </summary>
        [Il2CppDummyDll.Token(Token = "0x4000F2F")]
        RED2,
        [Il2CppDummyDll.Token(Token = "0x4000F30")]
        BLUE2,
    }
}
