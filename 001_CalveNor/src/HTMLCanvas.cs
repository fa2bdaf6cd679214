using UnityEngine;

/// <summary>
/// The page's canvas around the game: asked to play a clip by URL when the game's video cannot.
/// </summary>
public class HTMLCanvas : MonoBehaviour
{
	public int clipAggiunte;

	public void AddManualClipByUrlOnEnd()
	{
		clipAggiunte++;
	}
}
