/*
 * Describes one block-puzzle piece as a list of cell coordinates, a difficulty, a multi-line text
 * format and a colour. Width, height and grid are recomputed from shape on every read, so each
 * read of grid allocates a new array.
 */
using CalveNor.Shared.NPlayers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CalveNor.TwoPlayers.BlockPuzzle
{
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

        [Il2CppDummyDll.FieldOffset(Offset = "0x20")]
        [Il2CppDummyDll.Token(Token = "0x4001C5A")]
        [TextArea(5, 5)]
        public string format;

        public Color color = Color.white;

        // The shape's cells, and the box (width x height) around them from (0, 0).
        public List<Vector2Int> elements => shape;
        /// <summary>
        /// Assumes a non-empty shape with non-negative coordinates, because Max throws on an empty
        /// list. For example, cells (0,0) and (2,1) give width 3 and height 2.
        /// </summary>
        public int width => shape.Max(p => p.x) + 1;
        public int height => shape.Max(p => p.y) + 1;

        /// <summary>
        /// grid[x, y] is true where the shape has a cell.
        /// </summary>
        public bool[,] grid
        {
            get
            {
                bool[,] cells = new bool[width, height];
                foreach (Vector2Int p in shape)
                    cells[p.x, p.y] = true;
                return cells;
            }
        }
    }
}
