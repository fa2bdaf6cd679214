using System.Linq;
using CalveNor.Games.WaterSort;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>Water Sort: tap a bottle, then the one to pour into. Easy level 1 is 0001 1112 2220 - - (bottom first).</summary>
	public class WaterSortTests : Sandbox
	{
		GameObject game;

		static string Contents(BottleController b) => string.Concat(b.bottleColorIds);

		BottleController Bottle(int i) => game.transform.Find("Spots/Spot" + i + "/Bottle(Clone)").GetComponent<BottleController>();

		string Board => string.Join(" ", Enumerable.Range(0, 5).Select(i => Contents(Bottle(i))));

		void Pour(int from, int to)
		{
			HostInput.Tap(Bottle(from).gameObject);
			HostInput.Tap(Bottle(to).gameObject);
			PlayerLoop.Run(2f);
		}

		void Prefab()
		{
			game = Object.Instantiate(Resources.Load<GameObject>("Games/waterSort"));
			PlayerLoop.Run(0.5f);
		}

		[Fact]
		public void LevelSolvedFromTheMenuWithARefusedPourAndAnUndoThenTheNextLevel()
		{
			SceneManager.LoadScene("Loader");
			PlayerLoop.Run(2f);
			HostInput.Tap(GamesFromMenu.Find("Loader/Canvas/SafeArea/Popups/[Spawned] TermsPopupView/Window/Accept"));
			PlayerLoop.Run(0.5f);
			HostInput.Tap(GamesFromMenu.Find("Main/Canvas/GamesList/Window/List/Content/waterSort"));
			PlayerLoop.Run(0.5f);
			string popup = "Main/Canvas/SafeArea/Popups/[Spawned] GameDifficultyPopupView/Window/";
			GameObject slider = GamesFromMenu.Find(popup + "Difficulty/Slider");
			HostInput.Drag(slider, slider.transform.position + Vector3.left * 300f);
			HostInput.Tap(GamesFromMenu.Find(popup + "Play"));
			PlayerLoop.Run(1f);
			game = GamesFromMenu.Find("Main/Game/Container/waterSort(Clone)");
			Assert.Equal("001", GamesFromMenu.Text("Main/Game/UI/TopBar/Level/Text"));
			Pour(0, 1);
			Assert.Equal("0001 1112 2220  ", Board);
			Pour(0, 3);
			Assert.Equal("000 1112 2220 1 ", Board);
			HostInput.Tap(game.transform.Find("Undo").gameObject);
			PlayerLoop.Run(1f);
			Assert.Equal("0001 1112 2220  ", Board);
			Pour(0, 3);
			Pour(1, 4);
			Pour(2, 0);
			Pour(4, 2);
			Pour(3, 1);
			Assert.Equal("0000 1111 2222  ", Board);
			PlayerLoop.Run(2f);
			Assert.True(game.GetComponent<WaterSortController>().gameWon);
			Assert.True(GamesFromMenu.Find("Main/Game/UI/GameOverSuccess").activeSelf);

			HostInput.Tap(GamesFromMenu.Find("Main/Game/UI/GameOverSuccess/PlayAgain"));
			PlayerLoop.Run(2f);
			game = GamesFromMenu.Find("Main/Game/Container/waterSort(Clone)");
			Assert.Equal("002", GamesFromMenu.Text("Main/Game/UI/TopBar/Level/Text"));
			Assert.Equal("1202 1102 1020  ", Board);
		}
	}
}
