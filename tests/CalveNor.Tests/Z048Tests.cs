/*
 * Tests the 2048-style game through its prefab and through its static move logic. Controller tests
 * load the prefab and run the player loop so startup finishes. They then write a board into the
 * private model by reflection and key or tap through HostInput, running the loop long enough for
 * animations to settle. Each asserts on the model's field and score, the numbers the blocks show,
 * and the end state. Logic tests call Z048GameLogic.DoMove on a bare array, which it changes in
 * place, returning whether anything moved and the points gained.
 */
using System.Reflection;
using CalveNor.Games.Z048;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class Z048Tests : Sandbox
	{
		static Z048Controller Start(out GameObject game)
		{
			game = Object.Instantiate(Resources.Load<GameObject>("Games/z048"));
			// Half a second of frames lets the controller finish its startup before a test reads
			// or replaces its model.
			PlayerLoop.Run(0.5f);
			return game.GetComponent<Z048Controller>();
		}

		static Z048GameModel Model(Z048Controller c) =>
			(Z048GameModel)typeof(Z048Controller).GetField("gameState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c);

		// Puts a board in play as a saved game would: the model's field, shown by the controller.
		static Z048GameModel SetBoard(Z048Controller c, int[,] field)
		{
			Z048GameModel model = Model(c);
			model.field = field;
			// The model and the view get the same array, so the blocks drawn match the model the
			// test goes on to check.
			typeof(Z048Controller).GetMethod("ApplyGameState", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { field });
			return model;
		}

		// The number each node shows, -1 where two blocks stand on it.
		static int[,] Shown(GameObject game)
		{
			int[,] shown = new int[4, 4];
			foreach (Block b in game.GetComponentsInChildren<Block>())
				if (b.node != null)
					shown[b.node.boardXY.x, b.node.boardXY.y] = shown[b.node.boardXY.x, b.node.boardXY.y] == 0 ? int.Parse(b.text.text) : -1;
			return shown;
		}

		// field[x, y] written as rows from y = 0 up.
		static int[,] Board(params int[][] rows)
		{
			int[,] f = new int[4, 4];
			for (int y = 0; y < 4; y++)
				for (int x = 0; x < 4; x++)
					f[x, y] = rows[y][x];
			return f;
		}

		[Fact]
		public void KeysSlideMergeScoreAndLose()
		{
			Z048Controller c = Start(out GameObject game);
			Z048GameModel model = SetBoard(c, Board(new[] { 2, 2, 8, 32 }, new[] { 16, 64, 128, 64 }, new[] { 256, 512, 1024, 256 }, new[] { 2, 4, 2, 4 }));

			HostInput.Key(KeyCode.LeftArrow);
			PlayerLoop.Run(5f);
			// Row y = 0 slides {2, 2, 8, 32} to {4, 8, 32}, and that single merge scores 4. The
			// other rows have no equal neighbours, so the test expects the game to end lost.
			Assert.Equal(new[] { 4, 8, 32 }, new[] { model.field[0, 0], model.field[1, 0], model.field[2, 0] });
			Assert.Equal(4, model.Score);
			Assert.Equal(model.field, Shown(game));
			Assert.True(c.ended);
			Assert.False(c.gameWon);
			Assert.True(game.transform.Find("LoseScreen").gameObject.activeSelf);
		}

		[Fact]
		public void UndoRestoresTheBoardBeforeASlide()
		{
			Z048Controller c = Start(out GameObject game);
			Z048GameModel model = SetBoard(c, Board(new[] { 0, 2, 0, 4 }, new int[4], new int[4], new int[4]));
			int[,] before = (int[,])model.field.Clone();
			HostInput.Key(KeyCode.LeftArrow);
			PlayerLoop.Run(5f);
			Assert.Equal(2, model.field[0, 0]);

			HostInput.Tap(game.transform.Find("Undo").gameObject);
			PlayerLoop.Run(1f);
			Assert.Equal(before, model.field);
			Assert.Equal(before, Shown(game));
			// A fresh game has three undos (see the last test), so one use leaves two.
			Assert.Equal(2, c.numUndosRemaining);
		}

		[Fact]
		public void UndoAfterAMergeRestoresTheBoardAndScore()
		{
			Z048Controller c = Start(out GameObject game);
			Z048GameModel model = SetBoard(c, Board(new[] { 2, 2, 0, 4 }, new[] { 0, 2, 2, 0 }, new[] { 2, 2, 2, 2 }, new[] { 0, 4, 0, 4 }));
			HostInput.Key(KeyCode.UpArrow);
			PlayerLoop.Run(5f);
			// The board is taken after the first move, so the undo is expected to go back over the
			// second move only.
			int[,] before = (int[,])model.field.Clone();
			long score = model.Score;
			HostInput.Key(KeyCode.LeftArrow);
			PlayerLoop.Run(5f);
			Assert.True(model.Score > score);

			HostInput.Tap(game.transform.Find("Undo").gameObject);
			PlayerLoop.Run(1f);
			Assert.Equal(before, model.field);
			Assert.Equal(before, Shown(game));
			Assert.Equal(score, model.Score);
		}

		[Fact]
		public void AGameLeftComesBackWithItsScoreAndUndosAndKeepsItsScoreAfterAQuit()
		{
			Z048Controller c = Start(out GameObject game);
			Z048GameModel model = SetBoard(c, Board(new[] { 2, 2, 0, 4 }, new int[4], new int[4], new int[4]));
			HostInput.Key(KeyCode.LeftArrow);
			PlayerLoop.Run(5f);
			HostInput.Tap(game.transform.Find("Undo").gameObject);
			PlayerLoop.Run(1f);
			HostInput.Key(KeyCode.LeftArrow);
			PlayerLoop.Run(5f);
			int[,] left = (int[,])model.field.Clone();
			Object.Destroy(game);
			// The game is destroyed and then told it is exiting, so the next Start is expected to
			// restore this board. The score should be 4, from the 2 + 2 merge redone after the
			// undo, and one undo should be spent.
			c.OnAboutToExit();

			Z048Controller again = Start(out GameObject game2);
			Assert.Equal(left, Model(again).field);
			Assert.Equal(left, Shown(game2));
			Assert.Equal(4, Model(again).Score);
			Assert.Equal(2, again.numUndosRemaining);

			// Quit while in the game: nothing is saved on the way out, so what opening it saved comes back.
			PlayerLoop.Reset();
			Assert.Equal(4, Model(Start(out _)).Score);
		}

		[Fact]
		public void ReachingTheGoalWins()
		{
			Z048Controller c = Start(out GameObject game);
			SetBoard(c, Board(new[] { 1024, 1024, 0, 0 }, new int[4], new int[4], new int[4]));
			HostInput.Key(KeyCode.RightArrow);
			PlayerLoop.Run(5f);
			Assert.True(c.ended);
			Assert.True(c.gameWon);
			Assert.True(game.transform.Find("WinScreen").gameObject.activeSelf);
		}

		[Fact]
		public void SlidesAndMergesInEachDirection()
		{
			int[,] f = Board(new[] { 2, 0, 0, 2 }, new int[4], new int[4], new int[4]);
			// The two 2s at the ends of row 0 slide together and merge, giving 4 points.
			Assert.Equal((true, 4), Z048GameLogic.DoMove(Vector2Int.left, f));
			Assert.Equal(Board(new[] { 4, 0, 0, 0 }, new int[4], new int[4], new int[4]), f);
			Z048GameLogic.DoMove(Vector2Int.right, f);
			Assert.Equal(4, f[3, 0]);
			Z048GameLogic.DoMove(Vector2Int.up, f);
			Assert.Equal(4, f[3, 3]);
			Z048GameLogic.DoMove(Vector2Int.down, f);
			Assert.Equal(4, f[3, 0]);
		}

		[Fact]
		public void EachTileMergesOncePerMove()
		{
			int[,] f = Board(new[] { 2, 2, 2, 2 }, new[] { 4, 2, 2, 0 }, new int[4], new int[4]);
			// Row 0 gives 2+2 and 2+2 (8 points) and row 1 gives 2+2 behind its 4 (4 points), 12
			// in all. The new 4s do not merge again in the same move.
			Assert.Equal((true, 12), Z048GameLogic.DoMove(Vector2Int.left, f));
			Assert.Equal(Board(new[] { 4, 4, 0, 0 }, new[] { 4, 4, 0, 0 }, new int[4], new int[4]), f);
		}

		[Fact]
		public void NoMoveIsDetected()
		{
			int[,] f = Board(new[] { 2, 4, 2, 4 }, new[] { 4, 2, 4, 2 }, new[] { 2, 4, 2, 4 }, new[] { 4, 2, 4, 2 });
			Assert.False(Z048GameLogic.IsAnyMovePossible(f));
			// The checkerboard has no equal neighbours. A lone tile already at the left edge also
			// moves nothing, so both return (false, 0).
			Assert.Equal((false, 0), Z048GameLogic.DoMove(Vector2Int.left, f));
			int[,] g = Board(new[] { 2, 0, 0, 0 }, new int[4], new int[4], new int[4]);
			Assert.Equal((false, 0), Z048GameLogic.DoMove(Vector2Int.left, g));
		}

		[Fact]
		public void AMergeAfterAMoveThatChangesNothingShowsTheMergedTileAlone()
		{
			Z048Controller c = Start(out GameObject game);
			Z048GameModel model = SetBoard(c, Board(new[] { 2, 0, 0, 0 }, new[] { 2, 0, 0, 0 }, new int[4], new int[4]));
			HostInput.Key(KeyCode.LeftArrow);
			// Both tiles already sit at x = 0, so the left move changes nothing before the down
			// move merges them.
			PlayerLoop.Run(1f);
			HostInput.Key(KeyCode.DownArrow);
			PlayerLoop.Run(5f);
			Assert.Equal(4, model.field[0, 0]);
			Assert.Equal(model.field, Shown(game));
		}

		[Fact]
		public void ThreeEqualTilesInALineShowOneTileEach()
		{
			Z048Controller c = Start(out GameObject game);
			Z048GameModel model = SetBoard(c, Board(new[] { 2, 0, 0, 0 }, new[] { 2, 0, 0, 0 }, new[] { 2, 0, 0, 0 }, new int[4]));
			HostInput.Key(KeyCode.DownArrow);
			PlayerLoop.Run(5f);
			// The two lowest 2s merge into 4 at y = 0, and the third slides down to y = 1 as a 2.
			Assert.Equal(new[] { 4, 2 }, new[] { model.field[0, 0], model.field[0, 1] });
			Assert.Equal(model.field, Shown(game));
		}

		[Fact]
		public void UndoWithoutAMoveChangesNothing()
		{
			Z048Controller c = Start(out GameObject game);
			Z048GameModel model = Model(c);
			int[,] before = (int[,])model.field.Clone();
			HostInput.Tap(game.transform.Find("Undo").gameObject);
			PlayerLoop.Run(1f);
			Assert.Equal(before, model.field);
			// With nothing to undo, the tap leaves the board and all three undos as they were.
			Assert.Equal(3, c.numUndosRemaining);
		}
	}
}
