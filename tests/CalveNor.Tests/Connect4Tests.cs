/*
 * Tests Connect Four in two ways. One drives the game through the menu or through the prefab with
 * a TwoPlayersView, by tapping column inputs and waiting for pins to fall. The other calls
 * Connect4Board and MinMaxHelperConnect4 directly to check wins, draws and the computer's choice.
 * Start has to run before Tap.
 */
using System.Linq;
using CalveNor.NPlayers.Connect4;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class Connect4Tests : Sandbox
	{
		TwoPlayersView view;
		GameObject game;

		void Start(bool againstBot, Difficulty difficulty = Difficulty.Easy)
		{
			view = TwoPlayersView.Create(againstBot, difficulty);
			game = Object.Instantiate(Resources.Load<GameObject>("Games/connect4"));
			PlayerLoop.Frame();
			view.InitializeGame();
		}

		void Tap(params int[] columns)
		{
			foreach (int column in columns)
			{
				HostInput.Tap(game.transform.Find("InputBoard/Column" + column).gameObject);
				// 1.5 seconds per tap let each pin land before the next column is tapped.
				PlayerLoop.Run(1.5f);
			}
		}

		/// <summary>
		/// Only pins whose GameObject lies in a valid scene are counted.
		/// </summary>
		static Connect4Pin[] Pins() => Object.FindObjectsOfType<Connect4Pin>().Where(p => p.gameObject.scene.IsValid()).ToArray();

		[Fact]
		public void FriendsFromTheMenuDropPinsUntilTheFirstHasFourInAColumn()
		{
			Shell.Start("connect4", "VsFriend");
			foreach (int column in new[] { 0, 1, 0, 1, 0, 1, 0 })
				Shell.Tap(Shell.Game + "Container/connect4(Clone)/InputBoard/Column" + column, 1.5f);
			PlayerLoop.Run(3f);
			// The pin at (0.5, 0.5) is the first one dropped in column 0, so its name shows which
			// colour moved first and so won.
			string first = Pins().Single(p => p.transform.position == new Vector3(0.5f, 0.5f)).name.StartsWith("Red") ? "Red" : "Blue";
			Assert.Equal(7, Pins().Length);
			Assert.True(Shell.Find(Shell.Game + "Container/connect4(Clone)/WinnerLine").activeSelf);
			// "You" reads 1 only when Red made the winning line.
			Assert.Equal(first == "Red" ? "1" : "0", Shell.Find(Shell.Game + "UI/TopBar/ScorePvP/You").GetComponent<TMPro.TMP_Text>().text);
			Assert.True(Shell.Find(Shell.Game + "UI/Victory" + first).activeSelf);
		}

		[Fact]
		public void TheComputerAnswersEachPinUntilTheGameEnds()
		{
			Start(true, Difficulty.Medium);
			PlayerLoop.Run(8f);
			// Columns 0 to 6 are tapped in turn, at most 21 times, until a victory screen has been
			// counted.
			for (int i = 0; view.victoryScreens == 0 && i < 21; i++)
			{
				Tap(i % 7);
				PlayerLoop.Run(2f);
			}
			PlayerLoop.Run(3f);
			Assert.Equal(1, view.victoryScreens);
			// The computer placed one pin per user pin, so the counts differ by one at most.
			Assert.InRange(Pins().Count(p => p.name.StartsWith("Red")) - Pins().Count(p => p.name.StartsWith("Blue")), -1, 1);
		}

		[Fact]
		public void AFullColumnTakesNoMorePins()
		{
			Start(false);
			Tap(0, 0, 0, 0, 0, 0, 0);
			// The seventh tap in column 0 is refused, so the six rows stay full.
			Assert.Equal(6, Pins().Length);
			Assert.Equal(5.5f, Pins().Max(p => p.transform.position.y));
		}

		[Theory]
		[InlineData(new[] { 0, 0, 1, 1, 2, 2, 3 })]
		[InlineData(new[] { 0, 1, 0, 1, 0, 1, 0 })]
		[InlineData(new[] { 0, 1, 1, 2, 2, 3, 2, 3, 3, 6, 3 })]
		[InlineData(new[] { 6, 5, 5, 4, 4, 3, 4, 3, 3, 0, 3 })]
		public void FourInALineWinsInEachDirection(int[] columns)
		{
			Connect4Board board = new Connect4Board();
			for (int i = 0; i < columns.Length; i++)
			{
				// CheckGameEnd gives -1 while play goes on, a value of 0 or more after a line of
				// four, and -2 on a full board.
				Assert.Equal(-1, board.CheckGameEnd());
				board.PlayAt(columns[i]);
			}
			Assert.True(board.CheckGameEnd() >= 0);
			// In each data row the last move has an even index (6 or 10), so the winner is the
			// side that moved first.
			Assert.Equal(0, board.Winner());
			// Column 5 is empty or far from full in every row, so this shows that no move is
			// allowed once the game has ended.
			Assert.False(board.CanPlay(5));
		}

		[Fact]
		public void AFullBoardWithNoLineIsADraw()
		{
			Connect4Board board = new Connect4Board();
			for (int i = 0; i < 42; i++)
			{
				Assert.Equal(-1, board.CheckGameEnd());
				board.PlayAt(DrawColumns[i % 7]);
			}
			Assert.Equal(-2, board.CheckGameEnd());
		}

		[Fact]
		public void TheComputerTakesItsWinningColumnBeforeBlocking()
		{
			Connect4Board board = new Connect4Board();
			foreach (int column in new[] { 4, 0, 4, 1, 6, 2, 4 })
				board.PlayAt(column);
			// Only the first argument differs from the blocking test below: level 1 here, 2 there.
			MinMaxHelperConnect4.SetLevelAndIsMinAtBeginning(1, 4, true);
			// The second player, to move, has pins in columns 0, 1 and 2 of the bottom row, and
			// the first has three stacked in column 4; column 3 wins, and it is taken instead of
			// the block.
			Assert.Equal(3, MinMaxHelperConnect4.ExecMinMax(board).Item2);
		}

		[Fact]
		public void TheComputerBlocksFromMedium()
		{
			Connect4Board board = new Connect4Board();
			foreach (int column in new[] { 4, 0, 4, 1, 4 })
				board.PlayAt(column);
			MinMaxHelperConnect4.SetLevelAndIsMinAtBeginning(2, 4, true);
			// The first player has three stacked in column 4 and the second can't win yet, so at
			// level 2 it plays column 4 to block.
			Assert.Equal(4, MinMaxHelperConnect4.ExecMinMax(board).Item2);
		}

		// Played six times over, these fill the board with no four in a line.
		static readonly int[] DrawColumns = { 0, 2, 1, 3, 4, 6, 5 };
	}
}
