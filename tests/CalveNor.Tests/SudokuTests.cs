/*
 * Drives the sudoku prefab, or a game started from the menu, through taps on board cells, the
 * number pad and the buttons, then reads the controller's cells, lives, moves and flags back. Load
 * binds the game object and its controller, and every tap helper and the Holes query go through
 * those fields, so a test must load before tapping. Holes and Wrong read each cell's solution
 * digit to choose right and wrong entries the way a player who knew the answer would.
 */
using System.Linq;
using CalveNor.TwoPlayers.Sudoku;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>Sudoku played by taps on the cells (Board/row_column), the numbers and the buttons.</summary>
	public class SudokuTests : Sandbox
	{
		GameObject game;
		SudokuController sudoku;

		void Load(GameObject sudokuObject)
		{
			game = sudokuObject;
			sudoku = game.GetComponent<SudokuController>();
		}

		void FromPrefab()
		{
			Load(Object.Instantiate(Resources.Load<GameObject>("Games/sudoku")));
			// One frame runs after instantiation so the board is dealt before any cell is read.
			PlayerLoop.Frame();
		}

		void Tap(string path) => HostInput.Tap(game.transform.Find(path).gameObject);

		/// <summary>
		/// A cell's button is found under Board by the cell's own object name.
		/// </summary>
		void Tap(Cell cell) => Tap("Board/" + cell.name);

		void Number(int digit) => Tap("Numbers/" + digit);

		// The holes to fill; the solution (GetNumericValue) is the game's own, unseen by the player.
		Cell[] Holes => sudoku.Cells.Where(c => !c.exists).ToArray();

		// A wrong digit that is still offered: a digit whose nine cells are all given can't be chosen.
		int Wrong(Cell cell) => Holes.Select(h => h.GetNumericValue).First(d => d != cell.GetNumericValue);

		[Fact]
		public void StartedFromTheMenuAMistakeErasedNotesUndoneAHintAndTheRestFilledWinsTheGame()
		{
			Load(GamesFromMenu.Start("sudoku"));
			PlayerLoop.Run(1f);
			// The same Cell object is kept throughout; Holes is queried afresh on each use.
			Cell cell = Holes[0];
			Tap(cell);
			Number(Wrong(cell));
			Assert.Equal(CellState.WrongCell, cell.state);
			// Five wrong entries elsewhere take lives to 4, 3, 2, 1, 0, so one mistake leaves 4.
			Assert.Equal(4, sudoku.lives);
			Tap("Buttons/Erase");
			Assert.False(cell.exists);
			Tap("Buttons/Notes");
			// The notes are the two smallest solution digits among the holes, so both are still
			// offered on the pad.
			int[] notes = Holes.Select(h => h.GetNumericValue).Distinct().OrderBy(d => d).Take(2).ToArray();
			Number(notes[0]);
			Number(notes[1]);
			Assert.Equal(notes, cell.GetCurrentNotes());
			Tap("Buttons/Undo");
			// Undo takes back only the last note, leaving the first.
			Assert.Equal(new[] { notes[0] }, cell.GetCurrentNotes());
			// Notes mode toggles, so this tap turns it off and the digits entered below go in as
			// numbers, not notes.
			Tap("Buttons/Notes");
			Tap("Buttons/Hint");
			Assert.Equal(cell.GetNumericValue, cell.number);
			Assert.Equal(CellState.GivenCell, cell.state);
			// Holes is evaluated once here, after the hint filled this cell, so the loop covers
			// only the cells still empty.
			foreach (Cell hole in Holes)
			{
				Tap(hole);
				Number(hole.GetNumericValue);
			}
			PlayerLoop.Run(2f);

			Assert.True(sudoku.gameWon);
			Assert.True(GamesFromMenu.Find("Main/Game/UI/GameOverSuccess").activeSelf);
			// Statistics are kept per game id and difficulty; a finished game leaves a "moves"
			// entry.
			Assert.Contains(CalveNor.SyviRex.Statistics.GetStatistics("sudoku", sudoku.diff), s => s.key == "moves");
		}

		[Fact]
		public void AGameLeftHalfwayResumesWithItsNumbersNotesAndLives()
		{
			Load(GamesFromMenu.Start("sudoku"));
			PlayerLoop.Run(1f);
			// The holes are taken once, so their indices stay fixed while cells get filled.
			Cell[] holes = Holes;
			Tap(holes[0]);
			Number(holes[0].GetNumericValue);
			Tap(holes[1]);
			Number(Wrong(holes[1]));
			Tap(holes[2]);
			Tap("Buttons/Notes");
			Number(holes[2].GetNumericValue);
			// Each cell is recorded as "number:solution", so the resumed board must show the same
			// digits and hold the same puzzle.
			string[] board = sudoku.Cells.Select(c => c.number + ":" + c.GetNumericValue).ToArray();
			GamesFromMenu.Find("Main/Game/UI/TopBar/Close").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			PlayerLoop.Run(1f);
			HostInput.Tap(GamesFromMenu.Find("Main/Game/UI/ConfirmClose/Window/Yes"));
			PlayerLoop.Run(2f);

			HostInput.Tap(GamesFromMenu.Find("Main/Canvas/GamesList/Window/List/Content/sudoku"));
			PlayerLoop.Run(0.5f);
			HostInput.Tap(GamesFromMenu.Find("Main/Canvas/SafeArea/Popups/[Spawned] GameDifficultyPopupView/Window/Play"));
			PlayerLoop.Run(1f);
			// The resumed game is a new instance, so the fields are rebound before the checks.
			Load(GamesFromMenu.Find("Main/Game/Container/sudoku(Clone)"));
			Assert.Equal(board, sudoku.Cells.Select(c => c.number + ":" + c.GetNumericValue));
			Assert.Equal(4, sudoku.lives);
			Assert.Equal(4, sudoku.livesObject.Count(life => life.activeSelf));
			// The board array is indexed row first, then column.
			Assert.Equal(CellState.WrongCell, sudoku.board[holes[1].y, holes[1].x].state);
			Assert.Equal(new[] { holes[2].GetNumericValue }, sudoku.board[holes[2].y, holes[2].x].GetCurrentNotes());
			Assert.True(sudoku.isInNotesMode);
		}

		[Theory]
		[InlineData(0)]
		[InlineData(1)]
		[InlineData(2)]
		public void TheDealtBoardKeepsEachDigitOnceInEveryRowColumnAndBox(int seed)
		{
			// Seeding Unity's Random before the prefab deals gives each case a fixed board.
			Random.InitState(seed);
			FromPrefab();
			int[,] solution = new int[9, 9];
			foreach (Cell cell in sudoku.Cells)
				solution[cell.y, cell.x] = cell.GetNumericValue;
			for (int i = 0; i < 9; i++)
			{
				Assert.Equal(9, Enumerable.Range(0, 9).Select(j => solution[i, j]).Distinct().Count(d => d >= 1 && d <= 9));
				Assert.Equal(9, Enumerable.Range(0, 9).Select(j => solution[j, i]).Distinct().Count(d => d >= 1 && d <= 9));
				// For box i, rows run from i/3*3 and columns from i%3*3; for example, i = 5 and j
				// = 7 give row 3 + 2 = 5 and column 6 + 1 = 7.
				Assert.Equal(9, Enumerable.Range(0, 9).Select(j => solution[i / 3 * 3 + j / 3, i % 3 * 3 + j % 3]).Distinct().Count(d => d >= 1 && d <= 9));
			}
		}

		[Fact]
		public void TheGivensLeaveOneSolutionAndEasyLeavesFewerHolesThanHard()
		{
			FromPrefab();
			int[,] givens = new int[9, 9];
			foreach (Cell cell in sudoku.Cells)
				givens[cell.y, cell.x] = cell.number;
			// The givens alone must have exactly one solution.
			Assert.Equal(1, new HoleGenerator().CountSolutions(givens));
			int easyHoles = Holes.Length;
			Assert.InRange(easyHoles, 21, 28);

			Object.Destroy(game);
			PlayerLoop.Frame();
			game = Object.Instantiate(Resources.Load<GameObject>("Games/sudoku"));
			Load(game);
			// The difficulty is set before the new instance's first frame, so it deals as Hard.
			sudoku.difficultySetting = CalveNor.Shared.NPlayers.Difficulty.Hard;
			PlayerLoop.Frame();
			Assert.True(Holes.Length > easyHoles);
		}

		[Fact]
		public void UndoPutsBackTheBoardBeforeTheLastMoveAndNothingWithNoMoves()
		{
			FromPrefab();
			// Undo with no moves changes nothing, so the second undo reverts the single move and
			// leaves the move list empty.
			Tap("Buttons/Undo");
			Cell cell = Holes[0];
			Tap(cell);
			Number(cell.GetNumericValue);
			Assert.Equal(cell.GetNumericValue, cell.number);
			Tap("Buttons/Undo");
			Assert.False(cell.exists);
			Assert.Empty(sudoku.moves);
		}

		[Fact]
		public void WrongNumbersLeftOnTheBoardCostALifeEachUntilTheGameIsLost()
		{
			FromPrefab();
			var lives = new System.Collections.Generic.List<int>();
			foreach (Cell cell in Holes.Take(5))
			{
				Tap(cell);
				Number(Wrong(cell));
				lives.Add(sudoku.lives);
			}
			// The fifth wrong entry takes the last life and ends the run as a loss.
			Assert.Equal(new[] { 4, 3, 2, 1, 0 }, lives);
			Assert.True(sudoku.ended);
			Assert.False(sudoku.gameWon);
			Assert.True(game.transform.Find("GameOver").gameObject.activeSelf);
		}

		[Fact]
		public void AGivenCellCantBeSelected()
		{
			FromPrefab();
			// A cell with a fixed skin is one of the givens.
			Cell given = sudoku.Cells.First(c => c.fixedSkin);
			Tap(given);
			Assert.Null(sudoku.selectedCell);
			Assert.Equal(CellState.GivenCell, given.state);
		}
	}
}
