/*
 * Tests checkers through the menu or through the prefab with a TwoPlayersView, by tapping squares
 * named Casella_x_y and checking ControllerDama's piece counts, whose turn it is and the piece
 * held on each square. A move is written as digit pairs, one tap per pair: first the piece, then
 * each square it lands on, so a capture chain is a single longer move. The forced-take setting is
 * chosen on every start through the shared MinigameSettings instance.
 */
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
			// Set on every start, so that a value left by an earlier test doesn't apply.
			CalveNor.OfflineGames.Main.MinigameSettings.Instance.CheckersTakesForced = takesForced;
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

		/// <summary>
		/// heldPiece is null on an empty square.
		/// </summary>
		PezzoDama At(int x, int y) => controller.TrovaCasella(new Vector2Int(x, y)).heldPiece;

		void Play(string moves)
		{
			foreach (string move in moves.Split(' '))
				for (int i = 0; i < move.Length; i += 2)
					Tap(move[i] - '0', move[i + 1] - '0');
		}

		// A whole game between friends: captures, forced takes, a double and a triple capture, Red crowned on its last move, Blue left with nothing.
		const string Game = "4253 3524 5342 2413 2204 2635 042644 5533 4224 4635 2446 3755 3142 5544 6273 7564 735533 5746 4253 0615 5344 4635 442604 6655 5162 5544 3355 1706 1122 0615 0426 7766 5577";

		[Fact]
		public void FriendsFromTheMenuPlayAGameToRedsWin()
		{
			Shell.Start("dama", "VsFriend");
			string board = Shell.Game + "Container/dama(Clone)/Board/Casella_";
			foreach (string move in Game.Split(' '))
				for (int i = 0; i < move.Length; i += 2)
					Shell.Tap(board + move[i] + "_" + move[i + 1], 0.1f);
			PlayerLoop.Run(3f);
			// The controller is looked up again under the menu's game container, because this test
			// never ran Start.
			controller = Shell.Find(Shell.Game + "Container/dama(Clone)").GetComponent<ControllerDama>();
			Assert.Equal(0, controller.numeroPezziBlu);
			Assert.True(controller.TrovaCasella(new Vector2Int(7, 7)).heldPiece.isKing);
			Assert.True(Shell.Find(Shell.Game + "UI/VictoryRed").activeSelf);
			Assert.Equal(1, UserInterface_Abstract.singolo.vittorie[Player.Red]);
		}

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
			Assert.True(piece.gameObject.activeSelf);
			Assert.Equal(12, controller.numeroPezziRossi);
			Assert.Equal(Player.Blue, controller.turno);
		}

		[Fact]
		public void ATakeIsForcedAndTheJumpedPieceLeaves()
		{
			Start(false);
			// Red plays 4,2 to 5,3 and Blue 3,5 to 4,4; Red's step from 0,2 is then refused while
			// a take is open, and it stays Red's turn.
			Play("4253 3544 0213");
			Assert.NotNull(At(0, 2));
			Assert.Equal(Player.Red, controller.turno);
			// The jump from 5,3 to 3,5 removes the Blue piece on 4,4.
			Play("5335");
			Assert.Null(At(4, 4));
			Assert.Equal(11, controller.numeroPezziBlu);
			Assert.Equal(Player.Blue, controller.turno);
		}

		[Fact]
		public void WithTakesNotForcedAnotherPieceMayMove()
		{
			Start(false, takesForced: false);
			// The same refused step goes through once takes aren't forced, and the turn passes to
			// Blue.
			Play("4253 3544 0213");
			Assert.NotNull(At(1, 3));
			Assert.Equal(Player.Blue, controller.turno);
		}

		[Fact]
		public void ADoubleJumpGoesOnToTheLastRowAndCrowns()
		{
			Start(false);
			Play("4253 3544 5335 4624 2213 5746 133557");
			// Three Blue pieces were taken (one by 5335 and two by the closing chain), and Blue
			// took one Red piece with 4624.
			Assert.Equal(9, controller.numeroPezziBlu);
			Assert.Equal(11, controller.numeroPezziRossi);
			Assert.True(At(5, 7).isKing);
			Assert.Equal(Player.Blue, controller.turno);
		}

		// The crowned piece never could take, so no forced-take mark lit its crown before.
		[Fact]
		public void APieceSteppingOntoTheLastRowShowsItsCrown()
		{
			Start(false, takesForced: false);
			// The final step, 2,6 to 1,7, reaches the last row without any capture.
			Play("0213 1504 1324 3544 2415 2635 1526 0615 1102 1706 2617");
			Assert.True(At(1, 7).isKing);
			Assert.True(At(1, 7).corona.activeSelf);
		}

		[Fact]
		public void TheComputerAnswersEachMove()
		{
			Start(true);
			for (int turn = 0; !controller.gameWon && turn < 12; turn++)
			{
				PezzoDama[] red = game.transform.Find("Board/Pieces").GetComponentsInChildren<PezzoDama>().Where(p => p.player == Player.Red && p.puoMuoversi).ToArray();
				// Red moves a piece that can take if there is one; otherwise it rotates through
				// the movable pieces by turn number.
				PezzoDama mover = red.FirstOrDefault(p => p.puoMangiare) ?? red[turn % red.Length];
				Vector2Int from = controller.GetSquare(mover).coordinates;
				Tap(from.x, from.y);
				// Further taps follow while Red still has a piece selected, which covers
				// multi-jump chains, up to four landings.
				for (int k = 0; k < 4 && controller.turno == Player.Red && controller.pezzoSelezionato != null; k++)
				{
					// Skip(1) drops the Highlighters transform itself, which
					// GetComponentsInChildren includes.
					Vector3[] markers = game.transform.Find("Board/Highlighters").GetComponentsInChildren<Transform>().Skip(1).Select(t => t.localPosition).ToArray();
					// The row of a marker is 3.5 minus y/300, so this sorts by how far the marker
					// lies in rows from the piece, putting a two-row jump before a one-row step.
					Vector3 to = markers.OrderBy(m => -Mathf.Abs(m.y / 300f + from.y - 3.5f)).First();
					// This turns the local position back into a square; for example (-750, 450)
					// gives x = -2.5 + 3.5 = 1 and y = 3.5 - 1.5 = 2.
					from = new Vector2Int((int)(to.x / 300f + 3.5f), (int)(3.5f - to.y / 300f));
					Tap(from.x, from.y);
				}
				Assert.Equal(Player.Blue, controller.turno);
				PlayerLoop.Run(3f);
				// After three seconds the computer has answered, unless the game has already
				// ended.
				Assert.True(controller.gameWon || controller.turno == Player.Red);
			}
		}
	}
}
