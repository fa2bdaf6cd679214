using UnityEngine;

/// <summary>
/// What 2048 reads on the scene's game manager: the total score, its sound source and the roots
/// its pools and toasts live under.
/// </summary>
public partial class GameManager
{
	public static long score;

	public AudioSource soundSource;
	public Transform blocksRootPool;
	public Transform particlesRootPool;
	public Transform uiPool;

	public static GameManager i => Istanza;

	/// <summary>
	/// The localised text of the key.
	/// </summary>
	public static string ReplaceAllButtons(string key)
	{
		string text = I2.Loc.ScriptLocalization.Get(key);
		return string.IsNullOrEmpty(text) ? key : text;
	}
}
