/*
 * Ludo is played either from its prefab, with a view set up for Easy, or from the menu through
 * Shell. Rolls are fixed by writing red's next value into a private controller field before
 * tapping the dice, and pieces are put on any slot directly, so each rule can be reached in a few
 * moves. The 1 s and 2 s runs of the player loop let rolls and piece moves finish before the
 * asserts.
 */
using System.Linq;
using System.Reflection;
using CalveNor.NPlayers.Ludo;
using CalveNor.OfflineGames.Main;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class LudoTests : Sandbox
	{
		/// <summary>
		/// Path under the shell's game root to the instantiated ludo prefab, ending in a slash so a
		/// child name can be appended.
		/// </summary>
		const string Ludo = Shell.Game + "Container/ludo(Clone)/";
		TwoPlayerView view;
		GameObject game;
		LudoController c;

		void Start()
		{
			PlayerLoop.Build(() => new GameObject("Audio").AddComponent<AudioManager>().numeroCanali = 4);
			view = TwoPlayerView.Create(Difficulty.Easy, false);
			game = Object.Instantiate(Resources.Load<GameObject>("Games/ludo"));
			PlayerLoop.Frame();
			view.InitializeGame();
			// The controller is read from its static instance after InitializeGame, and one second
			// of frames lets the opening settle before the first roll.
			c = LudoController.instance;
			PlayerLoop.Run(1f);
		}

		Piece Red(int i) => c.redPieces[i];
		Slot Slot(string name) => game.transform.Find("Board/" + name).GetComponent<Slot>();

		static void Place(Piece piece, Slot slot)
		{
			// Clearing isLocked before SetSlot puts a piece on the board without the six otherwise
			// needed to bring it out.
			piece.isLocked = false;
			piece.SetSlot(slot);
		}

		// The next roll of red, then a tap on the dice.
		void Roll(int dice)
		{
			// The private field sets red's next roll. When only one red piece can move, the roll
			// moves it without a tap, which the landing test relies on.
			typeof(LudoController).GetField("forcedDiceRollRed", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(c, dice);
			HostInput.Tap(game.transform.Find("Dice").gameObject);
			PlayerLoop.Run(2f);
		}

		/// <summary>
		/// The bottom button is red's dice button, so its being active means red may roll.
		/// </summary>
		bool RedMayRoll => game.transform.Find("BottomButton").gameObject.activeSelf;

		[Fact]
		public void AGameAgainstTheBotFromTheMenuIsPlayedToItsEndAndAGameLeftHalfwayResumes()
		{
			Shell.Start("ludo", "Play");
			c = LudoController.instance;
			game = c.gameObject;
			Roll(6);
			Assert.True(RedMayRoll);
			string[] before = c.redPieces.Select(p => p.currentSlot.name).ToArray();
			// Resetting the loop and loading Loader again starts the app afresh on the same data;
			// Yes on the resume prompt must restore the piece slots saved before.
			PlayerLoop.Reset();
			UnityEngine.SceneManagement.SceneManager.LoadScene("Loader");
			PlayerLoop.Run(2f);
			Shell.Tap("Main/Canvas/GamesList/Window/List/Content/ludo", 1f);
			Shell.Tap("Main/Canvas/SafeArea/Popups/[Spawned] GameModeAndDifficultyPopupView/Window/Play", 2f);
			Shell.Tap(Shell.Game + "UI/Resume/Window/Yes", 1f);
			Assert.Equal(before, LudoController.instance.redPieces.Select(p => p.currentSlot.name).ToArray());

			// At most 400 taps. Each tap moves the first red piece that can move, or else rolls
			// the dice, and the loop stops as soon as either end screen shows.
			for (int i = 0; i < 400 && !Shell.Find(Shell.Game + "UI/Defeat").activeSelf && !Shell.Find(Shell.Game + "UI/Victory").activeSelf; i++)
			{
				Piece piece = LudoController.instance.redPieces.FirstOrDefault(p => p.canInteract);
				Shell.Tap(piece != null ? Ludo + "Pieces/" + piece.name : Ludo + "Dice", 1f);
			}
			Player winner = Shell.Find(Shell.Game + "UI/Victory").activeSelf ? Player.Red : Player.Blue;
			Piece[] pieces = winner == Player.Red ? LudoController.instance.redPieces : LudoController.instance.bluePieces;
			Assert.Contains(pieces, p => p.IsFinal);
		}

		[Fact]
		public void ASixBringsAPieceOutAndRollsAgain()
		{
			Start();
			Roll(6);
			// A six unlocks at least one piece, exactly one stands on red's start slot, and red
			// may roll again.
			Assert.False(Red(0).isLocked && Red(1).isLocked && Red(2).isLocked && Red(3).isLocked);
			Assert.Single(c.redStart.currentPieces);
			Assert.True(RedMayRoll);
		}

		[Fact]
		public void TheThirdSixInARowPassesTheTurn()
		{
			Start();
			// From Slot10 two sixes reach Slot16 and then Slot22. The third six is not played, so
			// the piece stays on Slot22, the other three stay locked and blue's top button becomes
			// active.
			Place(Red(0), Slot("Slot10"));
			for (int i = 0; i < 3; i++)
			{
				Roll(6);
				if (i < 2)
				{
					HostInput.Tap(Red(0).gameObject);
					PlayerLoop.Run(2f);
				}
			}
			Assert.Equal(Slot("Slot22"), Red(0).currentSlot);
			Assert.Equal(3, c.redPieces.Count(p => p.isLocked));
			Assert.False(RedMayRoll);
			Assert.True(game.transform.Find("TopButton").gameObject.activeSelf);
		}

		[Fact]
		public void LandingOnAPieceSendsItHomeButNotOnASafeSlot()
		{
			Start();
			Place(Red(0), Slot("Slot5"));
			Place(c.bluePieces[0], Slot("Slot8"));
			Place(c.bluePieces[1], Slot("Slot9"));
			// A move of 4 from Slot5 would end on Slot9, where blue's second piece stands, yet it
			// takes nothing. A roll of 3 ends on Slot8 and sends blue's first piece to blueLocked.
			Assert.Empty(Red(0).GetKilledPiece(4));
			Roll(3);
			Assert.True(c.bluePieces[0].isLocked);
			Assert.Equal(c.blueLocked, c.bluePieces[0].currentSlot);
			Assert.Equal(Slot("Slot8"), Red(0).currentSlot);
		}

		[Fact]
		public void TheEndTakesTheExactRollOnly()
		{
			Start();
			Place(Red(0), Slot("RedPath2"));
			// RedPath5 is the end. From RedPath2 a 4 overshoots, so the target is null and
			// SetInteractable(4) leaves the piece untappable, while a 3 lands exactly. From Slot50
			// a 2 turns red into RedPath0 but takes blue on to Slot0.
			Assert.Null(Red(0).GetSlotAfterMove(4));
			Red(0).SetInteractable(4);
			Assert.False(Red(0).canInteract);
			Assert.Equal(Slot("RedPath5"), Red(0).GetSlotAfterMove(3));
			Assert.Equal(Slot("RedPath0"), Red(0).GetSlotAfterMove(Slot("Slot50"), 2));
			Assert.Equal(Slot("Slot0"), c.bluePieces[0].GetSlotAfterMove(Slot("Slot50"), 2));
		}

		[Theory]
		[InlineData(false, 0, true)]
		[InlineData(true, 0, false)]
		[InlineData(true, 3, true)]
		public void OnePieceAtTheEndWinsUnlessAllFourMust(bool fourToWin, int alreadyAtEnd, bool wins)
		{
			// The setting is written before Start so the new game reads it. A roll of 1 takes
			// piece 0 from RedPath4 to RedPath5. That wins when one piece is enough, or when all
			// four are needed and the other three are already there.
			MinigameSettings.Instance.LudoFourToWin = fourToWin;
			Start();
			for (int i = 1; i <= alreadyAtEnd; i++)
				Place(Red(i), Slot("RedPath5"));
			Place(Red(0), Slot("RedPath4"));
			Roll(1);
			PlayerLoop.Run(3f);
			Assert.True(Red(0).IsFinal);
			Assert.Equal(wins, c.gameWon);
			Assert.Equal(wins ? 1 : 0, view.victoryScreens);
		}
	}
}
