using UnityEngine;

/// <summary>
/// An axis. The local directions (Up, Right, Forward) and the position axes name the same three
/// axes, so they share their values.
/// </summary>
public enum Asse
{
	X,
	Y,
	Z,
	Right = X,
	Up = Y,
	Forward = Z,
	PosizioneX = X,
	PosizioneY = Y,
	PosizioneZ = Z
}

public static class AsseExtensionMethod
{
	/// <summary>
	/// The unit vector of the axis, e.g. Y gives (0, 1, 0).
	/// </summary>
	public static Vector3 ottieniValori(this Asse asse)
	{
		switch (asse)
		{
			case Asse.X: return Vector3.right;
			case Asse.Y: return Vector3.up;
			default: return Vector3.forward;
		}
	}
}
