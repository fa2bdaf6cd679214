using System.Collections.Generic;
using System.Linq;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.TwoPlayers.Sudoku
{
  public partial class SudokuController
  {
    // Seconds played on this board.
    public float time;
    // This device runs the game, so it plays the animations.
    protected bool mainThread = true;
    private Controllable _controllable;
    protected Controllable controllable => _controllable ??= new Controllable(this);

    public List<Cell> Cells => board.Cast<Cell>().ToList();

    public override bool GameHasDoneSomething() => moves.Count > 0;

    /// <summary>
    /// The number buttons' request: the digit goes into the selected cell.
    /// </summary>
    public void PlaceNumberRequest(Cell cell, int value)
    {
      if (cell == null || ended) return;
      SetValue(value);
      SoundController.instance.PlaySound(cell.HasCorrectValue() ? setValueSound : setWrongValueSound);
    }

    /// <summary>
    /// In notes mode a number button turns that note of an empty cell on or off.
    /// </summary>
    public void PlaceNoteRequest(Cell cell, int value)
    {
      if (cell == null || ended || cell.cellEntry.exists) return;
      if (GetSudokuState() != null) moves.Push(new Move(GetSudokuState()));
      cell.SetNote(value, !cell.notes.noteValues[value - 1].exists);
      SoundController.instance.PlaySound(setNotesSound);
    }

    // The cell's row (column) when it is full and right, else -1.
    public int CheckRowsForBingo(Cell cell) => LineOnRow(cell.y).All(c => c.HasCorrectValue()) ? cell.y : -1;

    public int CheckColumnsForBingo(Cell cell) => LineOnColumn(cell.x).All(c => c.HasCorrectValue()) ? cell.x : -1;

    public IEnumerable<Cell> LineOnRow(int row) => Enumerable.Range(0, 9).Select(j => board[row, j]);

    public IEnumerable<Cell> LineOnColumn(int column) => Enumerable.Range(0, 9).Select(i => board[i, column]);

    /// <summary>
    /// After a line's animation the cells show their states again.
    /// </summary>
    public void DidAnimation()
    {
      UpdateCells();
    }

    /// <summary>
    /// A restart: a new puzzle on a fresh board, nothing saved.
    /// </summary>
    public void Rebuild()
    {
      instance = this;
      stateLoader.ClearState();
      foreach (Cell cell in board) Destroy(cell.gameObject);
      board = new Cell[9, 9];
      selectedCell = null;
      moves.Clear();
      lives = 5;
      time = 0;
      gameIsFinished = false;
      isInNotesMode = false;
      base.Restart();
      gameOver.SetActive(false);
      Setup();
      UpdateLives(false);
    }
  }
}
