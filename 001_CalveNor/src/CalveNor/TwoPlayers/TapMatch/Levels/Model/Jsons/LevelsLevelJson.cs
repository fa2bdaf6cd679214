/*
 * One level index entry: the chapter name as a string, the position within it as an int, and a
 * path string.
 */
using System;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model.Jsons
{
    [Il2CppDummyDll.Token(Token = "0x2000598")]
    [Serializable]
    public class LevelsLevelJson
    {
        [Il2CppDummyDll.FieldOffset(Offset = "0x10")]
        [Il2CppDummyDll.Token(Token = "0x4001B79")]
        public string chapter;

        [Il2CppDummyDll.FieldOffset(Offset = "0x18")]
        [Il2CppDummyDll.Token(Token = "0x4001B7A")]
        public int position;

        [Il2CppDummyDll.FieldOffset(Offset = "0x20")]
        [Il2CppDummyDll.Token(Token = "0x4001B7B")]
        public string path;
    }
}
