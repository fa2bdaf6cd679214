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
    /// Each row is packed into one int with 3 bits per column: column 0 at bit 24 down to column 8
    /// at bit 0. Values above 7 would overlap neighbouring fields.
    /// </summary>
    public static int[] GridToBits(ref int[,] grid) {
      int[] ret = new int[9];
      for (int i = 0; i < 3; i++)
        for (int j = 0; j < 3; j++) {
            ret[i * 3 + j] |= grid[i * 3 + j, 0] << 24;
            ret[i * 3 + j] |= grid[i * 3 + j, 1] << 21;
            ret[i * 3 + j] |= grid[i * 3 + j, 2] << 18;
            ret[i * 3 + j] |= grid[i * 3 + j, 3] << 15;
            ret[i * 3 + j] |= grid[i * 3 + j, 4] << 12;
            ret[i * 3 + j] |= grid[i * 3 + j, 5] << 9;
            ret[i * 3 + j] |= grid[i * 3 + j, 6] << 6;
            ret[i * 3 + j] |= grid[i * 3 + j, 7] << 3;
            ret[i * 3 + j] |= grid[i * 3 + j, 8] << 0;
        }
      
      return ret;
    }
    
    /// <summary>
    /// This is the inverse of GridToBits. Each column is masked to 3 bits, so only values 0-7
    /// survive.
    /// </summary>
    public static int[,] BitsToGrid(ref int[] puzzleBits) {
      int[,] ret = new int[9, 9];
      
      for (int i = 0; i < 9; i++) {
        ret[i, 0] = (puzzleBits[i] >> 24) & 7;
        ret[i, 1] = (puzzleBits[i] >> 21) & 7;
        ret[i, 2] = (puzzleBits[i] >> 18) & 7;
        ret[i, 3] = (puzzleBits[i] >> 15) & 7;
        ret[i, 4] = (puzzleBits[i] >> 12) & 7;
        ret[i, 5] = (puzzleBits[i] >> 9) & 7;
        ret[i, 6] = (puzzleBits[i] >> 6) & 7;
        ret[i, 7] = (puzzleBits[i] >> 3) & 7;
        ret[i, 8] = (puzzleBits[i] >> 0) & 7;
      }
      return ret;
    }

    /// <summary>
    /// The given flags are ORed into puzzleBits at bits 23 down to 15, one bit per column. These
    /// positions overlap the 3-bit number fields at bits 15-23, so the number fields and the flags
    /// share those bits.
    /// </summary>
    public void BinarizeGivens(ref SudokuPuzzle sudokuPuzzle, ref int[,] grid) {
      int[] givens = GridToBits(ref grid);
      ApplyGivens(ref grid, givens);
      
      //Calculate puzzleBits from givens.
      for (int i = 0; i < 3; i++)
        for (int j = 0; j < 3; j++) {
            sudokuPuzzle.puzzleBits[i * 3 + j] |= (grid[i * 3 + j, 0] > 0 ? 1 : 0) << 23;
            sudokuPuzzle.puzzleBits[i * 3 + j] |= (grid[i * 3 + j, 1] > 0 ? 1 : 0) << 22;
            sudokuPuzzle.puzzleBits[i * 3 + j] |= (grid[i * 3 + j, 2] > 0 ? 1 : 0) << 21;
            sudokuPuzzle.puzzleBits[i * 3 + j] |= (grid[i * 3 + j, 3] > 0 ? 1 : 0) << 20;
            sudokuPuzzle.puzzleBits[i * 3 + j] |= (grid[i * 3 + j, 4] > 0 ? 1 : 0) << 19;
            sudokuPuzzle.puzzleBits[i * 3 + j] |= (grid[i * 3 + j, 5] > 0 ? 1 : 0) << 18;
            sudokuPuzzle.puzzleBits[i * 3 + j] |= (grid[i * 3 + j, 6] > 0 ? 1 : 0) << 17;
            sudokuPuzzle.puzzleBits[i * 3 + j] |= (grid[i * 3 + j, 7] > 0 ? 1 : 0) << 16;
            sudokuPuzzle.puzzleBits[i * 3 + j] |= (grid[i * 3 + j, 8] > 0 ? 1 : 0) << 15;
        }
    }
    
    public static void ApplyGivens(ref int[,] grid, int[] givens) {
      for (int i = 0; i < 9; i++)
      {
        for (int j = 0; j < 9; j++)
        {
          // Bit (8 - j) of a row mask marks column j as given. For example, column 0 uses bit 8
          // and column 8 uses bit 0. Cells whose bit is 0 are cleared to 0.
          if ((givens[i] & (1 << (8 - j))) == 0) grid[i, j] = 0;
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
