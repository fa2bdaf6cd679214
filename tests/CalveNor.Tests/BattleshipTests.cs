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

		// A waiting ship dragged until its centre is on the cell (screen points equal world points here).
		void Drag(int id, BattleshipCell cell) => HostInput.Drag(root.Find("Canvas/Placement/Player1/Ships/Ship" + id).gameObject, cell.transform.position);

		[Fact]
		public void ShipsDraggedOntoTheBoardLieOnTheCellsUnderThemAndThePlacementIsConfirmed()
		{
			StartGame();
			BattleshipBoard red = game.GetBoard(Player.Red);
			for (int id = 0; id < 4; id++)
				Drag(id, red.Cells[4][1 + 2 * id]);

			// Lengths 4, 3, 3, 2 centred on row 4: an even length reaches one row further down than up.
			Assert.Equal(new[] { "Cell 1-2", "Cell 1-3", "Cell 1-4", "Cell 1-5" }, red.PlacedShips[0].Cells.Select(c => c.name));
			Assert.Equal(new[] { "Cell 3-3", "Cell 3-4", "Cell 3-5" }, red.PlacedShips[1].Cells.Select(c => c.name));
			Assert.Equal(new[] { "Cell 7-3", "Cell 7-4" }, red.PlacedShips[3].Cells.Select(c => c.name));
			Tap("Canvas/Placement/Player1/OK");
			Assert.Equal(BoardControllerState.GameOn, game.State);
			Assert.Equal(12, red.AllCells.Count(c => !c.IsEmpty));
		}

		[Fact]
		public void AShipDroppedOffTheGridIsNotLaidAndOneDroppedOnAnotherSnapsToFreeCells()
		{
			StartGame();
			BattleshipBoard red = game.GetBoard(Player.Red);
			HostInput.Drag(root.Find("Canvas/Placement/Player1/Ships/Ship1").gameObject, new Vector3(1000f, 1000f));
			Assert.Empty(red.PlacedShips);

			Drag(0, red.Cells[4][3]);
			Drag(1, red.Cells[4][3]);
			Assert.Equal(2, red.PlacedShips.Count);
			Assert.Equal(7, red.AllCells.Count(c => !c.IsEmpty));
			Assert.False(root.Find("Canvas/Placement/Player1/OK").GetComponent<UnityEngine.UI.Button>().interactable);
		}

		[Fact]
		public void AShipFitsOnlyInsideTheGridOnFreeCells()
		{
			StartGame();
			BattleshipBoard red = game.GetBoard(Player.Red);
			// A ship of length 4 at (1, 2) lies on column 0, rows 0 to 3.
			Assert.True(red.ValidateShip(new Vector2(1, 4), 1, 2));
			Assert.False(red.ValidateShip(new Vector2(1, 4), 1, 7));
			Assert.False(red.ValidateShip(new Vector2(4, 1), 0, 1));
			// Length 2 at x = 7 lies on columns 6 and 7 only.
			Assert.True(red.ValidateShip(new Vector2(2, 1), 7, 1));

			Tap("Canvas/Placement/Player1/Random");
			BattleshipCell taken = red.AllCells.First(c => !c.IsEmpty);
			BattleshipCell free = red.AllCells.First(c => c.IsEmpty);
			Assert.False(red.ValidateShip(Vector2.one, red.AllCells.IndexOf(taken) % 8 + 1, red.AllCells.IndexOf(taken) / 8 + 1));
			Assert.True(red.ValidateShip(Vector2.one, red.AllCells.IndexOf(free) % 8 + 1, red.AllCells.IndexOf(free) / 8 + 1));
		}

		[Fact]
		public void AShotIsAMissAHitOrOnTheLastCellASink()
		{
			StartGame(false);
			Tap("Canvas/Placement/Player1/Random");
			Tap("Canvas/Placement/Player1/OK");
			Tap("Canvas/Placement/Player2/Random");
			Tap("Canvas/Placement/Player2/OK");
			BattleshipBoard red = game.GetBoard(Player.Red), blue = game.GetBoard(Player.Blue);
			BattleshipShip ship = blue.PlacedShips.Last();
			List<BattleshipCell> water = red.AllCells.Where(c => c.IsEmpty).ToList();

			Shoot(ship.Cells[0]);
			Assert.Equal((1, Player.Blue, false), (game.Hits, game.Turn, ship.gameObject.activeSelf));
			Shoot(ship.Cells[0]);
			Assert.Equal(Player.Blue, game.Turn);
			Shoot(water[0]);
			Assert.Equal((1, Player.Red), (game.Hits, game.Turn));
			Shoot(ship.Cells[1]);

			Assert.True(ship.IsDestroyed);
			Assert.True(ship.gameObject.activeSelf);
			Assert.Equal(1L, game.GetPlayerScore(Player.Red));
			Assert.False(game.gameWon);
			Assert.Equal(new[] { Player.Red, Player.Blue, Player.Red, Player.Blue }, view.turns);
		}

		[Fact]
		public void TheBotNeverShootsACellTwice()
		{
			StartGame();
			Tap("Canvas/Placement/Player1/Random");
			Tap("Canvas/Placement/Player1/OK");
			BattleshipBoard red = game.GetBoard(Player.Red);
			foreach (BattleshipCell cell in game.GetBoard(Player.Blue).AllCells.Where(c => c.IsEmpty).ToList())
				if (!game.gameWon)
					Shoot(cell);

			Assert.True(red.AllCells.Count(c => c.IsHit) > 12);
			Assert.Equal(game.Shots - view.turns.Count(p => p == Player.Blue), red.AllCells.Count(c => c.IsHit));
		}
	}
}
