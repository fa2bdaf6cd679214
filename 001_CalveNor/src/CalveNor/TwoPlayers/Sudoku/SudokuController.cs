/*
 * Runs one player's side of a two-player Sudoku level. It builds a 9x9 grid of Cell objects from a
 * randomly picked puzzle, handles selection, digit entry, notes, erase, undo and hints, tracks
 * lives, and reports time and move statistics as messages to controllable. Setup seeds Unity's
 * random generator from a save-slot string, so a resumed game rebuilds the same board before
 * LoadState lays a Base64 snapshot over the cells. SetValue, Erase and SetNotes push a full-board
 * Move snapshot onto moves; Undo pops these snapshots and SerializeState writes them out. The
 * static instance points at the live controller and is cleared on Restart and OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CalveNor.SyviRex;





namespace CalveNor.TwoPlayers.Sudoku
{
  
  public partial class SudokuController : LevelControllerExt
  {
    //--------------------------------------
    //      References
    //--------------------------------------

    public static SudokuController instance;

    /// <summary>
    /// Parent for each row's column-0 cell; cells in columns 1 to 5 go under originLeft and columns
    /// 6 to 8 under originRight.
    /// </summary>
    [Header("References")]
    public RectTransform frame;
    public GameObject cellPrefab;
    public Transform originLeft;
    public Transform originRight;
    public SudokuNumbers numbers;
    public SudokuButtons buttons;
    public GameObject gameOver;
    public WinAnimation winAnimation;
    public TMP_Text timeText;
    public SudokuList sudokuList;

    [Header("Grid Settings")]
    [Range(0f, 1f)]
    public float cellsPercentage = .6f;

    [Header("Colors")]
    public ColorScheme[] colorSchemes;

    [Header("Difficulty. The number of holes in hard mode is defined in the SudokuList asset.")]
    public Vector2Int extraGivenEasy = new Vector2Int(5, 7);
    public Vector2Int extraGivenMedium = new Vector2Int(10, 12);
    public Vector2Int extraGivenHard = new Vector2Int(14, 16);
    
    private bool[] availableNumbers;

    [HideInInspector]
    public Cell[,] board = new Cell[9, 9];
    /// <summary>
    /// Set by SelectCell, or by DeserializeCell when a saved cell's state is Selected; SetValue and
    /// Erase act on it directly.
    /// </summary>
    public Cell selectedCell = null;
    /// <summary>
    /// Every entry is a whole-board snapshot, and statistics report Count / 2 as the move count, so
    /// 7 snapshots read as 3 moves.
    /// </summary>
    public Stack<Move> moves;
    public bool isInNotesMode = false;
    public bool focusedNoteShouldBeBold = false;

    [Header("Animation")]
    public GameObject particlePrefab;
    public float delayBetweenLayers;
    public float delayHint;

    [Header("Lives")]
    public GameObject[] livesObject;
    /// <summary>
    /// Counts down in UpdateLives and is saved in a 4-bit block, so only 0 to 15 round-trip.
    /// </summary>
    public int lives = 5;
    public ParticleSystem[] liveParticles;

    [Header("Sounds")]
    public AudioClip buttonSound;
    public AudioClip setValueSound;
    public AudioClip setWrongValueSound;
    public AudioClip setNotesSound;
    public AudioClip animationSound;


    
    public AudioClip loseSound;
    public AudioClip winSound;
    
    /// <summary>
    /// Stops the clock in Update and blocks repeat calls to UpdateStats and HandleGameFinished; it
    /// is also written to the save.
    /// </summary>
    private bool gameIsFinished = false;

    //------------------------------------------------------
    //      Statistics
    //------------------------------------------------------
    private string startupTime;

    //------------------------------------------------------
    //      State Loader
    //------------------------------------------------------
    private StateLoader stateLoader;
    /// <summary>
    /// Replaced by the out value of the state loader in Setup; its gameSaveSlot string doubles as
    /// the random seed.
    /// </summary>
    private BaseStatistics statistics;
    //------------------------------
    //      MonoBehaviour
    //------------------------------

    protected override void Awake()
    {
      base.Awake();

      instance = this;
      // Setup later replaces this loader with a LevelControllerExtStateLoader bound to this
      // controller.
      stateLoader = new StateLoader();
      moves = new Stack<Move>();
      statistics = new BaseStatistics();
    }

    protected override void GameIsAboutToExit()
    {
      SaveState();
    }

    protected override void GameIsAboutToPause()
    {
      SaveState();
    }

    protected override void Restart()
    {
      numbers.Reset();
      buttons.Reset();
      if (selectedCell != null) selectedCell.state = CellState.Normal;
      // The instance is cleared before the restart message goes out, so nothing reaches the old
      // controller through it afterwards.
      instance = null;

      var msg = new RestartGameMessage();

      controllable.TakeMessage(msg);
    }

    public override bool CanRestart() {
      return true;
    }

    public override void OnDestroy() {
      base.OnDestroy();
      instance = null;
    }

    private void Update()
    {
      if (gameIsFinished) return;
      time += Time.deltaTime;

      // Time is a float accumulated from frame deltas, so this fires only on frames where it lands
      // exactly on a multiple of 10.
      if (time % 10 == 0) ReportStats();
    }

    private void ReportStats()
    {
      // The meta string is "wrong cells;lives", for example "2;4" with two wrong digits and four
      // lives left.
      int currentCount = GetIncorrectCellCount();
      var msg = new UpdateStatisticsMessage
      {
        costs = (int)time,
        meta = "" + currentCount + ";" + lives,
        numberOfMoves = moves.Count / 2,
        timeCount = (int)time,
      };
      controllable.TakeMessage(msg);
    }

    /// <summary>
    /// Same payload as ReportStats, but flagged with updatedMoves; Undo sends it after popping a
    /// snapshot.
    /// </summary>
    private void UndoStatsFail() {
      int currentCount = GetIncorrectCellCount();
      var msg = new UpdateStatisticsMessage {
        costs = (int)time,
        meta = "" + currentCount + ";" + lives,
        numberOfMoves = moves.Count / 2,
        timeCount = (int)time,
        updatedMoves = true,
      };
      controllable.TakeMessage(msg);
    }

    private void UpdateStats(bool succeeded) {
      // HandleGameFinished calls this before it sets gameIsFinished, so the winning
      // SetOperationMessage still goes out.
      if (gameIsFinished) return;
      int currentCount = GetIncorrectCellCount();
      var msg = new SetOperationMessage {
        costs = (int)time,
        lastSucceeded = succeeded,
        meta = "" + currentCount + ";" + lives,
        numberOfMoves = moves.Count / 2,
        timeCount = (int)time,
      };
      controllable.TakeMessage(msg);
    }

    private void SaveState()
    {
      var stateString = SerializeState();
      Debug.Log("Saved state: \n" + stateString);

      // The loader gets a function returning the string plus a finished flag that is true if
      // either this controller or the base class has ended.
      stateLoader.SaveState(() => stateString, gameIsFinished || ended, statistics);
    }
    private bool LoadState()
    {
      var stateString = stateLoader.LoadState();

      Debug.Log("Loaded state: \n" + stateString);

      return DeserializeState(stateString);
    }

    /// <summary>
    /// Bit layout per cell: 1 presence bit, 3 bits for fixedSkin, then a flag for a missing
    /// cellEntry, 3 bits of state, 4 bits of number, a flag for missing notes and 9 note bits. A
    /// full cell uses 22 bits, and each flag ends the record early where it is set.
    /// </summary>
    private void SerializeCell(Base64Writer w, Cell c)
    {
      if (c == null)
      {
        w.AddBlock(false, 1);
        return;
      }

      w.AddBlock(true, 1);
      w.AddBlock(c.fixedSkin, 3);
      if (c.fixedSkin) return;

      w.AddBlock(c.cellEntry == null, 1);
      if (c.cellEntry == null) return;

      // CellState values must fit in 3 bits (0 to 7), and digits 0 to 9 fit the 4-bit number
      // block.
      w.AddBlock((int)c.state, 3);
      w.AddBlock(c.information.number, 4);

      w.AddBlock(c.information.noteHelpValues == null, 1);
      if (c.information.noteHelpValues == null) return;

      for (int i = 0; i < 9; i++)
      {
        w.AddBlock(c.information.noteHelpValues[i], 1);
      }
    }

    /// <summary>
    /// Reads the blocks in the order SerializeCell wrote them. Every early exit returns a default
    /// Information with number 0 and no notes, which DeserializeState takes as "leave this cell as
    /// built"; a fixed cell only gets a random skin.
    /// </summary>
    private Cell.Information DeserializeCell(Base64Reader r, Cell c)
    {
      Cell.Information ret = default;

      if (r.GetBlock(1) == 0) return ret;
      if (r.GetBlock(3) == 1)
      {
        c.SetRandomSkin();
        return ret;
      }

      // Mirrors the writer's flag: 1 means the cell had no entry, so nothing more was written for
      // it.
      if (r.GetBlock(1) == 1) return ret;
      int state = r.GetBlock(3);
      if ((CellState)state == CellState.Selected) this.selectedCell = c;
      c.state = (CellState)state;
      ret.number = r.GetBlock(4);

      // A 0 here means note values were written; the nine bits are rebuilt into a new array.
      if (r.GetBlock(1) == 0)
      {
        var a = new bool[9];
        for (int i = 0; i < 9; i++)
        {
          a[i] = r.GetBlock(1) == 1;
        }

        ret.noteHelpValues = a;
      }

      return ret;
    }

    private string SerializeState()
    {
      var w = new Base64Writer();

      for (int playerNumber = 0; playerNumber < 2; playerNumber++)
      {
        // Rows 0 to 4 and then 5 to 8 together cover all nine rows in order, so the reader's
        // matching loop meets cells in the same sequence.
        var sliceDim1 = playerNumber == 0 ? (0, 5) : (5, 9);
        for (int i = sliceDim1.Item1; i < sliceDim1.Item2; i++)
        {
          for (int j = 0; j < 9; j++)
          {
            SerializeCell(w, board[i, j]);
          }
        }

      }

      w.AddBlock(isInNotesMode, 1);
      w.AddBlock(gameIsFinished, 1);
      // Time is cast to int first, so fractions of a second are dropped from the save.
      w.AddBlock((int)this.time, 32);
      w.AddBlock(lives, 4);

      
      // Each move stores all 9 rows, the same slice that GetSudokuState captures and Undo
      // restores.
      w.AddBlock(moves.Count, 8);
      // A Stack enumerates from the top, so the newest snapshot is written first. Each snapshot
      // takes 81 × (4 + 9) = 1053 bits, and cells with null notes write nine false bits.
      foreach (var move in moves)
      {
        for (int i = 0; i < 9; i++)
          for (int j = 0; j < 9; j++)
          {
            w.AddBlock(move.sudokuState[i, j].number, 4);
            for (int k = 0; k < 9; k++)
              w.AddBlock(move.sudokuState[i, j].noteHelpValues != null && move.sudokuState[i, j].noteHelpValues[k], 1);
          }
      }

      return w.GetBase64String();
    }

    private bool DeserializeState(string serializedStateString)
    {
      var r = new Base64Reader(serializedStateString);
      for (int playerNumber = 0; playerNumber < 2; playerNumber++)
      {
        var sliceDim1 = playerNumber == 0 ? (0, 5) : (5, 9);
        for (int i = sliceDim1.Item1; i < sliceDim1.Item2; i++)
        {
          for (int j = 0; j < 9; j++)
          {
            var bcell = board[i, j];
            var cell = DeserializeCell(r, bcell);
            // Default records from DeserializeCell skip the cell, keeping the number and state
            // that Setup and AddGivens gave it.
            if (cell.number == 0 && cell.noteHelpValues == null) continue;
            bcell.information = cell;
            if (cell.number != 0) bcell.cellEntry.SetNumber(cell.number);
            // The saved flag read after the cells replaces whatever this leaves in gameIsFinished.
            if (bcell.state == CellState.Normal) gameIsFinished = false;
            else gameIsFinished = true;

            if (cell.noteHelpValues != null)
            {
              for (int k = 1; k <= 9; k++)
              {
                // Notes are applied for all nine values 1 to 9, each paired with its note slot at
                // index k - 1.
                bcell.notes.SetNote(cell, bcell.notes.noteValues[k - 1], k);
              }
            }


          }


        }

      }

      isInNotesMode = r.GetBlock(1) == 1;
      // Sync the notes button with the restored mode.
      buttons.ActivateNotes(isInNotesMode);

      gameIsFinished = r.GetBlock(1) == 1;
      time = r.GetBlock(32);

      lives = r.GetBlock(4);
      // The life icons show the restored count, as UpdateLives shows it after a mistake.
      for (int i = 0; i < livesObject.Length; i++) livesObject[i].SetActive(i < lives);

      // The writer stored moves newest-first, so pushing them in read order leaves the oldest on
      // top of the temporary stack.
      var size = r.GetBlock(8);
      var a = new Stack<Move>();
      for (int g = 0; g < size; g++)
      {
        Cell.Information[,] b = new Cell.Information[9, 9];
        for (int i = 0; i < 9; i++)
          for (int j = 0; j < 9; j++)
          {
            b[i, j].number = r.GetBlock(4);
            // On load every snapshot cell gets a note array, even where the saved cell had none.
            b[i, j].noteHelpValues = new bool[9];
            for (int k = 0; k < 9; k++)
            {
              var val = r.GetBlock(1) == 1;
              b[i, j].noteHelpValues[k] = val;
            }

          }
        a.Push(new Move(b));

      }

      // Building a Stack from a stack reverses it again. With saved order m3, m2, m1, the
      // temporary stack holds m1 on top and the copy ends with m3 on top, as before the save.
      moves = new Stack<Move>(a);
      return true;
    }

    public override void Start()
    {
      // Number and button panels are set up before base.Start and before the board is built.
      numbers.Setup();
      buttons.Setup();
      base.Start();
      Setup();
    }
    
    private void Setup()
    {
      // A saved game comes back on the board it was played on: its seed builds the same board.
      stateLoader = new LevelControllerExtStateLoader(this);
      // The predicate accepts any saved state; true means a save exists and its statistics came
      // back with it.
      bool resuming = stateLoader.LoadState(s => true, out statistics);
      // A new game draws a seed from 1 to int.MaxValue - 1 (the int overload of Range excludes the
      // maximum) and keeps it as a string.
      if (!resuming) statistics.gameSaveSlot = UnityEngine.Random.Range(1, int.MaxValue).ToString();
      // From here on, the puzzle choice, shuffles, givens and color pick all come from this seed,
      // so a resumed game replays them identically.
      UnityEngine.Random.InitState(int.Parse(statistics.gameSaveSlot));

      SudokuPuzzle sudokuPuzzle = sudokuList.GetRandomPuzzle();
      // GetSudokuState returns null until a puzzle sits in Setting.sets, so the undo snapshots
      // depend on this line.
      Setting.sets.Add(sudokuPuzzle);

      //Create grid and binarize givens in puzzleBits.
      int[,] grid = SudokuList.BitsToGrid(ref sudokuPuzzle.puzzleBits);
      // After this call hole cells hold negative digits and given cells positive ones, and
      // Cell.Setup receives these signed values.
      sudokuList.BinarizeGivens(ref sudokuPuzzle, ref grid);

      var dft = GameplayController.instance.gameDifficulty;
      
      // The shuffle and cell creation run for every game; a saved state is put on the cells after.
      {
        //Are we swaping rows and columns?
        bool swapBothnways = UnityEngine.Random.Range(0, 2) == 0;

        //What is going to be in each row from now on?
        List<int> targetRows = new List<int>();
        for (int i = 0; i < 3; i++)
          for (int j = 0; j < 3; j++) targetRows.Add(j + 3 * i);
        // Row order is either 0 to 8 or fully reversed (8 to 0).
        targetRows = UnityEngine.Random.Range(0, 2) == 0 ? targetRows : targetRows.OrderByDescending(a => a).ToList();

        //The same for columns.
        List<int> targetColumns = new List<int>();
        for (int i = 0; i < 3; i++)
          for (int j = 0; j < 3; j++) targetColumns.Add(j + 3 * i);
        targetColumns = UnityEngine.Random.Range(0, 2) == 0 ? targetColumns : targetColumns.OrderByDescending(a => a).ToList();

        //This part assigns data from grid to the cells.
        SudokuNumbers.SamePuzzleType puzzleType = null;
        if(GameplayController.instance.gameType == GameplayController.GameType.TWOPLAYERS) {
            // Both values fall in 1 to 10 because the maximum of Range is exclusive.
            puzzleType = new MultiplayerType(UnityEngine.Random.Range(1, 11), UnityEngine.Random.Range(1, 11));
        }
        
        Vector2Int cellToAssignId = puzzleType == null ? new Vector2Int() : puzzleType.cellToAssign;
        
        // The first column is placed from the assigned cell id: x = -0.55 + 0.2·id.x and y = 0.80
        // - 0.2·id.y, so (0,0) starts at (-0.55, 0.80) and (2,3) at (-0.15, 0.20).
        Vector2 horizontalRtOrigin = new Vector2(-.55f+.2f*(float)cellToAssignId.x, -cellToAssignId.y*.2f+.80f);
        for (int i = 0; i < 9; i++)//Get row from targetRows
        {
          int solutionRow = targetRows[i];
          // With swapping on, grid row targetRows[i] lands in board row targetColumns[i]; for
          // example, with rows in order and columns reversed, grid row 0 goes to board row 8.
          int targetRow = swapBothnways == true ? targetColumns[i] : targetRows[i];
          var rtObj = Instantiate<GameObject>(cellPrefab);
          var rt = rtObj.GetComponent<RectTransform>();
          rt.SetParent(this.frame);
          rt.rotation = new Quaternion(0f,0f,0f, 1f);
          board[targetRow, 0] = rt.GetComponent<Cell>();
          board[targetRow, 0].Setup(grid[solutionRow, 0]);
          rt.localScale = new Vector3(1.5f, 1.5f, 1.5f);
          rt.anchoredPosition3D = horizontalRtOrigin;
          // Each row's first cell sits 0.1 further right than the previous row's.
          horizontalRtOrigin += new Vector2(.1f,0f);
          // In corner puzzles only column 5 is created besides column 0; otherwise columns 1 to 5
          // are created here.
          if (puzzleType == null || !puzzleType.isCorners)   {
            for(int g = 1; g < 6; g++) {
                board[targetRow, g] = Instantiate(cellPrefab, new Vector3(1,1,1), new Quaternion(1, 0, 0, 0), originLeft).GetComponent<Cell>();
                board[targetRow, g].Setup(grid[solutionRow, g]);
            }
          } 
          else {
            board[targetRow, 5] = Instantiate(cellPrefab, new Vector3(1,1,1), new Quaternion(1, 0, 0, 0), originLeft).GetComponent<Cell>();
            board[targetRow, 5].Setup(grid[solutionRow, 5]);
          }
          if (puzzleType == null || !puzzleType.isCorners)
            for(int j = 6; j < 9; j++) {
              board[targetRow, j] = Instantiate(cellPrefab, new Vector3(1,1,1), new Quaternion(1, 0, 0, 0), originRight).GetComponent<Cell>();
              board[targetRow, j].Setup(grid[solutionRow, j]);
            }
        }
        
        // The second pass sets each cell's vertical data from the grid, using the same shuffled
        // column order as the rows used.
        for (int i = 0; i < 9; i++)
        {
          int solutionColumn = targetColumns[i];
          int targetColumn = swapBothnways == true ? targetRows[i] : targetColumns[i];

          board[0, targetColumn].SetupVertically(grid[0, solutionColumn]);
          // Cells in row 0 get the SetCellColor2 look, and the other created cells get SetCells.
          board[0, targetColumn].cellEntry.SetCellColor2();

          if(puzzleType == null || !puzzleType.isCorners) {
            for(int g = 1; g < 6; g++) {
                board[g, targetColumn].SetupVertically(grid[g, solutionColumn]);
                board[g, targetColumn].cellEntry.SetCells();
            }
          }
          else {
            board[5, targetColumn].SetupVertically(grid[5, solutionColumn]);
          }

          if (puzzleType == null || !puzzleType.isCorners)
            for (int j = 6; j < 9; j++)
            {
              board[j, targetColumn].SetupVertically(grid[j, solutionColumn]);
              board[j, targetColumn].cellEntry.SetCells();
            }
        }
        // Each cell knows its place (column, row) and is named "row_column".
        for (int i = 0; i < 9; i++)
          for (int j = 0; j < 9; j++)
          {
            board[i, j].Setup(new Vector2Int(j, i), board[i, j].GetNumericValue);
            board[i, j].name = i + "_" + j;
          }
      }
      // Givens are added before any saved state is applied, so saved cell records overlay the
      // fresh board.
      AddGivens(ref grid);
      if (resuming) LoadState();
      // Integer division: realLevel 65 gives round 2, which shifts the color range up by two.
      var roundNumber = GameplayController.instance.realLevel/31;
      var minimumColor = 0;
      var maximumColor = 3+roundNumber;
      switch(dft) {
        case 1:
          maximumColor = 4+roundNumber;
          break;
        case 2:
          minimumColor = 2+roundNumber;
          maximumColor = 6+roundNumber;
          break;
        case 3:
          minimumColor = 5+roundNumber;
          maximumColor = 7+roundNumber;
          break;
      }
      // The upper bound is exclusive: difficulty 3 in round 0 draws 5 or 6.
      var randomNumber = UnityEngine.Random.Range(minimumColor, maximumColor);
      Debug.Log("RANDOM NUMBER: "+randomNumber);
      numbers.FixCorrectCells(randomNumber);
    }
    
    
    /// <summary>
    /// Reveals holes as givens until only extraGivens empty cells remain. The int overload of Range
    /// excludes its maximum, so with holes = 15, subdifficulty 1 keeps 41 to 48, subdifficulty 3
    /// keeps 21 to 28 and any other value keeps 30 to 37.
    /// </summary>
    private void AddGivens(ref int[,] grid) {
      float extraGivens;
      switch (GameplayController.instance.subdifficulty) {
        case 1:
          extraGivens = UnityEngine.Random.Range(56-sudokuList.holes, 64-sudokuList.holes);
          break;
        
        case 3:
          extraGivens = UnityEngine.Random.Range(36-sudokuList.holes, 44-sudokuList.holes);
          break;
        
        default:
          extraGivens = UnityEngine.Random.Range(45-sudokuList.holes, 53-sudokuList.holes);
          break;
      }
      
      int startOfLoop = 0;
      // Walks box by box: i picks a band of three columns and j a band of three rows, and within a
      // box k steps columns and l steps rows.
      for (int i = 0; i < 3; i++) {
        int startOfSet = startOfLoop + 3 * i;
        for (int j = 0; j < 3; j++) {
          int startOfRow = 3 * j;
          for (int k = 0; k < 3; k++) {
            for (int l = 0; l < 3; l++) {
              
              // Only holes (cells whose entry doesn't show their digit yet) are eligible to become
              // givens.
              bool isUnderCell = this.board[startOfRow + l, startOfSet + k].cellEntry.number == this.board[startOfRow + l, startOfSet + k].GetNumericValue;
              if (isUnderCell)
                continue;
              
              
              // Marking stops once the holes left are down to extraGivens. The remaining eligible
              // cells are skipped, not left half-processed.
              if (this.board.Cast<Cell>().Count(c => !c.cellEntry.exists) <= extraGivens)
                continue;
              
              if (this.board[startOfRow + l, startOfSet + k].state != CellState.Normal)
                  Debug.LogWarning("Cell is not normal."+this.board[startOfRow + l, startOfSet + k].state);
              
              // Fills the cell with its own solution digit, shrinking the count of empty cells
              // checked above.
              this.board[startOfRow + l, startOfSet + k].SetAsGiven(this.board[startOfRow + l, startOfSet + k].GetNumericValue);
            }
          }
        }
      }
    }

    
    public
    void FocusNotes(int value)
    {
        // Each call flips the bold flag back and forth.
        SudokuController.instance.focusedNoteShouldBeBold = !SudokuController.instance.focusedNoteShouldBeBold;
    }

    /// <summary>
    /// Only empty, non-fixed cells are touched; slots whose number is 0 are skipped and the note
    /// matching valueToRemove is hidden.
    /// </summary>
    public void RemoveNotesOfValue(int valueToRemove) {
        for (int i = 0; i < 9; i++)
        for (int j = 0; j < 9; j++)
        {
          Cell cell = board[i, j];
          PossibleNumbers possibles = cell.notes;
          if (cell.cellEntry.exists || cell.fixedSkin)
            continue;

          for (int number = 0; number < 9; number++)
          {
            if (possibles.noteValues[number].number == 0)
              continue;

            if (possibles.noteValues[number].number == valueToRemove)
              possibles.noteValues[number].Hide();
          }
        }
    }
    public void SelectCell(Cell cell, bool doEvenIfCantTap = false) {
      // Unless forced, a tap is ignored while any active player has this controllable's Id.
      if(!doEvenIfCantTap) {
        foreach(var player in GameplayController.instance.twoPlayersPlayers) {
          if(player.isActive && player.playerId == controllable.Id) return;
        }
      }
      if (selectedCell != null)
      {
          selectedCell.state = CellState.Normal;
      }

      // Fixed cells are never selected; the number buttons get -1 instead of a digit.
      if (!cell.fixedSkin) {
          this.numbers.NumberButtonPressedEvent.Invoke(cell.GetNumericValue);
          selectedCell = cell;

          if (selectedCell != null) {
              selectedCell.state = CellState.Selected;
          }
      }
      else {
          this.numbers.NumberButtonPressedEvent.Invoke(-1);
      }
      UpdateCells();
    }

    /// <summary>
    /// Returns the first scheme whose state matches and throws if there is none, so every CellState
    /// drawn needs an entry in colorSchemes.
    /// </summary>
    public ColorScheme GetColorScheme(CellState state) {
      foreach (var item in this.colorSchemes)
      {
        if (item.state != state)
          continue;

        return item;
      }

      throw new Exception("Cannot find color scheme for state " + state.ToString() + ".");
    }
    
    public void UpdateCells()
    {
        foreach (var item in this.board)
        {
          item.UpdateState();
        }
    }
    
    public void UpdateLives(bool animateLostLives = true)
    {        
        // All icons are hidden first, then the first lives icons are shown again below.
        foreach(var obj in livesObject) obj.SetActive(false);
        int incorrectCellCount = GetIncorrectCellCount();
        // Each call comes with one new wrong digit (Rebuild's with none), so it costs one life;
        // wrong cells already charged are not charged again. Lives stop at zero, so the loop
        // below never indexes a negative count.
        if (incorrectCellCount > 0 && lives > 0) lives -= 1;
        for(int i = 0; i < lives; i++) livesObject[i].SetActive(true);
        // For example, lives at 3 plays particle systems 0 and 1.
        int abondonedLives = 5 - lives;
        if (animateLostLives)
        {
            for(int i = 0; i < abondonedLives; i++) {
                liveParticles[i].Play();
            }
        }
        // The lose path runs only once, since EndGame sets ended and IsFinished reports it.
        if (lives <= 0 && !IsFinished())
        {
            this.EndGame();
            SoundController.instance.PlaySound(this.loseSound);
        }
    }
    
    /// <summary>
    /// Counts cells holding an entry whose digit differs from the solution; empty cells never
    /// count.
    /// </summary>
    public int GetIncorrectCellCount() {
        int ret = 0;
        foreach (var item in this.board)
        {
            if (item.cellEntry.exists && item.cellEntry.number != item.GetNumericValue)
            {
              ret += 1;
            }
        }
        return ret;
    }
    
    public void GetLife() 
    {
      foreach (var item in this.board)
      {
          // Every cell in the WrongCell state is passed to ChangeToWrongState.
          if (item.state == CellState.WrongCell) {
            item.ChangeToWrongState();
          }
            
      }
    }

    public void SetValue(int value) {
      if (GetSudokuState() != null)
      {
        // The board is captured before the change, so Undo returns to the state before this digit.
        moves.Push(new Move(GetSudokuState()));
        // Only the host's controller reports statistics here.
        if(controllable.HostId == controllable.Id)
          ReportStats();
      }

      this.selectedCell.SetValue(value, true);
    }

    public void Undo()
    {
      // Nothing happens when there is no snapshot to pop.
      if (moves == null || moves.Count == 0) return;

      var move = moves.Pop();
      for (int i = 0; i < 9; i++)
        for (int j = 0; j < 9; j++)
        {
          board[i, j].information = move.sudokuState[i, j];
          // Zero digits are not pushed into the entry; the restored information still replaces the
          // cell's own.
          if (move.sudokuState[i, j].number != 0) board[i, j].cellEntry.SetNumber(move.sudokuState[i, j].number);
        }

      UpdateCells();
      UndoStatsFail();
    }

    public Cell.Information[,] GetSudokuState()
    {
      // No board snapshot exists until Setup has added a puzzle to Setting.sets.
      if (Setting.sets.Count == 0) return null;
      Cell.Information[,] ret = new Cell.Information[9, 9];
      for (int i = 0; i < 9; i++)
        for (int j = 0; j < 9; j++)
        {
          ret[i, j] = this.board[i, j].information;
          if (ret[i, j].noteHelpValues == null) ret[i, j].noteHelpValues = new bool[9];
          for(int k = 1; k <= 9; k++)
          {
            // Note flags are read from the visible note objects, not from the stored information.
            ret[i, j].noteHelpValues[k-1] = board[i, j].notes.noteValues[k-1].exists;
          }
        }

      return ret;
    }

    public void Erase() {
      // Snapshot first, so Undo brings the erased digit back.
      if (GetSudokuState() != null) moves.Push(new Move(GetSudokuState()));
      this.selectedCell.Hide();
    }

    public void SetNotes() {
      if (moves != null && GetSudokuState() != null)
      {
        moves.Push(new Move(GetSudokuState()));
      }
      // Toggling the mode also pushes a snapshot, so one Undo step can land on it.
      this.isInNotesMode = !this.isInNotesMode;
      buttons.ActivateNotes(this.isInNotesMode);
    }

    public void Hint() {
      if (selectedCell != null) selectedCell.Reveal();
      StartCoroutine(HintRoutine());
    }

    /// <summary>
    /// Every cell already filled with its correct nonzero digit is marked GivenCell, then each one
    /// is animated in board order with delayHint seconds between them.
    /// </summary>
    private IEnumerator HintRoutine() {
      List<Cell> temp = new List<Cell>();
      foreach (var item in this.board)
      {
          if(item.GetNumericValue != item.cellEntry.number || item.cellEntry.number == 0) continue;
          item.state = CellState.GivenCell;
          temp.Add(item);
      }
      foreach (var item in temp)
      {
          item.cellEntry.SetInter();
          yield return new WaitForSeconds(delayHint);
      }
    }
  
    /// <summary>
    /// The order matters: UpdateStats must run before gameIsFinished is set, and SaveState comes
    /// last so the save records the game as finished.
    /// </summary>
    private void HandleGameFinished() {
      if (gameIsFinished) return;
      
      ReportStats();
      
      buttons.CheckForFinishedGame();
      UpdateStats(true);
      gameIsFinished = true;
      SoundController.instance.PlaySound(this.winSound);
      Victory();
      SaveState();
    }

    public void UpdateAvailability(bool tryAnimate = false)
    {
        // Finished only when every cell's entry is nonzero and equals the solution.
        bool bingo = true;
        foreach(var cell in board) {
            if(cell.cellEntry.number != cell.GetNumericValue || cell.cellEntry.number == 0) {
                bingo = false;
                break;
            }
        }
        if(bingo) HandleGameFinished();
    }
    
    public void TryAnimate(Cell cell) {
      Debug.Log("Called try animate " + instance.time);
      List<Cell> animationCells = new List<Cell>();

      // The lines checked and restyled below cover only rows and columns 0 to 4 of the board.
      int bingoRow = instance.CheckRowsForBingo(cell);
      int bingoColumn = instance.CheckColumnsForBingo(cell);
      for (int i = 0; i < 5; i++)
        for (int j = 0; j < 5; j++)
          if (i == bingoRow || j == bingoColumn)
          {
            if(board[i, j].givenSprites != null) board[i, j].givenSprites.Hide();
            board[i, j].state = CellState.NoHitbox;
            board[i, j].cellEntry.SetBg2(2);
            animationCells.Add(board[i, j]);
          }
      // When bingoRow is -1, the cells on the bingo column's line are restyled; when bingoColumn
      // is -1, the bingo row's line is.
      if(bingoRow == -1) foreach(var iCell in LineOnColumn(bingoColumn)) {
          iCell.cellEntry.SetColor2();
          iCell.cellEntry.HideButtons(true);
      }
      if(bingoColumn == -1) foreach(var iCell in LineOnRow(bingoRow)) {
          iCell.cellEntry.SetColor2();
          iCell.cellEntry.HideButtons(false);
      }
      instance.Animate(cell, animationCells);
    }

    public void Animate(Cell beginCell, List<Cell> cells) {
      StartCoroutine(AnimateRoutine(beginCell, cells));
    }

    private IEnumerator AnimateRoutine(Cell beginCell, List<Cell> cells) {
      // Animation plays only while the local player is active.
      if(!GameplayController.instance.twoPlayersPlayers[controllable.LocalPlayerIndex()].isActive) 
        yield break;
        
      for (int i = 0; i < cells.Count; i++)
      {
        if(!mainThread)
          continue;
        
        beginCell.cellEntry.cellNumber.raycastTarget = false;
        int foundIndex = 0;
        // foundIndex ends at the last list entry sharing beginCell's coordinates, or 0 if none
        // does.
        for (int j = 0; j < cells.Count; j++)
        {
          if (cells[j].x == beginCell.x && cells[j].y == beginCell.y)
            foundIndex = j;
        }

        // Modulo binds before addition, so the index is foundIndex + (i % 5), clamped to the list;
        // with foundIndex 3, i 4 and six cells, 7 clamps to 5.
        cells[Mathf.Clamp(foundIndex + i % 5, 0, cells.Count - 1)].cellEntry.Glow(delayBetweenLayers);
        SoundController.instance.PlaySound(this.animationSound);
        yield return new WaitForSeconds (delayBetweenLayers);
      }

      DidAnimation();

      // Once the glow finishes, each cell's given sprites are applied back to it.
      foreach (var item in board)
      {
        item.givenSprites.ApplyToCell(item);
      }
    }

    public void CreateParticle(Vector3 position)
    {
        var so = Instantiate(particlePrefab, position, Quaternion.identity, this.transform);

        // Each particle object is destroyed 10 seconds after it spawns.
        Destroy(so, 10);
    }

    public bool IsFinished() {
      // Reports the base class's ended flag, which EndGame checks; it is separate from
      // gameIsFinished.
      return ended;
    }

    public void EndGame()
    {
      // Only the first call ends the game; the stats, save and failed WinMessage follow in that
      // order.
      if(ended) return;
      ReportStats();
      Loser();
      SaveState();
      var msg = new WinMessage
      {
        costs = (int)time,
        meta = "" + GetIncorrectCellCount() + ";" + lives,
        numberOfMoves = moves.Count / 2,
        timeCount = (int)time,
        success = false,
      };
      controllable.TakeMessage(msg);
      gameOver.SetActive(true);
    }

    public void Exit()
    {
      Destroy(this.gameObject);
    }
  
    /// <summary>
    /// A Move is a full 9×9 snapshot of cell information, not a single edit.
    /// </summary>
    public struct Move
    {
      /// <summary>
      /// Filled by GetSudokuState during play or by DeserializeState when a save is loaded.
      /// </summary>
      public Cell.Information[,] sudokuState;
      public Move(Cell.Information[,] sudokuState)
      {
        this.sudokuState = sudokuState;
      }
    }
    
    [System.Serializable]
    public class ColorScheme {
      /// <summary>
      /// GetColorScheme matches this state, and the first matching entry wins.
      /// </summary>
      public CellState state;
      public Color backgroundColor;
      public Color numberColor;
    }
  }

}
