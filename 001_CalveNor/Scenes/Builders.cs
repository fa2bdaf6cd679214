using UnityEngine.SceneManagement;

namespace CalveNor.Scenes
{
	/// <summary>
	/// Registers every scene and prefab builder with the engine stand-in, as a built app's scene list and Resources do.
	/// </summary>
	public static class Builders
	{
		static bool registered;

		public static void RegisterAll()
		{
			if (registered)
				return;
			registered = true;
			SceneManager.AddBuilder("Loader", () => { });
		}
	}
}
