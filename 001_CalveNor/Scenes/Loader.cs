using UnityEngine.SceneManagement;

namespace CalveNor.Scenes
{
	/// <summary>The first scene, Loader.</summary>
	static class Loader
	{
		static void Register()
		{
			SceneManager.AddBuilder("Loader", Build);
		}

		static void Build()
		{
		}
	}
}
