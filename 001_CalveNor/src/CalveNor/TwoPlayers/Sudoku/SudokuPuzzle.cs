using System;

namespace CalveNor.TwoPlayers.Sudoku
{
    /// <summary>
    /// Struct with two int arrays for a puzzle's solution (puzzleBits: one row a number, its digits the row's cells)
    /// and givens (one row a mask, bit 8 - j for column j).
    /// </summary>
    [Il2CppDummyDll.Token(Token = "0x20005CE")]
    [Serializable]
    public struct SudokuPuzzle
    {
        [Il2CppDummyDll.FieldOffset(Offset = "0x0")]
        [Il2CppDummyDll.Token(Token = "0x4001D27")]
        public int[] puzzleBits;

        /// <summary>
        /// Copying the struct copies only the array references, so both copies share the same
        /// arrays.
        /// </summary>
        [Il2CppDummyDll.FieldOffset(Offset = "0x8")]
        [Il2CppDummyDll.Token(Token = "0x4001D28")]
        public int[] given;
    }
}
