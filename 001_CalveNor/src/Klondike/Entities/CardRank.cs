/*
 * Card ranks stored in one byte, from Ace at 0 to King at 12, so a rank's face number is its value
 * plus one (Seven is 6). None sits at 13, past King.
 */
namespace Klondike.Entities
{
    [Il2CppDummyDll.Token(Token = "0x200014B")]
    public enum CardRank : byte
    {
        [Il2CppDummyDll.Token(Token = "0x4000746")]
        Ace,
        [Il2CppDummyDll.Token(Token = "0x4000747")]
        Two,
        [Il2CppDummyDll.Token(Token = "0x4000748")]
        Three,
        [Il2CppDummyDll.Token(Token = "0x4000749")]
        Four,
        [Il2CppDummyDll.Token(Token = "0x400074A")]
        Five,
        [Il2CppDummyDll.Token(Token = "0x400074B")]
        Six,
        [Il2CppDummyDll.Token(Token = "0x400074C")]
        Seven,
        [Il2CppDummyDll.Token(Token = "0x400074D")]
        Eight,
        [Il2CppDummyDll.Token(Token = "0x400074E")]
        Nine,
        [Il2CppDummyDll.Token(Token = "0x400074F")]
        Ten,
        [Il2CppDummyDll.Token(Token = "0x4000750")]
        Jack,
        [Il2CppDummyDll.Token(Token = "0x4000751")]
        Queen,
        [Il2CppDummyDll.Token(Token = "0x4000752")]
        King,
        /// <summary>
        /// Being 13, None compares greater than every real rank, so a range check such as rank
        /// &lt;= King excludes it.
        /// </summary>
        [Il2CppDummyDll.Token(Token = "0x4000753")]
        None
    }
}
