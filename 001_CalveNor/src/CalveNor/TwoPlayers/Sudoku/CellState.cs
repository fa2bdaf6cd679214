using UnityEngine;
using System;

namespace CalveNor.TwoPlayers.Sudoku
{
    [Serializable]
    public class CellState
    {
        public bool isGiven;
        public bool isSelected;
        public bool isHighlighted;
        public bool isFocused;
        public bool isWrong;

        /// <summary>
        /// Field-by-field equality. A null argument throws.
        /// </summary>
        public bool Compare(CellState other)
        {
            if(isGiven == other.isGiven &&
                isSelected == other.isSelected &&
                isHighlighted == other.isHighlighted &&
                isFocused == other.isFocused &&
                isWrong == other.isWrong)
                {
                    return true;
                }

                return false;
        }
    }
}
