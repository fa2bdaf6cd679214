/*
 * Removes digits from a solved 9 by 9 grid while keeping the puzzle's solution unique.
 * FastClearance draws random spots and tries to blank a group of four cells, then a 2 by 2 block,
 * then one cell. Each try works on a copy, counts solutions with the backtracking CountSolutions,
 * and replaces the caller's grid only when exactly one solution remains. Empty cells are 0, and
 * the clear methods index the grid as [x, y], with x the first dimension.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.TwoPlayers.Sudoku
{
    public class HoleGenerator
    {
        #region Private Methods

        private bool UsedInRow(int[,] grid, int row, int value)
        {
            for (int i = 0; i < 9; i++)
                if (grid[row, i] == value)
                    return true;
            return false;
        }

        private bool UsedInCol(int[,] grid, int col, int value)
        {
            for (int i = 0; i < 9; i++)
                if (grid[i, col] == value)
                    return true;
            return false;
        }

        private bool UsedInBox(int[,] grid, int boxStartRow, int boxStartCol, int value)
        {
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    if (grid[i + boxStartRow, j + boxStartCol] == value)
                        return true;
            return false;
        }

        /// <summary>
        /// Checks the row, the column and the 3x3 box. row - row % 3 gives the box origin, so row 7
        /// gives 6.
        /// </summary>
        private bool IsSafe(int[,] grid, int row, int col, int value)
        {
            return !UsedInRow(grid, row, value) &&
                    !UsedInCol(grid, col, value) &&
                    !UsedInBox(grid, row - row % 3, col - col % 3, value);
        }

        public void FastClearance(ref int[,] grid, int desiredHoles)
        {
            var stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();

            // Each pass adds 4 to i. When the quad fails, 2 is given back whatever the pair or
            // single try does, so that pass advances i by only 2. On a 9 by 9 grid the quad draws
            // x in 0 to 7 and y in 0 to 5.
            for (int i = 0; i < desiredHoles; i += 4)
            {
                // TryClearQuad reads x + 1 and y + 3, TryClearPair x + 1 and y + 1, so the draws
                // stay that far inside the grid.
                if (TryClearQuad(ref grid, new Vector2Int(Random.Range(0, grid.GetLength(0) - 1), Random.Range(0, grid.GetLength(1) - 3))) == false)
                {
                    if (TryClearPair(ref grid, new Vector2Int(Random.Range(0, grid.GetLength(0) - 1), Random.Range(0, grid.GetLength(1) - 1))) == false)
                    {
                        i -= 2;
                        // The single try draws over the whole grid, and its result is not checked;
                        // the loop moves on either way.
                        TryClearSingle(ref grid, new Vector2Int(Random.Range(0, grid.GetLength(0)), Random.Range(0, grid.GetLength(1))));
                        continue;
                    }

                    i -= 2;
                }
            }

            stopwatch.Stop();
            Debug.Log("Time to generate : " + stopwatch.Elapsed.ToString());
        }

        public bool TryClearQuad(ref int[,] grid, Vector2Int position)
        {
            // The four cells are (x, y), (x + 1, y), (x, y + 2) and (x + 1, y + 3). If any of them
            // is already 0, the try fails without counting solutions.
            if (grid[position.x, position.y] == 0 ||
                grid[position.x + 1, position.y] == 0 ||
                grid[position.x, position.y + 2] == 0 ||
                grid[position.x + 1, position.y + 3] == 0)
                return false;

            // Working on a clone means a rejected removal leaves the caller's grid unchanged; ref
            // lets a success hand back the new array.
            int[,] newGrid = (int[,])grid.Clone();

            newGrid[position.x, position.y] = 0;
            newGrid[position.x + 1, position.y] = 0;
            newGrid[position.x, position.y + 2] = 0;
            newGrid[position.x + 1, position.y + 3] = 0;

            if (CountSolutions(newGrid) != 1)
            {
                return false;
            }

            grid = newGrid;
            return true;
        }

        public bool TryClearPair(ref int[,] grid, Vector2Int position)
        {
            // The partner x is x + 1 for even x and x - 1 for odd x, so x = 3 pairs with 2 and x =
            // 0 with 1. With y and y + 1, the four cells form a 2 by 2 block.
            int xMod = position.x % 2;
            if (grid[position.x, position.y] == 0 || // Horizontal
                grid[position.x, position.y + 1] == 0 ||
                grid[position.x + (xMod == 0 ? 1 : -1), position.y] == 0 ||
                grid[position.x + (xMod == 0 ? 1 : -1), position.y + 1] == 0)
                return false;

            int[,] newGrid = (int[,])grid.Clone();

            newGrid[position.x, position.y] = 0;
            newGrid[position.x, position.y + 1] = 0;
            newGrid[position.x + (xMod == 0 ? 1 : -1), position.y] = 0;
            newGrid[position.x + (xMod == 0 ? 1 : -1), position.y + 1] = 0;

            if (CountSolutions(newGrid) != 1)
            {
                return false;
            }

            grid = newGrid;
            return true;
        }

        public bool TryClearSingle(ref int[,] grid, Vector2Int position)
        {
            if (grid[position.x, position.y] == 0)
                return false;

            int[,] newGrid = (int[,])grid.Clone();

            newGrid[position.x, position.y] = 0;

            if (CountSolutions(newGrid) != 1)
            {
                return false;
            }

            grid = newGrid;
            return true;
        }

        /// <summary>
        /// A depth-first count of completions. i walks 0 to 8 along the first index, then j
        /// advances, and reaching j == GetLength(1) counts one solution. count is threaded through
        /// the calls and the search stops once it exceeds 1, so the result is 0, 1 or 2, which is
        /// enough to test uniqueness.
        /// </summary>
        public int CountSolutions(int[,] cells, int i = 0, int j = 0, int count = 0)
        {
            void MoveToNextCell()
            {
                if (i == 8)
                {
                    i = 0;
                    ++j;
                }
                else
                {
                    ++i;
                }
            }

            if (j == cells.GetLength(1))
                return ++count; // We've filled everything with no contradictions, so this is a solution!

            if (cells[i, j] != 0)
            {
                // This is a pre-filled cell (a clue), so just branch the recursion.                
                MoveToNextCell();
                return CountSolutions(cells, i, j, count);
            }

            // Find the potential values for this cell that do not conflict
            List<int> potentials = new List<int>()
        {
          1, 2, 3, 4, 5, 6, 7, 8, 9
        };

            // Strikes out the digits used in cells[i, k], in cells[k, j] and in the box. k % 3 and
            // k / 3 walk the box's nine cells, so i = 4, j = 7, k = 5 reads cells[5, 7] in the box
            // that starts at (3, 6).
            for (int k = 0; k < 9; k++)
            {
                if (cells[i, k] != 0 && potentials.Contains(cells[i, k]))
                    potentials.Remove(cells[i, k]);

                if (cells[k, j] != 0 && potentials.Contains(cells[k, j]))
                    potentials.Remove(cells[k, j]);

                if (cells[3 * (i / 3) + k % 3, 3 * (j / 3) + k / 3] != 0 &&
                    potentials.Contains(cells[3 * (i / 3) + k % 3, 3 * (j / 3) + k / 3]))
                    potentials.Remove(cells[3 * (i / 3) + k % 3, 3 * (j / 3) + k / 3]);
            }

            int currentI = i;
            int currentJ = j;

            // Recurse into each available branch to find a solution. Every solution is counted.
            for (int k = 0; k < potentials.Count; k++)
            {
                // Each candidate gets its own clone, so one branch's fills never leak into the
                // next.
                var newCells = (int[,])cells.Clone();
                newCells[i, j] = potentials[k];

                // Branch the recursion:
                MoveToNextCell();
                count = CountSolutions(newCells, i, j, count);
                // MoveToNextCell changed the captured i and j, so they are restored before the
                // next candidate.
                i = currentI; // Move back
                j = currentJ;

                // Early termination: if we have two solutions, no need to continue
                if (count > 1)
                    return count;
            }

            // Return the number of solutions found so far
            return count;
        }
        #endregion
    }
}
