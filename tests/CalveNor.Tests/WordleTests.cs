/*
 * Plays the Wordle prefab by tapping its keyboard keys and Enter, then checks tile and key colours
 * against Style. The hidden word is read, and set to CRANE where a case needs it, through the
 * game's private state field by reflection. Saving is tested by calling OnAboutToExit, destroying
 * the game and instantiating a fresh prefab, whose restored rows and keys are then read.
 */
using System.Reflection;
using CalveNor.Games.Wordle;
using CalveNor.SyviRex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>Wordle from its prefab, played by taps on its keyboard.</summary>
	public class WordleTests : Sandbox
	{
		readonly GameObject game;
		readonly Wordle wordle;

		public WordleTests()
		{
			// The audio manager is built with numeroCanali set to 4 before the game is created.
			PlayerLoop.Build(() => new GameObject("Audio").AddComponent<AudioManager>().numeroCanali = 4);
			game = Object.Instantiate(Resources.Load<GameObject>("Games/wordle"));
			wordle = game.GetComponent<Wordle>();
			PlayerLoop.Frame();
		}

		// The hidden word lives in the game's state (the player can't see it; the test needs it to play).
		Wordle.StateForDiff State
		{
			get
			{
				// Reads the non-public instance field "state" as a GameState of StateForDiff and
				// returns its inner state.
				object gameState = typeof(Wordle).GetField("state", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wordle);
				return ((GameState<Wordle.StateForDiff>)gameState).state;
			}
		}

		void Type(string word, float seconds = 2f)
		{
			foreach (char c in word)
				HostInput.Tap(game.transform.Find("Keyboard/" + c).gameObject);
			HostInput.Tap(game.transform.Find("Keyboard/Enter").gameObject);
			// After Enter, the test waits a number of seconds, 2 by default, so the row is checked
			// and coloured before anything is asserted.
			PlayerLoop.Run(seconds);
		}

		Color Fill(int row, int column) => game.transform.Find("Rows/Row" + row + "/Tile" + column).GetComponent<Image>().color;

		string Letter(int row, int column) => game.transform.Find("Rows/Row" + row + "/Tile" + column + "/Text").GetComponent<TextMeshProUGUI>().text;

		[Fact]
		public void GuessingTheWordInTwoRowsWins()
		{
			string word = State.word;
			// The first guess never matches the word, so the win always comes on row 1.
			Type(word == "ABOUT" ? "ALERT" : "ABOUT");
			Type(word);
			PlayerLoop.Run(5f);

			Assert.Equal(1, State.succeeded);
			Assert.True(State.gameIsFinished);
			Assert.True(wordle.gameWon);
			for (int c = 0; c < 5; c++)
				Assert.Equal(Style.Correct, Fill(1, c));
			Assert.Contains(word[0].ToString(), Letter(1, 0));
		}

		[Fact]
		public void RepeatedLettersAreColouredOnlyAsOftenAsTheWordHasThem()
		{
			State.word = "CRANE";
			Type("EERIE");

			Assert.Equal(Style.Incorrect, Fill(0, 0));
			Assert.Equal(Style.Incorrect, Fill(0, 1));
			Assert.Equal(Style.PartiallyCorrect, Fill(0, 2));
			Assert.Equal(Style.Incorrect, Fill(0, 3));
			Assert.Equal(Style.Correct, Fill(0, 4));
			Assert.Equal(Style.Correct, game.transform.Find("Keyboard/E").GetComponent<Image>().color);
		}

		[Fact]
		public void AKeyFoundInPlaceKeepsItsColourWhenARestoredLaterRowHasItElsewhere()
		{
			State.word = "CRANE";
			Type("SLATE");
			// In SLATE the E is in place, so key E turns Correct; in BEACH the E sits at index 1,
			// so that tile is PartiallyCorrect.
			Type("BEACH");
			wordle.OnAboutToExit();
			Object.Destroy(game);
			PlayerLoop.Frame();

			GameObject again = Object.Instantiate(Resources.Load<GameObject>("Games/wordle"));
			PlayerLoop.Run(3f);

			Assert.Equal(Style.PartiallyCorrect, again.transform.Find("Rows/Row1/Tile1").GetComponent<Image>().color);
			Assert.Equal(Style.Correct, again.transform.Find("Keyboard/E").GetComponent<Image>().color);
		}

		[Fact]
		public void AnUnknownWordIsRefused()
		{
			State.word = "CRANE";
			// The short wait still shows the refusal; the letters stay typed, without colouring,
			// and no failure is counted.
			Type("QQQQQ", 0.5f);

			Assert.True(game.transform.Find("Not In Word List").gameObject.activeSelf);
			Assert.Equal("Q", Letter(0, 0));
			Assert.NotEqual(Style.Incorrect, Fill(0, 0));
			Assert.Equal(0, State.failed);
		}

		[Fact]
		public void LeavingSavesTheBoardAndComingBackRestoresIt()
		{
			State.word = "CRANE";
			Type("ABOUT");
			// C is typed without Enter, so row 1 holds an unsent letter that must survive the
			// restore.
			HostInput.Tap(game.transform.Find("Keyboard/C").gameObject);
			wordle.OnAboutToExit();
			Object.Destroy(game);
			PlayerLoop.Frame();

			GameObject again = Object.Instantiate(Resources.Load<GameObject>("Games/wordle"));
			PlayerLoop.Run(3f);

			// Row 0's text carries white colour tags, which are stripped before comparing; A sits
			// at index 2 in CRANE, so it is PartiallyCorrect.
			Assert.Equal("A", again.transform.Find("Rows/Row0/Tile0/Text").GetComponent<TextMeshProUGUI>().text.Replace("<color=#FFFFFF>", "").Replace("</color>", ""));
			Assert.Equal(Style.PartiallyCorrect, again.transform.Find("Rows/Row0/Tile0").GetComponent<Image>().color);
			Assert.Equal("C", again.transform.Find("Rows/Row1/Tile0/Text").GetComponent<TextMeshProUGUI>().text);
		}

		[Fact]
		public void SixWrongRowsLose()
		{
			State.word = "CRANE";
			foreach (string guess in new[] { "ABOUT", "ALERT", "BEACH", "CIGAR", "DRINK", "EAGLE" })
				Type(guess);

			// Six guesses, none of them CRANE, count one failed game.
			Assert.Equal(1, State.failed);
			Assert.True(wordle.ended);
			Assert.False(wordle.gameWon);
		}
	}
}
