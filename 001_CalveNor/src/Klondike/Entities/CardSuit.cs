/*
 * Suits stored in one byte from Clubs 0 to Hearts 3, alternating black and red, with None at 4 for
 * no suit.
 */
namespace Klondike.Entities
{
    [Il2CppDummyDll.Token(Token = "0x200014C")]
    public enum CardSuit : byte
    {
        [Il2CppDummyDll.Token(Token = "0x4000755")]
        Clubs,
        [Il2CppDummyDll.Token(Token = "0x4000756")]
        Diamonds,
        [Il2CppDummyDll.Token(Token = "0x4000757")]
        Spades,
        [Il2CppDummyDll.Token(Token = "0x4000758")]
        Hearts,
        [Il2CppDummyDll.Token(Token = "0x4000759")]
        None
    }
}
