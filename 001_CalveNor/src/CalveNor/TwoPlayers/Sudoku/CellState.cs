using UnityEngine;
using System;

namespace CalveNor.TwoPlayers.Sudoku
{
    /// <summary>
    /// What a cell is now; the controller keeps one colour scheme per state. Stored in 3 bits in a
    /// saved game, so the values stay below 8.
    /// </summary>
    [Serializable]
    public enum CellState
    {
        Normal,
        Selected,
        GivenCell,
        WrongCell,
        NoHitbox,
    }
}
