namespace CalveNor.Shared.NPlayers
{
    /// <summary>
    /// Numbering starts at one, so zero matches no member and is what an uninitialized field holds.
    /// Roles: Red is the player (first side), Blue the CPU or second side, Green/Yellow/Red2 players 2-4.
    /// </summary>
    [Il2CppDummyDll.Token(Token = "0x2000324")]
    public enum Player
    {
        [Il2CppDummyDll.Token(Token = "0x4000F2B")]
        Red = 1,
        [Il2CppDummyDll.Token(Token = "0x4000F2C")]
        Blue,
        [Il2CppDummyDll.Token(Token = "0x4000F2D")]
        Green,
        [Il2CppDummyDll.Token(Token = "0x4000F2E")]
        Yellow,
        /// <summary>
        /// Red2 is five and Blue2 six, following the implicit sequence from Red.
        /// </summary>
        [Il2CppDummyDll.Token(Token = "0x4000F2F")]
        Red2,
        [Il2CppDummyDll.Token(Token = "0x4000F30")]
        Blue2,
    }
}
