/*
 * Three ways a difficulty can be calculated; None is zero and therefore the value of a field that
 * is never set.
 */
using System;

namespace CalveNor.Shared.NPlayers
{
    [Il2CppDummyDll.Token(Token = "0x2000319")]
    public enum DifficultyCalculationType
    {
        [Il2CppDummyDll.Token(Token = "0x4000EFB")]
        None,
        [Il2CppDummyDll.Token(Token = "0x4000EFC")]
        Variable,
        [Il2CppDummyDll.Token(Token = "0x4000EFD")]
        Random
    }
}
