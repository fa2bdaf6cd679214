/*
 * Hangman is built from its prefab with its difficulty set through reflection, played by tapping
 * its on-screen keys, and checked against its private fields: the word, the drawing stage and the
 * right and wrong guess sets. Each test calls Start first. Tap runs one frame after each key, so
 * the game has handled the tap before the test reads its state. Hard opens at stage 2 and each new
 * wrong letter adds one, while Easy opens at stage 0 with two wrong letters and one right letter
 * already given.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalveNor.Games.Hangman;
using CalveNor.Shared.NPlayers;
using TMPro;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>Hangman from its prefab (easy, unless a test sets otherwise), played by taps on its keyboard.</summary>
	public class HangmanTests : Sandbox
	{
		GameObject game;
		Hangman hangman;

		/// <summary>
		/// Each test instance first builds the player loop with an Audio object whose AudioManager
		/// has four channels; the game itself is only created in Start.
		/// </summary>
		public HangmanTests()
		{
			PlayerLoop.Build(() => new GameObject("Audio").AddComponent<AudioManager>().numeroCanali = 4);
		}

		void Start(Difficulty difficulty = Difficulty.Easy)
		{
			GameObject prefab = Resources.Load<GameObject>("Games/hangman");
			game = Object.Instantiate(prefab);
			hangman = game.GetComponent<Hangman>();
			// Unity runs a component's Start on the first frame after Instantiate, so the
			// difficulty is written before PlayerLoop.Frame and the game's setup sees it.
			typeof(LevelController).GetField("difficultySetting", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(hangman, difficulty);
			PlayerLoop.Frame();
		}

		// The hidden word and the guesses, from the game (the player can't see the word; the test needs it to play).
		T Field<T>(string name) => (T)typeof(Hangman).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(hangman);
		string Word => Field<string>("word");
		int Stage => Field<int>("stageN");
		HashSet<char> Correct => Field<HashSet<char>>("correctGuesses");
		HashSet<char> Wrong => Field<HashSet<char>>("incorrectGuesses");

		void Tap(char letter)
		{
			HostInput.Tap(game.transform.Find("Keyboard/" + letter).gameObject);
			PlayerLoop.Frame();
		}

		/// <summary>
		/// Joins the text of Row/Tile0 to Row/Tile(n-1), one tile per letter of the word, so it
		/// equals Word only when every tile shows its letter.
		/// </summary>
		string Shown => string.Concat(Enumerable.Range(0, Word.Length).Select(i => game.transform.Find("Row/Tile" + i + "/Text").GetComponent<TextMeshProUGUI>().text));

		/// <summary>
		/// Scans A to Z and returns the first letter that is neither in the word nor already a
		/// wrong guess; for the word CAT with no wrong guesses that is B. First throws if no such
		/// letter is left.
		/// </summary>
		char UnguessedWrongLetter => Enumerable.Range('A', 26).Select(c => (char)c).First(c => !Word.Contains(c) && !Wrong.Contains(c));

		[Fact]
		public void GuessingEveryLetterWinsAfterAHint()
		{
			Start();
			// One wrong letter goes in before the hint, and the loop below then taps only the
			// letters still missing.
			Tap(UnguessedWrongLetter);
			HostInput.Tap(game.transform.Find("Hint").gameObject);
			PlayerLoop.Frame();
			// ToList fixes the letter list right after the hint, so letters the hint already
			// revealed are not tapped.
			foreach (char c in Word.Distinct().Where(c => !Correct.Contains(c)).ToList())
				Tap(c);

			Assert.True(hangman.ended);
			Assert.True(hangman.gameWon);
			Assert.Equal(Word, Shown);
			Assert.True(game.transform.Find("PopupWin").gameObject.activeSelf);
			Assert.Equal(1, Field<int>("hintsUsed"));
			// State is a non-public property; succeeded equal to 1 shows the win was counted in
			// the game's saved state.
			Hangman.StateForDiff state = (Hangman.StateForDiff)typeof(Hangman).GetProperty("State", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(hangman);
			Assert.Equal(1, state.succeeded);
		}

		[Fact]
		public void ARightLetterShowsAndAWrongOneAdvancesTheDrawing()
		{
			Start(Difficulty.Hard);
			char right = Word[0];
			Tap(right);
			Assert.Contains(right.ToString(), Shown);
			// On Hard a right letter leaves the stage at its starting value of 2.
			Assert.Equal(2, Stage);

			Tap(UnguessedWrongLetter);
			Assert.Equal(3, Stage);
			Assert.True(game.transform.Find("Stages/Stage3").gameObject.activeSelf);
		}

		[Fact]
		public void TheKeysStayVisibleAndARightOneKeepsItsLetter()
		{
			Start(Difficulty.Hard);
			char right = Word[0];
			Tap(right);

			Assert.NotEqual(0f, game.transform.Find("Keyboard/" + right + "/Text").GetComponent<TextMeshProUGUI>().color.a);
			Assert.NotEqual(0f, game.transform.Find("Keyboard/" + UnguessedWrongLetter + "/Text").GetComponent<TextMeshProUGUI>().color.a);
		}

		[Fact]
		public void TheSameLetterTwiceCountsOnce()
		{
			Start(Difficulty.Hard);
			char wrong = UnguessedWrongLetter;
			Tap(wrong);
			Tap(wrong);

			Assert.Equal(3, Stage);
			Assert.Single(Wrong);
		}

		[Fact]
		public void TheLastStageLosesAndShowsTheWord()
		{
			Start(Difficulty.Hard);
			// Starting from stage 2 on Hard, four wrong letters reach the last stage, 6, and end
			// the game.
			while (!hangman.ended)
				Tap(UnguessedWrongLetter);

			Assert.False(hangman.gameWon);
			Assert.Equal(6, Stage);
			Assert.Equal(Word, Shown);
			Assert.True(game.transform.Find("PopupLose").gameObject.activeSelf);
		}

		[Fact]
		public void EasyGivesTwoWrongLettersAndOneRightOne()
		{
			Start(Difficulty.Easy);

			Assert.Equal(2, Wrong.Count);
			Assert.Single(Correct);
			Assert.Equal(0, Stage);
			// A wrong letter given at the start shows its key's Strike child.
			Assert.True(game.transform.Find("Keyboard/" + Wrong.First() + "/Strike").gameObject.activeSelf);
		}
	}
}
