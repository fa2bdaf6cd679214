using System.Collections.Generic;
using System.Linq;
using CalveNor.NPlayers.Battleship;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class BattleshipTests : Sandbox
	{
		TwoPlayerView view;
		ControllerBattleship game;
		Transform root;

		void StartGame(bool blueIsBot = true)
		{
			view = TwoPlayerView.Create(Difficulty.Medium, blueIsBot);
			root = Object.Instantiate(Resources.Load<GameObject>("Games/battleship")).transform;
			PlayerLoop.Frame();
			view.InitializeGame();
			PlayerLoop.Frame();
			game = root.GetComponent<ControllerBattleship>();
		}

		void Tap(string path) => HostInput.Tap(root.Find(path).gameObject);

		void Shoot(BattleshipCell cell)
		{
			HostInput.Tap(cell.gameObject);
			PlayerLoop.Run(1f);
		}

		[Fact]
		public void AGameAgainstTheBotIsPlacedAtRandomAndShotToAWin()
		{
			StartGame();
			Tap("Canvas/Placement/Player1/Random");
			Assert.Equal(12, game.GetBoard(Player.Red).AllCells.Count(c => !c.IsEmpty));
			Tap("Canvas/Placement/Player1/OK");
			Assert.Equal(BoardControllerState.GameOn, game.State);
			Assert.Equal(12, game.GetBoard(Player.Blue).AllCells.Count(c => !c.IsEmpty));

			BattleshipBoard blue = game.GetBoard(Player.Blue);
			Shoot(blue.AllCells.First(c => c.IsEmpty));
			Assert.Equal((2, 0), (game.Shots, game.Hits - game.GetBoard(Player.Red).AllCells.Count(c => c.IsHit && !c.IsEmpty)));
			foreach (BattleshipCell cell in blue.AllCells.Where(c => !c.IsEmpty).ToList())
				if (!game.gameWon)
					Shoot(cell);

			Assert.True(game.gameWon);
			Assert.True(blue.PlacedShips.TrueForAll(s => s.IsDestroyed));
			Assert.Equal(4L, game.GetPlayerScore(Player.Red));
			Assert.Equal(1, UserInterface_Abstract.singolo.vittorie[Player.Red]);
		}
	}
}
