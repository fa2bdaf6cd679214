/*
 * Serializable pair of card colours, one for red and one for black.
 */
using System;
using UnityEngine;

namespace CalveNor.TwoPlayers.Solitaire
{
    [Il2CppDummyDll.Token(Token = "0x20005DC")]
    [Serializable]
    public class ColorSet
    {
        [Il2CppDummyDll.FieldOffset(Offset = "0x10")]
        [Il2CppDummyDll.Token(Token = "0x4001D8A")]
        public Color redColor;

        [Il2CppDummyDll.FieldOffset(Offset = "0x20")]
        [Il2CppDummyDll.Token(Token = "0x4001D8B")]
        public Color blackColor;

        /// <summary>
        /// Builds a new two-element array on every read, with index 0 red and index 1 black, so
        /// writing to it leaves the fields unchanged.
        /// </summary>
        public Color[] colors => new[] { redColor, blackColor };
    }
}
