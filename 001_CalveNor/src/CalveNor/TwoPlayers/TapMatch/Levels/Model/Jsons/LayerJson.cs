/*
 * Serializable layer of a level, given as an array of row strings.
 */
using System;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model.Jsons
{
    [Il2CppDummyDll.Token(Token = "0x2000595")]
    [Serializable]
    public class LayerJson
    {
        [Il2CppDummyDll.FieldOffset(Offset = "0x10")]
        [Il2CppDummyDll.Token(Token = "0x4001B73")]
        public string[] rows;
    }
}
