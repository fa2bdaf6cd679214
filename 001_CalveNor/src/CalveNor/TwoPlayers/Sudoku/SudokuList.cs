using UnityEngine;

namespace CalveNor.TwoPlayers.Sudoku
{
  [CreateAssetMenu(fileName = "Sudoku List", menuName = "ScriptableObjects/Sudoku", order = 1)]
  public class SudokuList : ScriptableObject
  {
    public int holes = 15;
    public int triesPerPuzzle = 1;
    public int numberOfPuzzles = 170;
    
    //Actual data storage.
    public SudokuPuzzle[] puzzles;

    
    /// <summary>
    /// Random.Range(int,int) excludes numberOfPuzzles, so puzzles must contain at least
    /// numberOfPuzzles entries.
    /// </summary>
    public SudokuPuzzle GetRandomPuzzle()
    {
      return puzzles[Random.Range(0, numberOfPuzzles)];
    }

    /// <summary>
    /// Each row is packed into one int as a decimal number: column 0 is the highest digit, column 8
    /// the lowest (for example 534678912), so every digit 0-9 fits.
    /// </summary>
    public static int[] GridToBits(ref int[,] grid) {
      int[] ret = new int[9];
      for (int i = 0; i < 9; i++)
        for (int j = 0; j < 9; j++)
          ret[i] = ret[i] * 10 + grid[i, j];
      
      return ret;
    }
    
    /// <summary>
    /// This is the inverse of GridToBits.
    /// </summary>
    public static int[,] BitsToGrid(ref int[] puzzleBits) {
      int[,] ret = new int[9, 9];
      
      for (int i = 0; i < 9; i++) {
        int row = puzzleBits[i];
        for (int j = 8; j >= 0; j--, row /= 10)
          ret[i, j] = row % 10;
      }
      return ret;
    }

    /// <summary>
    /// The holes come from the HoleGenerator, which keeps the solution unique. Their given flags are
    /// ORed into sudokuPuzzle.given at bits 8 down to 0, one bit per column, and then applied to the
    /// grid.
    /// </summary>
    public void BinarizeGivens(ref SudokuPuzzle sudokuPuzzle, ref int[,] grid) {
      int[,] givens = (int[,])grid.Clone();
      new HoleGenerator().FastClearance(ref givens, 64 - holes);
      
      //Calculate the given bits from givens.
      sudokuPuzzle.given = new int[9];
      for (int i = 0; i < 3; i++)
        for (int j = 0; j < 3; j++) {
            sudokuPuzzle.given[i * 3 + j] |= (givens[i * 3 + j, 0] > 0 ? 1 : 0) << 8;
            sudokuPuzzle.given[i * 3 + j] |= (givens[i * 3 + j, 1] > 0 ? 1 : 0) << 7;
            sudokuPuzzle.given[i * 3 + j] |= (givens[i * 3 + j, 2] > 0 ? 1 : 0) << 6;
            sudokuPuzzle.given[i * 3 + j] |= (givens[i * 3 + j, 3] > 0 ? 1 : 0) << 5;
            sudokuPuzzle.given[i * 3 + j] |= (givens[i * 3 + j, 4] > 0 ? 1 : 0) << 4;
            sudokuPuzzle.given[i * 3 + j] |= (givens[i * 3 + j, 5] > 0 ? 1 : 0) << 3;
            sudokuPuzzle.given[i * 3 + j] |= (givens[i * 3 + j, 6] > 0 ? 1 : 0) << 2;
            sudokuPuzzle.given[i * 3 + j] |= (givens[i * 3 + j, 7] > 0 ? 1 : 0) << 1;
            sudokuPuzzle.given[i * 3 + j] |= (givens[i * 3 + j, 8] > 0 ? 1 : 0) << 0;
        }
      ApplyGivens(ref grid, sudokuPuzzle.given);
    }
    
    public static void ApplyGivens(ref int[,] grid, int[] givens) {
      for (int i = 0; i < 9; i++)
      {
        for (int j = 0; j < 9; j++)
        {
          // Bit (8 - j) of a row mask marks column j as given. For example, column 0 uses bit 8
          // and column 8 uses bit 0. Cells whose bit is 0 are holes: their digit turns negative, so
          // the solution stays in the grid.
          if ((givens[i] & (1 << (8 - j))) == 0) grid[i, j] = -grid[i, j];
        }
      }
    }
    public static void LogGrid(int[,] m) {
        string s;
        s = "";
        for (int i = 0; i < 9; ++i)
        {
            for (int j = 0; j < 9; ++j)
            {
                s += " " + m[i, j];
            }
            s += "\n";
        }
        Debug.Log(s);
    }
  }
}
