/*
 * The menu's and the game shell's popups are reached by loading Loader, accepting the terms and
 * tapping along object paths, with half a second of frames after each tap. An open popup has
 * CanvasGroup alpha 1, and a closing one is renamed with the [Closing] prefix and reaches alpha 0.
 * Printed captures what the app writes to the console, so store pages opened and a quit show up as
 * printed lines.
 */
using System;
using System.IO;
using System.Linq;
using CalveNor.Shared.Views;
using CalveNor.TwoPlayers.Sudoku;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>The menu's and the game shell's popups, reached by taps as a new user reaches them.</summary>
	public class PopupsTests : Sandbox
	{
		const string Popups = "Main/Canvas/SafeArea/Popups/[Spawned] ";

		/// <summary>
		/// Paths start at a scene root's name, as GamesFromMenu.Find resolves them.
		/// </summary>
		static GameObject Find(string path) => GamesFromMenu.Find(path);

		static void Tap(string path)
		{
			HostInput.Tap(Find(path));
			PlayerLoop.Run(0.5f);
		}

		// The menu, reached as a new user reaches it.
		static void Menu()
		{
			SceneManager.LoadScene("Loader");
			PlayerLoop.Run(2f);
			Tap("Loader/Canvas/SafeArea/Popups/[Spawned] TermsPopupView/Window/Accept");
		}

		// What the taps print (the pages the stand-in would open).
		static string Printed(Action taps)
		{
			// The console writer is swapped for a StringWriter and restored in finally, so a tap
			// that throws still leaves later output going to the real console.
			TextWriter console = Console.Out;
			StringWriter printed = new StringWriter();
			Console.SetOut(printed);
			try
			{
				taps();
			}
			finally
			{
				Console.SetOut(console);
			}
			return printed.ToString();
		}

		[Fact]
		public void TheTwoPlayerBannerShowsItsHouseAdWhoseStoreButtonOpensTheAppsPage()
		{
			Menu();
			Tap("Main/Canvas/GamesList/Window/List/Content/TwoPlayers");
			string houseAd = Popups + "HouseAdPopupView";
			Assert.Equal(1f, Find(houseAd).GetComponent<CanvasGroup>().alpha);
			Assert.True(Find(houseAd + "/Window/TwoPlayers").activeSelf);
			// Trim drops the line end the console write adds.
			Assert.Equal("open market://details?id=com.calvenor.twoplayers", Printed(() => Tap(houseAd + "/Window/Store")).Trim());
			Tap(houseAd + "/Window/Close");
			Assert.Equal(0f, Find("Main/Canvas/SafeArea/Popups/[Closing] HouseAdPopupView").GetComponent<CanvasGroup>().alpha);
		}

		[Fact]
		public void ShareFromTheMenuSharesTheAppsStorePage()
		{
			Menu();
			Assert.Equal("open market://details?id=com.calvenor.offlinegames", Printed(() => Tap("Main/Canvas/GamesList/Window/Share")).Trim());
		}

		[Fact]
		public void ATermsLinkOpensItsGuidanceAndClosingItReturnsToTheTerms()
		{
			SceneManager.LoadScene("Loader");
			PlayerLoop.Run(2f);
			const string terms = "Loader/Canvas/SafeArea/Popups/[Spawned] TermsPopupView";
			// The California link opens a web view whose body shows its text key; closing it and
			// accepting the terms then opens the games list.
			Tap(terms + "/Window/California");
			const string webView = "Loader/Canvas/SafeArea/Popups/[Spawned] WebViewPopupView";
			Assert.Equal(1f, Find(webView).GetComponent<CanvasGroup>().alpha);
			Assert.Equal("ccpa_guidance", GamesFromMenu.Text(webView + "/Window/Content/Body"));
			Tap(webView + "/Window/Close");
			Tap(terms + "/Window/Accept");
			Assert.True(CalveNor.OfflineGames.Main.GamesListPopupView.instance.isOpen);
		}

		[Fact]
		public void TheBackKeyInAGameAsksToLeave()
		{
			Menu();
			Tap("Main/Canvas/GamesList/Window/List/Content/connect4");
			Tap(Popups + "GameModeAndDifficultyPopupView/Window/VsFriend");
			// One piece is dropped first, so a game is under way when the back key is pressed.
			Tap("Main/Game/Container/connect4(Clone)/InputBoard/Column3");
			HostInput.Key(KeyCode.Escape);
			PlayerLoop.Run(0.5f);
			Assert.Equal(1f, Find("Main/Game/UI/ConfirmClose").GetComponent<CanvasGroup>().alpha);
		}

		[Fact]
		public void TheBackKeyInTheMenuWarnsFirstThenQuits()
		{
			Menu();
			HostInput.Key(KeyCode.Escape);
			PlayerLoop.Run(0.5f);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>(), t => t.text == "Press back again to quit");
			// The first Escape only shows the warning; the second prints quit.
			Assert.Equal("quit", Printed(() => HostInput.Key(KeyCode.Escape)).Trim());
		}

		// Nothing in this app asks for a rating (OfflineGamesRateApp never does); the popup opens as a caller would open it.
		[Fact]
		public void FiveStarsOpenTheAppsStorePage()
		{
			Menu();
			PopupManager.instance.OpenPopup<CalveNor.Shared.Popups.RateAppPopupView>();
			PlayerLoop.Run(0.5f);
			Assert.Equal("open market://details?id=com.calvenor.offlinegames", Printed(() => { Tap(Popups + "RateAppPopupView/Window/Star5"); PlayerLoop.Run(1f); }).Trim());
			Assert.Equal(0f, Find("Main/Canvas/SafeArea/Popups/[Closing] RateAppPopupView").GetComponent<CanvasGroup>().alpha);
		}

		[Fact]
		public void TwoStarsFillTheFirstTwoStars()
		{
			Menu();
			PopupManager.instance.OpenPopup<CalveNor.Shared.Popups.RateAppPopupView>();
			PlayerLoop.Run(0.5f);
			Transform window = Find(Popups + "RateAppPopupView/Window").transform;
			Tap(Popups + "RateAppPopupView/Window/Star2");
			PlayerLoop.Run(1f);
			// Star1 to Star5 are checked in order; tapping Star2 fills just the first two.
			Assert.Equal(new[] { true, true, false, false, false }, Enumerable.Range(1, 5).Select(i => window.Find("Star" + i + "/Full").gameObject.activeSelf));
		}

		[Fact]
		public void RestartAsksFirstThenStartsTheGameAgain()
		{
			SudokuController sudoku = GamesFromMenu.Start("sudoku").GetComponent<SudokuController>();
			PlayerLoop.Run(1f);
			// An empty cell gets its own correct number, so the restart has a move and a filled
			// cell to clear.
			Cell cell = sudoku.Cells.First(c => !c.exists);
			HostInput.Tap(sudoku.transform.Find("Board/" + cell.name).gameObject);
			HostInput.Tap(sudoku.transform.Find("Numbers/" + cell.GetNumericValue).gameObject);
			Tap("Main/Game/UI/TopBar/Restart");
			Assert.Equal(1f, Find("Main/Game/UI/Restart").GetComponent<CanvasGroup>().alpha);
			Tap("Main/Game/UI/Restart/Window/Yes");
			Assert.Equal(0f, Find("Main/Game/UI/Restart").GetComponent<CanvasGroup>().alpha);
			// After Yes no moves remain and no cell outside the given ones is filled.
			Assert.Empty(sudoku.moves);
			Assert.Equal(0, sudoku.Cells.Count(c => c.exists && !c.fixedSkin));
		}

		[Fact]
		public void TheStatisticsShowEachPlayersTimeRoundsAndGamesLeftAndKeepThemAcrossStarts()
		{
			// Tic Tac Toe between friends, Red taking three rounds in a row.
			void Play()
			{
				Tap("Main/Canvas/GamesList/Window/List/Content/tris");
				Tap(Popups + "GameModeAndDifficultyPopupView/Window/VsFriend");
				// The first five taps alternate 0, 3, 1, 4, 2, so the first mover completes the
				// top row 0-1-2. Each later group of six taps ends on 0-1-2 the same way.
				foreach (int cell in new[] { 0, 3, 1, 4, 2, 3, 0, 4, 1, 8, 2, 3, 0, 4, 1, 8, 2 })
				{
					HostInput.Tap(Find("Main/Game/Container/tris(Clone)/Griglia/Cella" + cell));
					PlayerLoop.Run(1f);
				}
				PlayerLoop.Run(3f);
			}
			Menu();
			Play();
			// A game left before its end.
			Tap("Main/Game/UI/GameOverSuccess/PlayAgain");
			// Play again, make one move, then close and confirm, so a game is left before its end.
			Tap("Main/Game/Container/tris(Clone)/Griglia/Cella4");
			Tap("Main/Game/UI/TopBar/Close");
			Tap("Main/Game/UI/ConfirmClose/Window/Yes");
			// The app started again on the same data.
			PlayerLoop.Reset();
			Application.persistentDataPath = Application.persistentDataPath;
			// Resetting the loop and loading Loader again starts the app afresh, and the
			// statistics must keep the first session's rounds.
			SceneManager.LoadScene("Loader");
			PlayerLoop.Run(2f);
			Play();

			// No word was set, so no Report shows.
			Assert.False(Find("Main/Game/UI/GameOverSuccess/Report").activeSelf);
			Tap("Main/Game/UI/GameOverSuccess/Statistics");
			CanvasGroup popup = Find(Popups + "StatisticsPopupView").GetComponent<CanvasGroup>();
			Assert.Equal(1f, popup.alpha);
			Assert.Equal("TIME", GamesFromMenu.Text(Popups + "StatisticsPopupView/Window/Left/Time/Text"));
			// The two columns share one time and differ in their title and in the swapped third
			// and fourth values, 6 and 0.
			Assert.Equal("title_1\n00:00:35\n6\n0\n1", GamesFromMenu.Text(Popups + "StatisticsPopupView/Window/Right/Player1/Text"));
			Assert.Equal("title_2\n00:00:35\n0\n6\n1", GamesFromMenu.Text(Popups + "StatisticsPopupView/Window/Right/Player2/Text"));
			Tap(Popups + "StatisticsPopupView/Window/Ok");
			Assert.Equal(0f, popup.alpha);
		}

		[Fact]
		public void RemoveAdsFromTheMenuAnswersUnpaidSoAdsStayAndThePopupSaysWhy()
		{
			// A store no one has started yet: the app starts it.
			CalveNor.Shared.Store.IapStore._instance = null;
			// The store's static instance is cleared above, so opening Remove Ads makes the app
			// create the store anew.
			Menu();
			Tap("Main/Canvas/GamesList/Window/RemoveAds");
			Tap(Popups + "RemoveAdsPopupView/Window/Buy");
			// The store stand-in answers unpaid.
			Assert.Equal("UserCancelled", GamesFromMenu.Text(Popups + "RemoveAdsPopupView/Window/Price"));
			// A failed purchase puts the reason in the price text, leaves the popup open and does
			// not mark ads as removed.
			Assert.Equal(1f, Find(Popups + "RemoveAdsPopupView").GetComponent<CanvasGroup>().alpha);
			Assert.False(CalveNor.Shared.Models.RemoveAds.instance.purchased);
		}

		[Fact]
		public void AWordShownAtTheEndCanBeReported()
		{
			PlayerLoop.Build(() => new GameObject("Audio").AddComponent<AudioManager>().numeroCanali = 4);
			GameObject game = GamesFromMenu.Start("hangman");
			PlayerLoop.Run(1f);
			// Hangman lost by letters not in its word; the word shown with the report button, as a debug build shows it.
			string word = (string)typeof(CalveNor.Games.Hangman.Hangman).GetField("word", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(game.GetComponent<CalveNor.Games.Hangman.Hangman>());
			// Six letters absent from the word, tapped 0.2 s apart, are enough to lose.
			foreach (char c in Enumerable.Range('A', 26).Select(i => (char)i).Where(l => !word.Contains(l)).Take(6))
			{
				HostInput.Tap(game.transform.Find("Keyboard/" + c).gameObject);
				PlayerLoop.Run(0.2f);
			}
			PlayerLoop.Run(3f);
			((CalveNor.Interop.OfflineGamesGameView)CalveNor.Shared.NPlayers.GameView.instance).SetGameOverFailWord("CAT", "English", true);

			// SetGameOverFailWord above gives the fail screen the word CAT, so Report opens a
			// popup showing it. Reporting then swaps the Report button for ReportDone.
			Tap("Main/Game/UI/GameOverFail/Report");
			Assert.Equal("CAT", GamesFromMenu.Text(Popups + "ReportWordPopupView/Window/Word"));
			Tap(Popups + "ReportWordPopupView/Window/ReportNow");
			Assert.True(Find("Main/Game/UI/GameOverFail/ReportDone").activeSelf);
			Assert.False(Find("Main/Game/UI/GameOverFail/Report").activeSelf);
		}
	}
}
