// Stand-in for Texture2D's image encoding, resizing and filtered reads: the bytes hold the size and the RGBA pixels.
using System;
using System.IO;

namespace UnityEngine
{
	public partial class Texture2D
	{
		/// <summary>
		/// Unlike Unity, which writes real PNG data, this writes the width, the height and then raw
		/// RGBA bytes. LoadImage reads back only that layout.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			using (MemoryStream stream = new MemoryStream())
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				writer.Write(width);
				writer.Write(height);
				foreach (Color c in Pixels)
				{
					Color32 c32 = c;
					writer.Write(new[] { c32.r, c32.g, c32.b, c32.a });
				}
				writer.Flush();
				return stream.ToArray();
			}
		}

		public bool LoadImage(byte[] data)
		{
			using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
			{
				Reinitialize(reader.ReadInt32(), reader.ReadInt32());
				Color[] pixels = Pixels;
				for (int i = 0; i < pixels.Length; i++)
				{
					byte[] rgba = reader.ReadBytes(4);
					pixels[i] = new Color32(rgba[0], rgba[1], rgba[2], rgba[3]);
				}
				return true;
			}
		}

		public bool Reinitialize(int width, int height)
		{
			this.width = width;
			this.height = height;
			return true;
		}

		// Bilinear read at (u, v) in 0..1, clamped to the edges.
		public Color GetPixelBilinear(float u, float v)
		{
			float x = Mathf.Clamp(u * width - 0.5f, 0, width - 1), y = Mathf.Clamp(v * height - 0.5f, 0, height - 1);
			int x0 = (int)x, y0 = (int)y, x1 = Math.Min(x0 + 1, width - 1), y1 = Math.Min(y0 + 1, height - 1);
			Color[] p = Pixels;
			Color bottom = Color.Lerp(p[y0 * width + x0], p[y0 * width + x1], x - x0);
			Color top = Color.Lerp(p[y1 * width + x0], p[y1 * width + x1], x - x0);
			return Color.Lerp(bottom, top, y - y0);
		}
	}
}
