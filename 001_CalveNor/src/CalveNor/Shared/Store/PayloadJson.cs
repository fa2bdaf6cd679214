/*
 * Serializable holder for two strings, json and signature; JSON mapping binds to these exact field
 * names, so renaming them breaks parsing.
 */
using System;

namespace CalveNor.Shared.Store
{
    [Il2CppDummyDll.Token(Token = "0x200030C")]
    [Serializable]
    public class PayloadJson
    {
        [Il2CppDummyDll.FieldOffset(Offset = "0x10")]
        [Il2CppDummyDll.Token(Token = "0x4000EB7")]
        public string json;

        [Il2CppDummyDll.FieldOffset(Offset = "0x18")]
        [Il2CppDummyDll.Token(Token = "0x4000EB8")]
        public string signature;
    }
}
