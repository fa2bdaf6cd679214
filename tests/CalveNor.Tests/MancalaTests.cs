/*
 * Mancala is played from its prefab with a view set up for Hard, or from the menu through Shell,
 * by tapping holes and reading seed counts. The 14-value board lists holes[0] to holes[12], where
 * index 6 is red's store and 0 to 5 are red's pits, and then blue's store. Sowing runs up through
 * the indexes, and the pit facing pit i is 12 - i.
 */
using System.Linq;
using CalveNor.NPlayers.Mancala;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class MancalaTests : Sandbox
	{
		TwoPlayerView view;
		MancalaController game;
		Transform board;

		void StartGame(bool blueIsBot)
		{
			view = TwoPlayerView.Create(Difficulty.Hard, blueIsBot);
			board = Object.Instantiate(Resources.Load<GameObject>("Games/mancala")).transform.Find("Board");
			PlayerLoop.Frame();
			view.InitializeGame();
			game = MancalaController.instance;
		}

		void Tap(int hole)
		{
			HostInput.Tap(board.Find("Hole" + hole).gameObject);
			// Three seconds of frames let the sowing animation finish before the counts are read.
			PlayerLoop.Run(3f);
		}

		void SetBoard(params int[] counts)
		{
			// The first 13 counts go to holes[0] to holes[12], red's store at index 6 included;
			// the 14th goes to blue's store.
			for (int i = 0; i < 13; i++)
				game.holes[i].itemCount.Value = counts[i];
			game.blueMancala.itemCount.Value = counts[13];
		}

		int[] Board => game.holes.Select(hole => hole.itemCount.Value).Append(game.blueMancala.itemCount.Value).ToArray();

		[Fact]
		public void AGameAgainstTheBotIsPlayedByTapsToItsWinner()
		{
			StartGame(true);
			Assert.Equal(new[] { 4, 4, 4, 4, 4, 4, 0, 4, 4, 4, 4, 4, 4, 0 }, Board);

			// Red always taps its highest non-empty pit, at most 200 times. At the end all 48
			// seeds, and all 48 ball objects, must be in the two stores.
			for (int moves = 0; moves < 200 && !game.gameWon; moves++)
				Tap(Enumerable.Range(0, 6).Last(i => game.holes[i].itemCount.Value > 0));

			Assert.True(game.gameWon);
			Assert.Equal(1, view.victoryScreens);
			int red = game.redMancala.itemCount.Value, blue = game.blueMancala.itemCount.Value;
			Assert.Equal(48, red + blue);
			Assert.Equal((long)red, game.GetPlayerScore(Player.Red));
			Assert.Equal((long)blue, game.GetPlayerScore(Player.Blue));
			Assert.Contains(Player.Blue, view.turns);
			Assert.Equal(48, board.GetComponentsInChildren<Ball>().Count(ball => ball.currentHole.isMancala));
		}

		[Fact]
		public void AGameRestartedFromTheTopBarTakesAMove()
		{
			Shell.Start("mancala", "VsFriend");
			string holes = Shell.Game + "Container/mancala(Clone)/Board/Hole";
			Shell.Tap(holes + "2", 3f);
			Shell.Tap(Shell.Game + "UI/TopBar/Restart", 1f);
			Shell.Tap(Shell.Game + "UI/Restart/Window/Yes", 2f);
			game = MancalaController.instance;

			Shell.Tap(holes + "1", 3f);

			// Hole2 was tapped before the restart. After it only Hole1's four seeds are sown, to
			// indexes 2 to 5, so the earlier move is gone.
			Assert.Equal(new[] { 4, 0, 5, 5, 5, 5, 0, 4, 4, 4, 4, 4, 4, 0 }, Board);
		}

		[Fact]
		public void ALastSeedInTheOwnMancalaPlaysAgain()
		{
			StartGame(false);

			// Four seeds from pit 2 go to 3, 4, 5 and to red's store at 6, so red moves again, and
			// the ball objects follow the counts.
			Tap(2);

			Assert.Equal(new[] { 4, 4, 0, 5, 5, 5, 1, 4, 4, 4, 4, 4, 4, 0 }, Board);
			Assert.Equal(Player.Red, game.currentPlayer);
			Assert.Equal(5, game.holes[3].balls.Count);
		}

		[Fact]
		public void SowingWrapsAroundSkippingTheOtherMancala()
		{
			StartGame(false);
			SetBoard(4, 4, 4, 4, 4, 10, 0, 4, 4, 4, 4, 4, 4, 0);

			// Ten seeds from pit 5 fill 6 to 12 (seven), skip blue's store at 13 and fill 0 to 2
			// (three).
			Tap(5);
			Assert.Equal(new[] { 5, 5, 5, 4, 4, 0, 1, 5, 5, 5, 5, 5, 5, 0 }, Board);
			Assert.Equal(Player.Blue, game.currentPlayer);

			game.holes[7].itemCount.Value = 13;
			// Thirteen seeds from pit 7 fill 8 to 12, blue's store and 0 to 5, skip red's store
			// and end in the now empty pit 7. That seed and the one in pit 5 facing it go to
			// blue's store, 1 + 2 = 3.
			Tap(7);
			Assert.Equal(new[] { 6, 6, 6, 5, 5, 0, 1, 0, 6, 6, 6, 6, 6, 3 }, Board);
		}

		[Fact]
		public void ALastSeedInAnEmptyOwnPitTakesTheFacingSeeds()
		{
			StartGame(false);
			SetBoard(1, 0, 4, 4, 4, 4, 0, 4, 4, 4, 4, 4, 4, 0);

			// The single seed lands in empty pit 1; it and the 4 seeds of facing pit 11 go to
			// red's store, making 5.
			Tap(0);

			Assert.Equal(new[] { 0, 0, 4, 4, 4, 4, 5, 4, 4, 4, 4, 0, 4, 0 }, Board);
			Assert.Equal(Player.Blue, game.currentPlayer);
		}

		[Fact]
		public void AnEmptySideEndsTheGameAndTheOtherSideKeepsItsSeeds()
		{
			StartGame(false);
			SetBoard(0, 0, 0, 0, 0, 1, 20, 1, 2, 0, 0, 0, 3, 21);

			// The last seed reaches red's store, making 21, but red's side is then empty, so the
			// game ends and blue's remaining 1 + 2 + 3 seeds join its store, making 27.
			Tap(5);

			Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 21, 0, 0, 0, 0, 0, 0, 27 }, Board);
			Assert.True(game.gameWon);
			Assert.Equal(Player.Blue, game.GetPlayerWithHighestScore());
		}
	}
}
