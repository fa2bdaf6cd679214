namespace CalveNor.Shared.NPlayers
{
    /// <summary>
    /// Online sits between Hard and ExtraHard, so numeric comparisons do not follow strength order.
    /// </summary>
    [Il2CppDummyDll.Token(Token = "0x2000312")]
    public enum Difficulty
    {
        [Il2CppDummyDll.Token(Token = "0x4000ECB")]
        Easy,
        [Il2CppDummyDll.Token(Token = "0x4000ECC")]
        Medium,
        [Il2CppDummyDll.Token(Token = "0x4000ECD")]
        Hard,
        [Il2CppDummyDll.Token(Token = "0x4000ECE")]
        Online,
        /// <summary>
        /// ExtraHard is four; appended last so earlier values keep their numbers.
        /// </summary>
        [Il2CppDummyDll.Token(Token = "0x4000ECF")]
        ExtraHard,
        /// <summary>
        /// A game played without a difficulty.
        /// </summary>
        Disabled,
        /// <summary>
        /// Card Party's three-seat table below Easy.
        /// </summary>
        Easiest
    }
}
