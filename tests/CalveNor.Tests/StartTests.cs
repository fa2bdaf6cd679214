using System.Linq;
using CalveNor.OfflineGames.Main;
using CalveNor.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>The start as a user goes through it: Loader, consent, the menu, a game and back.</summary>
	public class StartTests : Sandbox
	{
		const string Accept = "Loader/Canvas/SafeArea/Popups/[Spawned] TermsPopupView/Window/Accept";
		const string Banners = "Main/Canvas/GamesList/Window/List/Content/";

		// An object by its path from a scene root, as the host finds it.
		static GameObject Find(string path)
		{
			string[] parts = path.Split('/', 2);
			for (int i = 0; i < SceneManager.sceneCount; i++)
				foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects().Where(r => r.name == parts[0]))
				{
					Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
					if (t != null)
						return t.gameObject;
				}
			return null;
		}

		static void Tap(string path)
		{
			HostInput.Tap(Find(path));
			PlayerLoop.Run(0.5f);
		}

		// The app starts as a built one does.
		static void Launch()
		{
			SceneManager.LoadScene("Loader");
			PlayerLoop.Run(2f);
		}

		[Fact]
		public void ANewUserAcceptsTheTermsPlaysAGameFromTheMenuAndComesBack()
		{
			Launch();
			Assert.Null(Find("Main"));
			Tap(Accept);
			Assert.True(GamesListPopupView.instance.isOpen);
			Assert.Equal(GameInfos.Ids.Count() + 2, Find(Banners.TrimEnd('/')).transform.childCount);

			// A two-player game asks who plays: a friend, on this device.
			Tap(Banners + "connect4");
			Tap("Main/Canvas/SafeArea/Popups/[Spawned] GameModeAndDifficultyPopupView/Window/VsFriend");
			Assert.False(GamesListPopupView.instance.isOpen);
			Tap("Main/Game/Container/connect4(Clone)/InputBoard/Column3");

			// The game under way, closing asks first.
			Tap("Main/Game/UI/TopBar/Close");
			Assert.Equal(1f, Find("Main/Game/UI/ConfirmClose").GetComponent<CanvasGroup>().alpha);
			Tap("Main/Game/UI/ConfirmClose/Window/Yes");
			Assert.Equal(0, Find("Main/Game/Container").transform.childCount);
			Assert.True(GamesListPopupView.instance.isOpen);
		}

		// What Minesweeper's board shows, cell by cell, and its mine counter.
		static string Shown(GameObject game) => MinesweeperTests.Shown(game) + " " + game.transform.Find("UI/MinesRemaining").GetComponent<TMPro.TMP_Text>().text;

		[Fact]
		public void AGameInPlayWhenTheAppEndsComesBackAsItWasLeft()
		{
			GameObject game = GamesFromMenu.Start("minesweeper");
			PlayerLoop.Run(1f);
			HostInput.Tap(game.transform.Find("Cells/4_4").gameObject);
			HostInput.Tap(game.transform.Find("UI/Flag").gameObject);
			HostInput.Tap(game.transform.Find("Cells").Cast<Transform>().First(c => c.GetComponent<TMPro.TextMeshPro>().text == "").gameObject);
			PlayerLoop.Run(2f);
			string shown = Shown(game);
			Assert.EndsWith(" 39/40", shown);

			// The app's end reaches the game view as a pause, which the game keeps its board on.
			Application.Quit();
			PlayerLoop.Reset();
			Launch();
			Tap(Banners + "minesweeper");
			Tap("Main/Canvas/SafeArea/Popups/[Spawned] GameDifficultyPopupView/Window/Play");
			Assert.Equal(shown, Shown(Find("Main/Game/Container/minesweeper(Clone)")));
		}

		[Fact]
		public void ASecondRunStartsWithConsentGivenAndFavouritesFirst()
		{
			Launch();
			Tap(Accept);
			Tap(Banners + "sudoku/Favourite");

			PlayerLoop.Reset();
			Launch();
			Assert.Null(Find(Accept));
			Assert.True(GamesListPopupView.instance.isOpen);
			Transform first = Find(Banners.TrimEnd('/')).transform.GetChild(0);
			Assert.Equal("sudoku", first.name);
			Assert.True(first.Find("Favourite/Badge").gameObject.activeSelf);
		}
	}
}
