/*
 * Checks tic-tac-toe through the menu via Shell and from its prefab under a TwoPlayersView. Start
 * creates the view, instantiates the prefab and runs one frame before calling InitializeGame. Tap
 * presses cells by index with no wait, Line reads whether a win line is shown, and Set writes
 * contents into controller.griglia to stage a position. Taps alternate between players, with Red
 * first.
 */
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
		public void FriendsPlayThreeRoundsFromTheMenuAndRedWinsTheGame()
		{
			Shell.Start("tris", "VsFriend");
			string cells = Shell.Game + "Container/tris(Clone)/Griglia/Cella";
			// Red takes 0, 1 and 2 in round one. In rounds two and three Red moves second and
			// again takes 0, 1 and 2, so You ends at 3 and Red wins the game once.
			foreach (int cell in new[] { 0, 3, 1, 4, 2 })
				Shell.Tap(cells + cell, 0.1f);
			Assert.True(Shell.Find(Shell.Game + "Container/tris(Clone)/Righe/Riga0").activeSelf);
			for (int round = 2; round <= 3; round++)
			{
				PlayerLoop.Run(1f);
				foreach (int cell in new[] { 3, 0, 4, 1, 8, 2 })
					Shell.Tap(cells + cell, 0.1f);
			}
			PlayerLoop.Run(3f);
			Assert.Equal("3", Shell.Find(Shell.Game + "UI/TopBar/ScorePvP/You").GetComponent<TMPro.TMP_Text>().text);
			Assert.Equal("0", Shell.Find(Shell.Game + "UI/TopBar/ScorePvP/Other").GetComponent<TMPro.TMP_Text>().text);
			Assert.True(Shell.Find(Shell.Game + "UI/VictoryRed").activeSelf);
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
			// Red's 0,2,3,7,8 against Blue's 1,4,5,6 makes no line. A second later the grid is
			// empty and Blue, who did not start this round, is to move.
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
			// With O on 3 and 4, the computer plays 5 to win rather than 2 to block X.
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
			// O has no winning cell here, so the computer blocks X's 0 and 1 at 2 and the turn
			// goes back to Red.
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
