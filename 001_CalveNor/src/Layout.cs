using UnityEngine;

/// <summary>
/// The layout the game is laid out for: the screen it fills.
/// </summary>
public class Layout
{
	public static Layout layoutUmano = new Layout();

	public Vector2 risoluzione => new Vector2(Screen.width, Screen.height);
}
