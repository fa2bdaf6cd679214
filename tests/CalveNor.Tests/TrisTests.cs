using CalveNor.NPlayers.Tris;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class TrisTests : Sandbox
	{
		TwoPlayersView view;
		GameObject game;
		ControllerTris controller;

		void Start(bool againstBot)
		{
			view = TwoPlayersView.Create(againstBot);
			game = Object.Instantiate(Resources.Load<GameObject>("Games/tris"));
			controller = game.GetComponent<ControllerTris>();
			PlayerLoop.Frame();
			view.InitializeGame();
		}

		void Tap(params int[] cells)
		{
			foreach (int cell in cells)
				HostInput.Tap(game.transform.Find("Griglia/Cella" + cell).gameObject);
		}

		bool Line(int index) => game.transform.Find("Righe/Riga" + index).gameObject.activeSelf;

		[Fact]
		public void FriendsPlayThreeRoundsAndRedWinsTheGame()
		{
			Start(false);
			Tap(0, 3, 1, 4, 2);
			Assert.True(Line(0));
			Assert.Equal(1d, Scores.singleton[Player.Red]);
			for (int round = 2; round <= 3; round++)
			{
				PlayerLoop.Run(1f);
				Assert.False(Line(0));
				Tap(3, 0, 4, 1, 8, 2);
			}
			PlayerLoop.Run(1f);
			Assert.Equal(3d, view.shownScores[Player.Red]);
			Assert.Equal(0d, Scores.singleton[Player.Blue]);
			Assert.Equal(1, view.victoryScreens);
			Assert.Equal(1, UserInterface_Abstract.singolo.vittorie[Player.Red]);
		}

		[Theory]
		[InlineData(new[] { 0, 1, 3, 4, 6 }, 3, Player.Red)]
		[InlineData(new[] { 0, 2, 1, 4, 5, 6 }, 7, Player.Blue)]
		[InlineData(new[] { 4, 1, 0, 2, 8 }, 6, Player.Red)]
		public void ThreeInALineWinsTheRound(int[] cells, int line, Player winner)
		{
			Start(false);
			Tap(cells);
			Assert.True(Line(line));
			Assert.Equal(1d, Scores.singleton[winner]);
			Assert.Equal(0d, Scores.singleton[winner.Invert()]);
		}

		[Fact]
		public void AFullGridWithNoLineIsADrawAndTheOtherPlayerStartsAgain()
		{
			Start(false);
			Tap(0, 1, 2, 4, 3, 5, 7, 6, 8);
			Assert.Equal(0d, Scores.singleton[Player.Red] + Scores.singleton[Player.Blue]);
			PlayerLoop.Run(1f);
			Assert.All(controller.griglia, c => Assert.Equal(ControllerTris.TipoTris.VUOTO, c.contenuto));
			Assert.Equal(Player.Blue, controller.turno);
		}

		[Fact]
		public void TheComputerTakesAWinningCellBeforeBlocking()
		{
			Start(true);
			Set(ControllerTris.TipoTris.X, 0, 1);
			Set(ControllerTris.TipoTris.O, 3, 4);
			Tap(8);
			PlayerLoop.Run(0.6f);
			Assert.Equal(ControllerTris.TipoTris.O, controller.griglia[5].contenuto);
			Assert.True(Line(1));
			Assert.Equal(1d, Scores.singleton[Player.Blue]);
		}

		[Fact]
		public void TheComputerBlocksTheHumansLine()
		{
			Start(true);
			controller.SetDifficulty(1f);
			controller.CalculateDifficulty(DifficultyCalculationType.Random);
			Set(ControllerTris.TipoTris.X, 0, 1);
			Set(ControllerTris.TipoTris.O, 4);
			Tap(8);
			PlayerLoop.Run(0.6f);
			Assert.Equal(ControllerTris.TipoTris.O, controller.griglia[2].contenuto);
			Assert.Equal(Player.Red, controller.turno);
		}

		void Set(ControllerTris.TipoTris sign, params int[] cells)
		{
			foreach (int cell in cells)
				controller.griglia[cell].contenuto = sign;
		}
	}
}
