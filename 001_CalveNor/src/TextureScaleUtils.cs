using UnityEngine;

public static class TextureScaleUtils
{
	/// <summary>
	/// Resizes the texture to larghezza x altezza, each new pixel sampled bilinearly from the old.
	/// </summary>
	public static void Bilinear(Texture2D texture, int larghezza, int altezza)
	{
		Color[] pixel = new Color[larghezza * altezza];
		for (int y = 0; y < altezza; y++)
		{
			for (int x = 0; x < larghezza; x++)
				pixel[y * larghezza + x] = texture.GetPixelBilinear((x + 0.5f) / larghezza, (y + 0.5f) / altezza);
		}
		texture.Reinitialize(larghezza, altezza);
		texture.SetPixels(pixel);
		texture.Apply();
	}
}
