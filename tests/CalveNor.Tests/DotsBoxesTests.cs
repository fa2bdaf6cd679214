using System.Linq;
using CalveNor.NPlayers.DotsBoxes;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class DotsBoxesTests : Sandbox
	{
		TwoPlayerView view;
		DotsBoxesController game;
		Transform board;

		void StartGame()
		{
			view = TwoPlayerView.Create(Difficulty.Medium, false);
			GameObject go = Object.Instantiate(Resources.Load<GameObject>("Games/dotsBoxes"));
			PlayerLoop.Frame();
			view.InitializeGame();
			PlayerLoop.Frame();
			game = DotsBoxesController.instance;
			board = go.transform.Find("Board");
		}

		void Draw(params string[] lines)
		{
			foreach (string line in lines)
				HostInput.Tap(board.Find(line).gameObject);
		}

		(long red, long blue) Scores => (game.GetPlayerScore(Player.Red), game.GetPlayerScore(Player.Blue));

		[Fact]
		public void AGameAgainstAFriendIsPlayedByTapsToItsWinner()
		{
			StartGame();
			Assert.Equal(16, board.GetComponentsInChildren<BoardBox>().Length);

			// Every horizontal line; then Red closes rows 0 and 1, Blue row 2, Red row 3.
			for (int row = 0; row <= 4; row++)
				for (int column = 0; column < 4; column++)
					Draw("H" + row + "_" + column);
			Draw("V0_0", "V1_0", "V0_1", "V0_2", "V0_3", "V0_4", "V1_1", "V1_2", "V1_3", "V1_4");
			Draw(Enumerable.Range(0, 10).Select(i => "V" + (2 + i / 5) + "_" + i % 5).ToArray());
			PlayerLoop.Run(1f);

			Assert.Equal((12L, 4L), Scores);
			Assert.True(game.gameWon);
			Assert.Equal(1, view.victoryScreens);
			Assert.Equal(1, UserInterface_Abstract.singolo.vittorie[Player.Red]);
		}

		[Fact]
		public void ClosingABoxTakesItAndPlaysAgain()
		{
			StartGame();

			Draw("H0_0", "H1_0", "V0_0", "V0_1");

			Assert.Equal((0L, 1L), Scores);
			Assert.True(board.Find("Box0_0").GetComponent<BoardBox>().IsCompleted);
			Assert.Equal(new[] { Player.Red, Player.Blue, Player.Red, Player.Blue }, view.turns);
			Draw("H4_3");
			Assert.Equal(Player.Red, view.turns.Last());
		}

		[Fact]
		public void OneLineClosingTwoBoxesTakesBoth()
		{
			StartGame();

			Draw("H0_0", "H1_0", "V0_0", "H0_1", "H1_1", "V0_2", "V0_1");

			Assert.Equal((2L, 0L), Scores);
			Assert.Equal(7, view.turns.Count);
			Assert.Equal(Player.Red, view.turns.Last());
		}

		[Fact]
		public void ALineIsDrawnOnlyOnce()
		{
			StartGame();

			Draw("H0_0", "H0_0");

			Assert.Equal(new[] { Player.Red, Player.Blue }, view.turns);
		}
	}
}
