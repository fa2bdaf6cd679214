/*
 * Tests the 2248 game from its prefab. The constructor builds a fresh game for each test, since
 * xUnit creates a new instance per test. Helpers set block numbers directly and redraw them. Drag
 * pulls one block onto another's position and runs the loop. Most tests start from a board where
 * no chain can begin, so each outcome comes only from the blocks a test sets.
 */
using System.Linq;
using CalveNor.Games.Z248;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>2248 from its prefab: chains dragged over the board's blocks.</summary>
	public class Z248Tests : Sandbox
	{
		GameObject game;
		Z248Controller c;
		Z248Grid grid;

		public Z248Tests()
		{
			game = Object.Instantiate(Resources.Load<GameObject>("Games/z248"));
			c = game.GetComponent<Z248Controller>();
			grid = game.GetComponentInChildren<Z248Grid>();
			PlayerLoop.Run(2f);
		}

		Block At(int x, int y) => grid.GetNodeAtPos(x, y).OccupiedBlock;

		void Set(int x, int y, double value)
		{
			At(x, y).number = value;
			At(x, y).UpdateBlock();
		}

		// No two touching blocks alike (values 2..512), so no chain starts anywhere.
		void SetStuckBoard()
		{
			for (int y = 0; y < grid.rows; y++)
				for (int x = 0; x < grid.cols; x++)
					Set(x, y, 1 << (1 + (x + 3 * y) % 9));
		}

		void Drag(int x0, int y0, int x1, int y1)
		{
			HostInput.Drag(At(x0, y0).gameObject, At(x1, y1).transform.position);
			PlayerLoop.Run(3f);
		}

		[Fact]
		public void AChainJoinsIntoItsLastBlockScoresRefillsAndAStuckBoardEnds()
		{
			SetStuckBoard();
			Set(0, 0, 4);
			// With no undos left, the stuck board that follows the chain is expected to end the
			// game.
			c.numUndosRemaining = 0;
			// (1, 0) holds 4 on the stuck board, so two 4s join into 8 at the last block, (0, 0).
			Drag(1, 0, 0, 0);
			Assert.Equal(8, At(0, 0).number);
			Assert.Equal(4, At(1, 0).number);
			Assert.Equal((int)(Mathf.Sqrt(2) * 80 * 2), c.score);
			Assert.True(grid.AreWeStuck());
			Assert.True(c.ended);
			Assert.False(c.gameWon);
		}

		[Fact]
		public void AChainGoesOnFromEqualToDoubleAndTheColumnsFallIntoItsPlaces()
		{
			SetStuckBoard();
			Set(0, 6, 4);
			Set(2, 6, 8);
			double[] above = { At(0, 5).number, At(1, 5).number };
			// The chain is 4, then 4 at (1, 6) from the stuck board, then 8, and it joins into 16
			// at (2, 6). The blocks above drop into (0, 6) and (1, 6).
			Drag(0, 6, 2, 6);
			Assert.Equal(16, At(2, 6).number);
			Assert.Equal(above, new[] { At(0, 6).number, At(1, 6).number });
			Assert.True(grid.GetInverseNodeList().All(n => !n.IsEmpty()));
			Assert.True(c.score > 0);
		}

		[Fact]
		public void AChainMayNotStartWithADoubleNorSkipAPlace()
		{
			SetStuckBoard();
			// The stuck board has 2 at (0, 6) and 4 at (1, 6). A chain may not start with a
			// double, and the next drag skips (1, 6), so neither changes anything.
			Drag(0, 6, 1, 6);
			Set(2, 6, 2);
			Drag(0, 6, 2, 6);
			Assert.Equal(new[] { 2d, 4, 2 }, new[] { At(0, 6).number, At(1, 6).number, At(2, 6).number });
			Assert.Equal(0, c.score);
		}

		[Fact]
		public void UndoClearsTheBoardForNewLowBlocks()
		{
			SetStuckBoard();
			HostInput.Tap(game.transform.Find("Undo").gameObject);
			PlayerLoop.Run(3f);
			Assert.Equal(2, c.numUndosRemaining);
			Assert.True(grid.GetInverseList<Block>().All(b => b.number <= 4));
			Assert.Equal(grid.rows * grid.cols, grid.GetInverseList<Block>().Count);

			SetStuckBoard();
			c.numUndosRemaining = 0;
			HostInput.Tap(game.transform.Find("Undo").gameObject);
			PlayerLoop.Run(1f);
			// The stuck board puts 512 at (2, 2), and with no undos left the tap is expected to
			// keep it.
			Assert.Equal(512, At(2, 2).number);
		}

		[Fact]
		public void AGameLeftIsResumedWithItsBoardAndScore()
		{
			SetStuckBoard();
			Set(0, 0, 4);
			Drag(1, 0, 0, 0);
			double[] board = grid.GetInverseList<Block>().Select(b => b.number).ToArray();
			int score = c.score;
			Object.Destroy(game);
			// One frame lets the Destroy take effect before the new instance loads the game that
			// was left.
			PlayerLoop.Frame();
			game = Object.Instantiate(Resources.Load<GameObject>("Games/z248"));
			c = game.GetComponent<Z248Controller>();
			grid = game.GetComponentInChildren<Z248Grid>();
			PlayerLoop.Run(2f);
			Assert.Equal(board, grid.GetInverseList<Block>().Select(b => b.number));
			Assert.Equal(score, c.score);
		}

		[Fact]
		public void JoiningToTheWinningValueWins()
		{
			SetStuckBoard();
			Set(0, 0, 512);
			Set(1, 0, 512);
			Drag(0, 0, 1, 0);
			Assert.True(c.ended);
			Assert.True(c.gameWon);
		}
	}
}
