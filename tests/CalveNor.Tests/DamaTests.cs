using System.Linq;
using CalveNor.Shared.NPlayers;
using CalveNor.TwoPlayers.Dama;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class DamaTests : Sandbox
	{
		TwoPlayersView view;
		GameObject game;
		ControllerDama controller;

		void Start(bool againstBot, bool takesForced = true)
		{
			PlayerPrefs.SetInt("checkers_takesForced", takesForced ? 1 : 0);
			view = TwoPlayersView.Create(againstBot);
			game = Object.Instantiate(Resources.Load<GameObject>("Games/dama"));
			controller = game.GetComponent<ControllerDama>();
			PlayerLoop.Frame();
			view.InitializeGame();
			PlayerLoop.Frame();
		}

		// A tap on the square x, y: on the piece or the marker there.
		void Tap(int x, int y)
		{
			HostInput.Tap(game.transform.Find("Board/Casella_" + x + "_" + y).gameObject);
			PlayerLoop.Run(0.1f);
		}

		PezzoDama At(int x, int y) => controller.TrovaCasella(new Vector2Int(x, y)).heldPiece;

		[Fact]
		public void APieceStepsForward()
		{
			Start(false);
			Assert.Equal(12, controller.numeroPezziRossi);
			Assert.Equal(12, controller.numeroPezziBlu);
			PezzoDama piece = At(2, 2);
			Tap(2, 2);
			Tap(3, 3);
			Assert.Same(piece, At(3, 3));
			Assert.Null(At(2, 2));
			Assert.Equal(Player.Blue, controller.turno);
		}
	}
}
