/*
 * Plays Block Puzzle by dragging tray pieces onto board slots with HostInput and letting time pass
 * with PlayerLoop, then reading score, slots and end state from the BlockPuzzleController. Most
 * tests instantiate the prefab after FromPrefab has set the shapes it deals; one starts from the
 * menu and plays a whole game, and one leaves a game and reloads it to see its board, score and
 * tray come back.
 */
using System.Collections.Generic;
using System.Linq;
using CalveNor.TwoPlayers.BlockPuzzle;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>Block Puzzle played by dragging the tray's pieces ("1".."3") onto the board's slots (Board/row_column).</summary>
	public class BlockPuzzleTests : Sandbox
	{
		GameObject game;
		BlockPuzzleController puzzle;

		// The app's sound player, which the shell's scene holds.
		public BlockPuzzleTests()
		{
			PlayerLoop.Build(() => new GameObject("Audio").AddComponent<AudioManager>().numeroCanali = 4);
		}

		// The prefab dealing only the given shapes (cells "x,y" apart by spaces).
		void FromPrefab(params string[] shapes)
		{
			GameObject prefab = Resources.Load<GameObject>("Games/blockPuzzle");
			// The list is written into the loaded prefab before it is instantiated; a shape string
			// such as "0,0 1,0" becomes the cells (0, 0) and (1, 0).
			CalveNor.Scenes.Make.Set(prefab.GetComponent<BlockPuzzleController>(), "pieces", shapes.Select(shape => new PieceInfo
			{
				shape = shape.Split(' ').Select(p => new Vector2Int(int.Parse(p.Split(',')[0]), int.Parse(p.Split(',')[1]))).ToList(),
			}).ToList());
			Load(Object.Instantiate(prefab));
			PlayerLoop.Frame();
		}

		void Load(GameObject blockPuzzle)
		{
			game = blockPuzzle;
			puzzle = game.GetComponent<BlockPuzzleController>();
		}

		Slot Slot(int row, int column) => game.transform.Find("Board/" + row + "_" + column).GetComponent<Slot>();

		// Drops a tray piece with its cell (0, 0) on the slot.
		void Drop(string piece, int row, int column)
		{
			HostInput.Drag(game.transform.Find(piece).gameObject, Slot(row, column).transform.position);
			PlayerLoop.Run(0.5f);
		}

		// The first slot where the piece's cell (0, 0) can go with all its cells free, if any.
		Slot Fit(Piece piece) => puzzle.GetSlots().Cast<Slot>().FirstOrDefault(s => piece.Data.shape.All(c =>
			s.row + c.y < 8 && s.column + c.x < 8 && puzzle.GetSlots()[s.row + c.y, s.column + c.x].IsAvailable()));

		[Fact]
		public void StartedFromTheMenuPiecesDroppedWhereTheyFitUntilNoneDoesEndWithTheScoreShown()
		{
			Load(GamesFromMenu.Start("blockPuzzle"));
			PlayerLoop.Run(1f);
			Piece first = game.transform.Find("1").GetComponent<Piece>();
			Slot target = Fit(first);
			Drop("1", target.row, target.column);
			Assert.All(first.Data.shape, c => Assert.False(Slot(target.row + c.y, target.column + c.x).isFree));
			// With no line cleared, laying a piece scores one point per cell.
			Assert.Equal(first.Data.shape.Count, puzzle.score);
			Assert.Equal(puzzle.score + " pts", GamesFromMenu.Text("Main/Game/UI/TopBar/Score/Score"));

			// At most 200 moves; when no tray piece fits anywhere, time runs instead so the game
			// can end.
			for (int moves = 0; moves < 200 && !puzzle.ended; moves++)
			{
				Piece piece = puzzle.alivePieces.FirstOrDefault(p => Fit(p) != null);
				if (piece == null)
					PlayerLoop.Run(1f);
				else
					Drop(piece.name, Fit(piece).row, Fit(piece).column);
			}
			PlayerLoop.Run(2f);
			Assert.True(puzzle.ended);
			Assert.True(GamesFromMenu.Find("Main/Game/UI/GameOverWithScore").activeSelf);
			Assert.Equal(puzzle.score.ToString(), GamesFromMenu.Text("Main/Game/UI/GameOverWithScore/Score"));
		}

		[Theory]
		[InlineData("0,0 1,0 2,0 3,0", 0, 4, true)]
		[InlineData("0,0 0,1 0,2 0,3", 4, 0, false)]
		public void AFullRowOrColumnClearsAndScoresTenABlock(string shape, int row, int column, bool isRow)
		{
			FromPrefab(shape);
			Drop("1", 0, 0);
			Drop("2", row, column);
			// The two bars fill row 0 (columns 0 to 3, then 4 to 7) or column 0 (rows 0 to 3, then
			// 4 to 7); the score is 4 + 4 for the laid cells plus 10 for each of the 8 cleared
			// blocks, 88.
			Assert.Equal(4 + 4 + 8 * 10, puzzle.score);
			Assert.All(Enumerable.Range(0, 8), i => Assert.True((isRow ? Slot(0, i) : Slot(i, 0)).isFree));
		}

		[Fact]
		public void ASecondClearInARowScoresDouble()
		{
			FromPrefab("0,0 1,0 2,0 3,0");
			Drop("1", 0, 0);
			Drop("2", 1, 0);
			// Piece 3 completes row 0 for 80; piece 1, dealt again after the tray emptied,
			// completes row 1, and that second clear in a row scores 160, so 16 + 80 + 160 = 256.
			Drop("3", 0, 4);
			Drop("1", 1, 4);
			Assert.Equal(4 * 4 + 80 + 80 * 2, puzzle.score);
		}

		[Fact]
		public void APieceThatDoesntFitGoesBackToTheTray()
		{
			FromPrefab("0,0 1,0 2,0 3,0");
			Vector3 home = game.transform.Find("1").position;
			// At column 6 the bar would need columns 6 to 9, past the last column 7, so it is
			// refused.
			Drop("1", 0, 6);
			Assert.Equal(home, game.transform.Find("1").position);
			Assert.Equal(0, puzzle.score);
			Assert.True(Slot(0, 6).isFree);
		}

		[Fact]
		public void WhenNoPieceFitsTheGameIsOver()
		{
			// A 3 by 3 square; four drops fill rows and columns 0 to 5, clear nothing and leave
			// only rows 6 to 7 and columns 6 to 7 free, too narrow for it.
			FromPrefab("0,0 1,0 2,0 0,1 1,1 2,1 0,2 1,2 2,2");
			Drop("1", 0, 0);
			Drop("2", 0, 3);
			Drop("3", 3, 0);
			Assert.False(puzzle.ended);
			Drop("1", 3, 3);
			PlayerLoop.Run(2f);
			Assert.True(puzzle.ended);
			Assert.False(puzzle.gameWon);
			Assert.True(game.transform.Find("GameOver").gameObject.activeSelf);
		}

		[Fact]
		public void ALeftGameComesBackWithItsBoardScoreAndTray()
		{
			// Which shape sits in tray slot 1 is not fixed here, so the dropped piece scores 2 or
			// 3, hence the range below.
			FromPrefab("0,0 1,0", "0,0 0,1 0,2");
			Drop("1", 2, 3);
			bool[] free = puzzle.GetSlots().Cast<Slot>().Select(s => s.isFree).ToArray();
			List<Vector2Int>[] tray = puzzle.alivePieces.Select(p => p.Data.shape).ToArray();
			puzzle.OnAboutToExit();
			Object.Destroy(game);
			PlayerLoop.Frame();
			Load(Object.Instantiate(Resources.Load<GameObject>("Games/blockPuzzle")));
			PlayerLoop.Frame();
			Assert.InRange(puzzle.score, 2, 3);
			Assert.Equal(free, puzzle.GetSlots().Cast<Slot>().Select(s => s.isFree));
			// With no clear, every point is a filled slot, so the free slots number 64 less the
			// score.
			Assert.Equal(64 - puzzle.score, free.Count(f => f));
			Assert.Equal(tray, puzzle.alivePieces.Select(p => p.Data.shape));
		}
	}
}
