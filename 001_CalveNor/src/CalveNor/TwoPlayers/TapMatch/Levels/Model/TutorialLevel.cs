/*
 * Maps tutorials to the explicit level numbers 1, 5, 9 and 12; zero is not a member, so casting an
 * ordinary level number may match no tutorial.
 */
namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
    [Il2CppDummyDll.Token(Token = "0x2000594")]
    enum TutorialLevel
    {
        [Il2CppDummyDll.Token(Token = "0x4001B6F")]
        SolveTriple = 1,
        [Il2CppDummyDll.Token(Token = "0x4001B70")]
        BackPower = 5,
        [Il2CppDummyDll.Token(Token = "0x4001B71")]
        CompletePower = 9,
        [Il2CppDummyDll.Token(Token = "0x4001B72")]
        ReshufflePower = 12
    }
}
