using CalveNor.Shared.NPlayers;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.TwoPlayers.BlockPuzzle
{
    /// <summary>
    /// Piece definition with a coordinate shape, a difficulty tag and a text format.
    /// </summary>
    [Il2CppDummyDll.Token(Token = "0x20005B7")]
    [Serializable]
    public class PieceInfo
    {
        [Il2CppDummyDll.FieldOffset(Offset = "0x10")]
        [Il2CppDummyDll.Token(Token = "0x4001C58")]
        public List<Vector2Int> shape;

        [Il2CppDummyDll.FieldOffset(Offset = "0x18")]
        [Il2CppDummyDll.Token(Token = "0x4001C59")]
        public Difficulty difficulty;

        /// <summary>
        /// TextArea makes the editor show this string in a multi-line box of five lines.
        /// </summary>
        [Il2CppDummyDll.FieldOffset(Offset = "0x20")]
        [Il2CppDummyDll.Token(Token = "0x4001C5A")]
        [TextArea(5, 5)]
        public string format;
    }
}
