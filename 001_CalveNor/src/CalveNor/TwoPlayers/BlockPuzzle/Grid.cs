/*
 * Serializable grid setup holding a list of integer cell coordinates together with the Difficulty
 * it belongs to.
 */
using CalveNor.Shared.NPlayers;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.TwoPlayers.BlockPuzzle
{
    [Il2CppDummyDll.Token(Token = "0x20005B2")]
    [Serializable]
    public class Grid
    {
        [Il2CppDummyDll.FieldOffset(Offset = "0x10")]
        [Il2CppDummyDll.Token(Token = "0x4001C31")]
        public List<Vector2Int> configuration;

        [Il2CppDummyDll.FieldOffset(Offset = "0x18")]
        [Il2CppDummyDll.Token(Token = "0x4001C32")]
        public Difficulty difficulty;
    }
}
