/*
 * Tests dots and boxes on a board of 16 boxes, whose lines are named H{row}_{column} (rows 0-4,
 * columns 0-3) and V{row}_{column} (rows 0-3, columns 0-4), which makes 40 lines. Games are played
 * either through the menu shell or through the prefab with a TwoPlayerView. The tests check
 * scores, which boxes are complete, the colours of lines and boxes, and the view's record of
 * turns. StartGame has to run before Draw or Scores.
 */
using System.Collections.Generic;
using System.Linq;
using CalveNor.Interop;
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
			// The controller is read from its static instance only after initialization.
			game = DotsBoxesController.instance;
			board = go.transform.Find("Board");
		}

		void Draw(params string[] lines)
		{
			foreach (string line in lines)
				HostInput.Tap(board.Find(line).gameObject);
		}

		(long red, long blue) Scores => (game.GetPlayerScore(Player.Red), game.GetPlayerScore(Player.Blue));

		const string Board = Shell.Game + "Container/dotsBoxes(Clone)/Board/";

		/// <summary>
		/// True if any box next to the line has exactly count sides drawn; a line that has a box at
		/// 2 sides and none at 3 gives a box its third side without closing one.
		/// </summary>
		static bool Sides(BoardLine line, int count) => line.BoxConnections.Exists(box => box.NumberOfLinesCompleted == count);

		/// <summary>
		/// Parses the top-bar text and throws if it isn't a whole number.
		/// </summary>
		static int Score(string player) => int.Parse(Shell.Find(Shell.Game + "UI/TopBar/" + player).GetComponent<TMPro.TMP_Text>().text);

		[Fact]
		public void AgainstTheComputerItDrawsBluesLinesTakesTheBoxesGivenAwayAndTheBoxesAreCounted()
		{
			Shell.Start("dotsBoxes", "Play");
			game = DotsBoxesController.instance;
			BoardLine[] lines = Shell.Find(Board + "H0_0").transform.parent.GetComponentsInChildren<BoardLine>();
			int taps = 0;
			while (!game.gameWon)
			{
				// The user gives a box away (its third side, closing none) when they can, else draws the first line left;
				// then the computer plays its turn.
				List<BoardLine> left = lines.Where(line => !line.IsCompleted).ToList();
				BoardLine giving = left.FirstOrDefault(line => Sides(line, 2) && !Sides(line, 3));
				// The boxes being given away are noted before the tap, so that they can be checked
				// once the computer has played.
				List<BoardBox> given = giving?.BoxConnections.FindAll(box => box.NumberOfLinesCompleted == 2) ?? new List<BoardBox>();
				Shell.Tap(Board + (giving ?? left[0]).name, 0f);
				taps++;
				// Waits in half-second steps, for at most 20 seconds, until the user may tap again
				// or the game is over.
				for (int i = 0; i < 40 && !game.canTap && !game.gameWon; i++)
					PlayerLoop.Run(0.5f);
				// Each box the user gave away has been closed by the time control comes back.
				Assert.All(given, box => Assert.True(box.IsCompleted));
			}
			PlayerLoop.Run(3f);

			OfflineGamesGameView shell = OfflineGamesGameView.instance;
			// Each user tap drew exactly one line, and all of the other lines are in the shell's
			// blue colour.
			Assert.Equal(40 - taps, lines.Count(line => line.GetComponent<SpriteRenderer>().color == shell.blueColor));
			int you = Score("ScorePvE/You"), other = Score("ScorePvE/Other");
			// All 16 boxes were shared out between the two scores.
			Assert.Equal(16, you + other);
			// Boxes filled with the blue background match Other's score.
			Assert.Equal(other, lines[0].transform.parent.GetComponentsInChildren<BoardBox>().Count(box => box.GetComponent<SpriteRenderer>().color == shell.blueBackgroundColor));
			Assert.True(Shell.Find(Shell.Game + "UI/" + (you > other ? "Victory" : you < other ? "Defeat" : "Draw")).activeSelf);
		}

		[Fact]
		public void WithAutocompleteTheGameDrawsTheLastLinesThatEachCloseABox()
		{
			Shell.Start("dotsBoxes", "Settings");
			// Switches Autocomplete on in the settings popup, closes it, then starts a game
			// against a friend.
			Shell.Tap("Main/Canvas/SafeArea/Popups/[Spawned] SettingsMiniGamePopupView/Window/DotsBoxes/Autocomplete", 0.5f);
			Shell.Tap("Main/Canvas/SafeArea/Popups/[Spawned] SettingsMiniGamePopupView/Window/Close", 1f);
			Shell.Tap("Main/Canvas/SafeArea/Popups/[Spawned] GameModeAndDifficultyPopupView/Window/VsFriend", 2f);
			game = DotsBoxesController.instance;

			// Every horizontal line and every other vertical one: each box has three sides, and no line closed one.
			for (int row = 0; row <= 4; row++)
				for (int column = 0; column < 4; column++)
					Shell.Tap(Board + "H" + row + "_" + column, 0f);
			for (int row = 0; row < 4; row++)
				foreach (int column in new[] { 0, 2, 4 })
					Shell.Tap(Board + "V" + row + "_" + column, 0f);
			// 32 lines are drawn and no box is closed, which leaves only columns 1 and 3 of the
			// verticals.
			Assert.Equal((0L, 0L), Scores);
			// Five seconds let autocomplete draw the remaining lines without any taps.
			PlayerLoop.Run(5f);

			// Red, to move, was given the eight lines left, each closing two boxes.
			Assert.Equal((16L, 0L), Scores);
			Assert.True(game.gameWon);
			Assert.True(Shell.Find(Shell.Game + "UI/VictoryRed").activeSelf);
		}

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
			// Draws V2_0 to V2_4 and then V3_0 to V3_4; for example, i = 7 gives "V3_2".
			Draw(Enumerable.Range(0, 10).Select(i => "V" + (2 + i / 5) + "_" + i % 5).ToArray());
			PlayerLoop.Run(1f);

			// Red took rows 0, 1 and 3 (12 boxes) and Blue took row 2 (4 boxes).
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
			// view.turns logs each turn that begins: Red at the start, then a switch after each
			// line that closes nothing, and no entry when Blue's V0_1 closes Box0_0.
			Assert.Equal(new[] { Player.Red, Player.Blue, Player.Red, Player.Blue }, view.turns);
			Draw("H4_3");
			// Blue moves again after its box and then hands the turn to Red.
			Assert.Equal(Player.Red, view.turns.Last());
		}

		[Fact]
		public void OneLineClosingTwoBoxesTakesBoth()
		{
			StartGame();

			Draw("H0_0", "H1_0", "V0_0", "H0_1", "H1_1", "V0_2", "V0_1");

			Assert.Equal((2L, 0L), Scores);
			// One starting entry plus the six lines that closed nothing; the seventh line closes
			// two boxes for Red and adds no entry.
			Assert.Equal(7, view.turns.Count);
			Assert.Equal(Player.Red, view.turns.Last());
		}

		[Fact]
		public void ALineIsDrawnOnlyOnce()
		{
			StartGame();

			Draw("H0_0", "H0_0");

			// The repeated tap adds no turn, so the line wasn't drawn a second time.
			Assert.Equal(new[] { Player.Red, Player.Blue }, view.turns);
		}
	}
}
