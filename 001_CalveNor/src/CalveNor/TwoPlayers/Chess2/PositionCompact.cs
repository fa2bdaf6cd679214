/*
 * Serializable, Json.NET-mapped wrapper that holds a position as its list of MoveCompact moves;
 * the list is null until it is assigned or deserialized.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CalveNor.TwoPlayers.Chess2
{
    [Il2CppDummyDll.Token(Token = "0x200051F")]
    [Serializable]
    [JsonObject]
    public class PositionCompact
    {
        [Il2CppDummyDll.FieldOffset(Offset = "0x10")]
        [Il2CppDummyDll.Token(Token = "0x4001925")]
        public List<MoveCompact> moves;
    }
}
