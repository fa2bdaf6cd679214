using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CalveNor.Tests
{
	/// <summary>A game started as a new user starts it: the app from Loader, the terms accepted, the game's banner, Play.</summary>
	static class GamesFromMenu
	{
		// An object by its path from a scene root, as the host finds it.
		internal static GameObject Find(string path)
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

		internal static string Text(string path) => Find(path).GetComponent<TMPro.TMP_Text>().text;

		// Returns the game's object under Main/Game/Container, right after the tap on Play; a slider offset other than
		// zero first drags the popup's difficulty slider by that much (left for easier, right for harder).
		internal static GameObject Start(string id, float slider = 0f)
		{
			SceneManager.LoadScene("Loader");
			PlayerLoop.Run(2f);
			foreach (string path in new[] { "Loader/Canvas/SafeArea/Popups/[Spawned] TermsPopupView/Window/Accept", "Main/Canvas/GamesList/Window/List/Content/" + id })
			{
				HostInput.Tap(Find(path));
				PlayerLoop.Run(0.5f);
			}
			string popup = "Main/Canvas/SafeArea/Popups/[Spawned] GameDifficultyPopupView/Window/";
			GameObject handle = Find(popup + "Difficulty/Slider");
			if (slider != 0f)
				HostInput.Drag(handle, handle.transform.position + Vector3.right * slider);
			HostInput.Tap(Find(popup + "Play"));
			return Find("Main/Game/Container/" + id + "(Clone)");
		}
	}
}
