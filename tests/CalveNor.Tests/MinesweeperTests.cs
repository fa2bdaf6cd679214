/*
 * Minesweeper is built from its prefab in the constructor and played by tapping cells named x_y
 * and the Flag, Shovel and Hint buttons. The test reads the game's private board to know where the
 * mines lie, and its non-public State property to see which cells are dug. Two tests drive the
 * hint solver and the saved state's JSON form directly, without the prefab.
 */
using System.Linq;
using System.Reflection;
using CalveNor.Games.Minesweeper;
using CalveNor.SyviRex;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>Minesweeper from its prefab, played by taps on the cells and the buttons (easy: 9x9, 10 mines).</summary>
	public class MinesweeperTests : Sandbox
	{
		/// <summary>
		/// xUnit builds a new class instance for each test, so every test gets its own board from
		/// the constructor.
		/// </summary>
		readonly GameObject game;
		readonly Minesweeper minesweeper;

		public MinesweeperTests()
		{
			// The app's sound player, which the shell's scene holds.
			PlayerLoop.Build(() => new GameObject("Audio").AddComponent<AudioManager>().numeroCanali = 4);
			// One frame after Instantiate runs the game's Start before any test taps.
			game = Object.Instantiate(Resources.Load<GameObject>("Games/minesweeper"));
			minesweeper = game.GetComponent<Minesweeper>();
			PlayerLoop.Frame();
		}

		void Tap(int x, int y) => HostInput.Tap(game.transform.Find("Cells/" + x + "_" + y).gameObject);

		void TapButton(string name) => HostInput.Tap(game.transform.Find("UI/" + name).gameObject);

		// Where the mines lie: the game's own board (the player can't see it; the test needs it to play).
		bool IsMine(int x, int y)
		{
			// The board is read again on each call, so it shows the mines as they lie at that
			// moment, also after the first dig.
			Board board = (Board)typeof(Minesweeper).GetField("board", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(minesweeper);
			return board.CellAt(x, y).type == CellType.MINE;
		}

		string MinesText => game.transform.Find("UI/MinesRemaining").GetComponent<TextMeshProUGUI>().text;

		[Fact]
		public void DiggingEveryCellButTheMinesWins()
		{
			Tap(4, 4);
			// The first dig, in the centre, never lands on a mine.
			Assert.False(IsMine(4, 4));
			// Both loops stop once the game ends, so no cell is tapped after the win.
			for (int x = 0; x < 9 && !minesweeper.ended; x++)
				for (int y = 0; y < 9 && !minesweeper.ended; y++)
					if (!IsMine(x, y))
						Tap(x, y);
			PlayerLoop.Run(1f);

			Assert.True(minesweeper.ended);
			Assert.True(minesweeper.gameWon);
			// The win count for the game's difficulty is stored in PlayerPrefs under its
			// leaderboard key, and it reads 1 after this first win.
			Assert.Equal("1", PlayerPrefs.GetString("leaderboard_" + Leaderboards.GENERIC_ID_NUM_MINESWEEPER_DIFF_WINS(minesweeper.diff)));
		}

		[Fact]
		public void DiggingAMineAfterTheFirstMoveLoses()
		{
			// After a first dig at 0,0, the first mine found is tapped; the ended check stops
			// further taps after the loss.
			Tap(0, 0);
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++)
					if (IsMine(x, y) && !minesweeper.ended)
						Tap(x, y);
			PlayerLoop.Run(2f);

			Assert.True(minesweeper.ended);
			Assert.False(minesweeper.gameWon);
		}

		[Fact]
		public void FlagModeFlagsAndUnflagsAndAFlaggedCellIsNotDug()
		{
			// The counter shows flags left out of the mine total: one flag makes it 9/10, and
			// flagging the same cell again gives it back.
			Assert.Equal("10/10", MinesText);
			TapButton("Flag");
			Tap(2, 3);
			Assert.Equal("9/10", MinesText);
			TapButton("Shovel");
			// The shovel on a flagged cell digs nothing, so even a mine there does not end the
			// game.
			Tap(2, 3);
			Assert.False(minesweeper.ended);
			TapButton("Flag");
			Tap(2, 3);
			Assert.Equal("10/10", MinesText);
		}

		/// <summary>
		/// Dug cells come from the saved State's boardState, while IsMine reads the private board.
		/// </summary>
		Grid2D<Cell> Board => ((StateForDiff)typeof(Minesweeper).GetProperty("State", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(minesweeper)).boardState;

		int Dug() => Board.AllWhere(ci => ci.data.digged).Count();

		bool Inside(int x, int y) => x >= 0 && y >= 0 && x < 9 && y < 9;

		[Fact]
		public void DiggingACellWithNoMineAroundOpensItsNeighbours()
		{
			Tap(4, 4);
			PlayerLoop.Run(1f);
			// Looks for a covered cell with no mine on it or on any neighbour inside the 9x9
			// board; a corner such as 0,0 has only three neighbours.
			Grid2D<Cell>.CellInf empty = Board.AllWhere(ci => !ci.data.digged && !IsMine(ci.x, ci.y)
				&& !Enumerable.Range(-1, 3).Any(dx => Enumerable.Range(-1, 3).Any(dy => Inside(ci.x + dx, ci.y + dy) && IsMine(ci.x + dx, ci.y + dy)))).FirstOrDefault();
			if (empty == null)
				return; // the first dig opened every such cell already
			Tap(empty.x, empty.y);
			PlayerLoop.Run(2f);
			// Digging such a cell must open every neighbour inside the board.
			for (int dx = -1; dx <= 1; dx++)
				for (int dy = -1; dy <= 1; dy++)
					if (Inside(empty.x + dx, empty.y + dy))
						Assert.True(Board[empty.x + dx, empty.y + dy].digged);
		}

		[Fact]
		public void HintWaitsForTheFirstMoveThenDigsACell()
		{
			TapButton("Hint");
			// Before the first move a hint only shows this toast and digs nothing.
			Assert.Equal("Please make a move before using a hint", Toast.VistaToast.attuale.testo.text);
			Assert.Equal(0, Dug());

			Tap(4, 4);
			PlayerLoop.Run(1f);
			int dug = Dug();
			TapButton("Hint");
			PlayerLoop.Run(1f);
			Assert.True(Dug() > dug);
		}

		[Fact]
		public void TheHintDigsACellTheNumbersProveSafe()
		{
			// 1 ? 1 ? with one mine: the first 1 puts it on the second cell, so the second 1 clears the last.
			CellType?[,] known = new CellType?[4, 1];
			// Only cells 0 and 2 show a number; cells 1 and 3 stay null, that is covered. With one
			// mine, the first 1 puts it on cell 1, so the solver must give cell 3 as the only safe
			// cell.
			known[0, 0] = CellType.ONE;
			known[2, 0] = CellType.ONE;
			Solver solver = new Solver(new State(4, 1, 1), new() { new Node(0, 0), new Node(2, 0) }, known);
			Node hint = Assert.Single(solver.Solve1().covereds);
			Assert.Equal((3, 0), (hint.x, hint.y));
		}

		// What the board shows, cell by cell.
		internal static string Shown(GameObject g) => string.Join(",", g.transform.Find("Cells").Cast<Transform>().Select(c => c.name + " " + c.GetComponent<TextMeshPro>().text));

		[Fact]
		public void AGameClosedComesBackWithItsDugAndFlaggedCells()
		{
			// Two cells with no mine: the flagged one can't be dug by the flood, so the game goes on.
			(int x, int y)[] safe = Enumerable.Range(0, 81).Select(i => (x: i / 9, y: i % 9)).Where(c => !IsMine(c.x, c.y)).Take(2).ToArray();
			TapButton("Flag");
			Tap(safe[0].x, safe[0].y);
			TapButton("Shovel");
			Tap(safe[1].x, safe[1].y);
			PlayerLoop.Run(2f);
			Assert.False(minesweeper.ended);
			string shown = Shown(game);
			// OnAboutToExit runs before Destroy, so the new instance below finds the board as it
			// was.
			minesweeper.OnAboutToExit();
			Object.Destroy(game);
			PlayerLoop.Frame();

			GameObject again = Object.Instantiate(Resources.Load<GameObject>("Games/minesweeper"));
			PlayerLoop.Run(0.5f);
			// The reloaded board shows the same cell texts in the same order, the flag as F, the
			// dug cell with a mark, and 9/10.
			Assert.Equal(shown, Shown(again));
			Assert.Equal("F", again.transform.Find("Cells/" + safe[0].x + "_" + safe[0].y).GetComponent<TextMeshPro>().text);
			Assert.NotEqual("", again.transform.Find("Cells/" + safe[1].x + "_" + safe[1].y).GetComponent<TextMeshPro>().text);
			Assert.Equal("9/10", again.transform.Find("UI/MinesRemaining").GetComponent<TextMeshProUGUI>().text);
		}

		[Fact]
		public void SavedStateKeepsTheBoard()
		{
			// A 2x1 grid with only cell 1,0 set. After the JSON round trip the width, that cell's
			// dug flag and its type survive, and cell 0,0 reads as not dug.
			StateForDiff state = new StateForDiff { boardState = new Grid2D<Cell>(2, 1) };
			state.boardState.SetCell(1, 0, new Cell(1, 0) { digged = true, type = CellType.THREE });

			StateForDiff loaded = JsonConvert.DeserializeObject<StateForDiff>(JsonConvert.SerializeObject(state));

			Assert.Equal(2, loaded.boardState.width);
			Assert.True(loaded.boardState[1, 0].digged);
			Assert.Equal(CellType.THREE, loaded.boardState[1, 0].type);
			Assert.False(loaded.boardState[0, 0].digged);
		}
	}
}
