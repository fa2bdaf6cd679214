/*
 * Drives the settings popups only through taps on scene paths, starting each test from the Loader
 * and accepting the terms to reach the menu. It then checks what each tap leaves behind: static
 * flags, PlayerPrefs keys, audio volume, frame rate, active objects, and a private field of a
 * started game. Every Tap runs half a second of frames, so a popup opened or closed by one tap is
 * in place before the next path is looked up.
 */
using System.Reflection;
using CalveNor.OfflineGames.Main;
using CalveNor.SyviRex;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>The settings popups, reached by taps from the menu and from a game's popup.</summary>
	public class SettingsTests : Sandbox
	{
		/// <summary>
		/// Prefix shared by the popups spawned under the Main canvas; a popup's view name and its
		/// inner path are appended to it.
		/// </summary>
		const string Popups = "Main/Canvas/SafeArea/Popups/[Spawned] ";

		static void Tap(string path)
		{
			HostInput.Tap(GamesFromMenu.Find(path));
			PlayerLoop.Run(0.5f);
		}

		/// <summary>
		/// Two seconds of frames let the Loader scene finish starting before the terms popup's
		/// Accept is tapped, which leads on to the Main scene with the games list.
		/// </summary>
		static void Menu()
		{
			SceneManager.LoadScene("Loader");
			PlayerLoop.Run(2f);
			Tap("Loader/Canvas/SafeArea/Popups/[Spawned] TermsPopupView/Window/Accept");
		}

		[Fact]
		public void TheMenusSettingsStoreDarkModeVolumeAndFrameRate()
		{
			Menu();
			string window = Popups + "SettingsPopupView/Window/";
			// Opened a second time, it still listens to its switches.
			Tap("Main/Canvas/GamesList/Window/Settings");
			Tap(window + "Close");
			Tap("Main/Canvas/GamesList/Window/Settings");
			// The finally turns dark mode back off on the settings singleton, so it is not left on
			// when an assert in the block fails.
			try
			{
				Tap(window + "DarkMode");
				Assert.True(MMS_DarkMode.darkMode);
				Assert.Equal(1, PlayerPrefs.GetInt("JF_MD_DARK_MODE"));
				Assert.True(GamesFromMenu.Find(window + "Dark").activeSelf);
			}
			finally
			{
				SyviRexUserSettings.Instance.DarkModeEnabled = false;
			}
			// A tap in a slider's middle: half the volume, the frame rate halfway from 15 to the screen's 60.
			Tap(window + "Volume");
			Tap(window + "FrameRate");
			Assert.Equal(0.5f, AudioListener.volume);
			// Halfway from 15 to 60 is 37.5, which the frame-rate slider stores as 38.
			Assert.Equal(38, Application.targetFrameRate);
			Assert.Equal("0.5", PlayerPrefs.GetString("SettingsManager.volume"));
		}

		[Fact]
		public void ForcedTakesTurnedOnInCheckersSettingsReachTheGame()
		{
			Menu();
			Tap("Main/Canvas/GamesList/Window/List/Content/dama");
			Tap(Popups + "GameModeAndDifficultyPopupView/Window/Settings");
			Assert.Equal("Checkers", GamesFromMenu.Text(Popups + "SettingsMiniGamePopupView/Window/Title"));
			Assert.False(GamesFromMenu.Find(Popups + "SettingsMiniGamePopupView/Window/Ludo").activeSelf);
			Tap(Popups + "SettingsMiniGamePopupView/Window/Checkers/TakesForced");
			Tap(Popups + "SettingsMiniGamePopupView/Window/Close");
			Tap(Popups + "GameModeAndDifficultyPopupView/Window/VsFriend");
			GameObject game = GamesFromMenu.Find("Main/Game/Container/dama(Clone)");
			CalveNor.TwoPlayers.Dama.ControllerDama controller = game.GetComponent<CalveNor.TwoPlayers.Dama.ControllerDama>();
			// Reads the controller's non-public takesForced field through reflection, showing that
			// the switch tapped in the popup reached the game started afterwards.
			Assert.True((bool)typeof(CalveNor.TwoPlayers.Dama.ControllerDama).GetField("takesForced", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller));
		}

		[Fact]
		public void RestoreAsksTheStoreWhichOwnsNothingAndResetConsentHidesItsButton()
		{
			Menu();
			Tap("Main/Canvas/GamesList/Window/Settings");
			string window = Popups + "SettingsPopupView/Window/";
			Assert.False(GamesFromMenu.Find(window + "Ump").activeSelf);
			Assert.True(GamesFromMenu.Find(window + "RestorePurchases").activeSelf);
			Tap(window + "RestorePurchases");
			// The restore finds nothing owned, so the remove-ads model stays unpurchased.
			Assert.False(CalveNor.Shared.Models.RemoveAds.instance.purchased);
			Tap(window + "ResetConsent");
			// After the tap the ResetConsent button hides itself.
			Assert.False(GamesFromMenu.Find(window + "ResetConsent").activeSelf);
		}
	}
}
