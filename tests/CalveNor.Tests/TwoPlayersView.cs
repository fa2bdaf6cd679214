using CalveNor.Shared.NPlayers;
using QuaroZo.SerializableDictionary;
using UnityEngine;

namespace CalveNor.Tests
{
	/// <summary>The shell's part for a two-player game: Red against Blue (a friend or the CPU), Red starts; counts end screens.</summary>
	internal class TwoPlayersView : GameView
	{
		internal int victoryScreens;

		internal static TwoPlayersView Create(bool againstBot, Difficulty difficulty = Difficulty.Hard)
		{
			GameObject go = new GameObject("View");
			TwoPlayersView view = go.AddComponent<TwoPlayersView>();
			view.playingAgainstBot = againstBot;
			view.difficulty = difficulty;
			view.aimingView = new GameObject("Aiming").AddComponent<AimingView>();
			view.playerStatus = new GameObject("Status").AddComponent<PlayerStatusView>();
			view.playerStatus.icons = new SerializableDictionary<Player, GameObject> { [Player.Red] = new GameObject("Red"), [Player.Blue] = new GameObject("Blue") };
			view.transitionViewController = new GameObject("Transition").AddComponent<TransitionViewController>();
			return view;
		}

		internal override bool IsPlayerPlaying(Player player) => player == Player.Red || player == Player.Blue;
		internal override Player GetNextStartingPlayer() => Player.Red;
		internal override void ChangeTurn(Player player) { }
		internal override void UpdateScore(Player player, double score) { }
		internal override void ShowVictoryScreen() => victoryScreens++;
	}
}

namespace CalveNor.Tests
{
	/// <summary>The app as the host drives it: consent, the menu, a two-player game's mode popup, taps by path.</summary>
	internal static class Shell
	{
		internal const string Game = "Main/Game/";

		internal static GameObject Find(string path)
		{
			string[] parts = path.Split('/', 2);
			foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetSceneByName(parts[0]).GetRootGameObjects())
				if (root.name == parts[0])
					return root.transform.Find(parts[1]).gameObject;
			return null;
		}

		internal static void Tap(string path, float wait)
		{
			HostInput.Tap(Find(path));
			PlayerLoop.Run(wait);
		}

		// Starts the game from its banner, against a friend ("VsFriend") or the computer ("Play").
		internal static void Start(string id, string mode)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("Loader");
			PlayerLoop.Run(2f);
			Tap("Loader/Canvas/SafeArea/Popups/[Spawned] TermsPopupView/Window/Accept", 2f);
			Tap("Main/Canvas/GamesList/Window/List/Content/" + id, 1f);
			Tap("Main/Canvas/SafeArea/Popups/[Spawned] GameModeAndDifficultyPopupView/Window/" + mode, 2f);
		}
	}
}
