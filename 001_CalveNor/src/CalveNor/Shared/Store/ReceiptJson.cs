/*
 * Serializable wrapper for one Payload string; JSON mapping matches its capitalised field name.
 */
using System;

namespace CalveNor.Shared.Store
{
    [Il2CppDummyDll.Token(Token = "0x200030D")]
    [Serializable]
    public class ReceiptJson
    {
        [Il2CppDummyDll.FieldOffset(Offset = "0x10")]
        [Il2CppDummyDll.Token(Token = "0x4000EB9")]
        public string Payload;
    }
}
