namespace CalveNor.NPlayers.Connect4
{
	using System.Collections.Generic;
	using UnityEngine;

	public enum LevelDifficulty
	{
		None,
		Tutorial
	}

	public enum LevelResult
	{
		None,
		Won,
		Draw
	}

	/// <summary>
	/// The player's progress: whether the first tutorial is still to be played, and lines played per difficulty.
	/// </summary>
	public static class Profile
	{
		public static ProfileData Loaded = new ProfileData();

		public static bool IsFirstTutorialEnabled
		{
			get => PlayerPrefs.GetInt("Profile_IsFirstTutorialEnabled", 0) == 1;
			set => PlayerPrefs.SetInt("Profile_IsFirstTutorialEnabled", value ? 1 : 0);
		}

		public class ProfileData
		{
			public Dictionary<int, int> DifficultyLineLevel = new Dictionary<int, int>();
		}
	}

	/// <summary>
	/// Whether a tour overlay (a tutorial hint over the game) is showing.
	/// </summary>
	public static class TourOverlay
	{
		public static bool IsSet;
	}

	public static class November19MathUtilities
	{
		/// <summary>
		/// Puts the orthographic camera at the given centre with the given half height.
		/// </summary>
		public static void SetCenterCameraInstructions(Vector3 centre, float size, Camera camera)
		{
			camera.orthographic = true;
			camera.transform.position = centre;
			camera.orthographicSize = size;
		}
	}
}
