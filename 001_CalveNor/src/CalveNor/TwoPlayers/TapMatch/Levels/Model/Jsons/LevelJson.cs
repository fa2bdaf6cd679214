/*
 * Serializable level description: an icon count, the layers, an initial stack size and an
 * updatedAt value kept as a plain string. JSON mapping matches these exact field names.
 */
using System;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model.Jsons
{
    [Il2CppDummyDll.Token(Token = "0x2000596")]
    [Serializable]
    public class LevelJson
    {
        [Il2CppDummyDll.FieldOffset(Offset = "0x10")]
        [Il2CppDummyDll.Token(Token = "0x4001B74")]
        public int iconsCount;

        [Il2CppDummyDll.FieldOffset(Offset = "0x18")]
        [Il2CppDummyDll.Token(Token = "0x4001B75")]
        public LayerJson[] layers;

        [Il2CppDummyDll.FieldOffset(Offset = "0x20")]
        [Il2CppDummyDll.Token(Token = "0x4001B76")]
        public int initializeStackSize;

        [Il2CppDummyDll.FieldOffset(Offset = "0x28")]
        [Il2CppDummyDll.Token(Token = "0x4001B77")]
        public string updatedAt;
    }
}
