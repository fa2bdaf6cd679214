/*
 * Four suits numbered from zero, hearts and diamonds first and then clubs and spades; HEARTS is
 * the value of a field that is never set.
 */
namespace CalveNor.TwoPlayers.Solitaire
{
    [Il2CppDummyDll.Token(Token = "0x20005DE")]
    public enum Suit
    {
        [Il2CppDummyDll.Token(Token = "0x4001D96")]
        HEARTS,
        [Il2CppDummyDll.Token(Token = "0x4001D97")]
        DIAMONDS,
        [Il2CppDummyDll.Token(Token = "0x4001D98")]
        CLUBS,
        [Il2CppDummyDll.Token(Token = "0x4001D99")]
        SPADES
    }
}
