// Stand-in for UnityEngine's textures, render textures, Graphics.Blit and GL.Clear: pixels live in a plain Color array.
using System;
using System.Linq;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
	public partial class Texture
	{
		Color[] pixelData;

		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }

		internal Color[] Pixels
		{
			get
			{
				if (pixelData == null || pixelData.Length != width * height)
					pixelData = new Color[width * height];
				return pixelData;
			}
		}

		internal void CopyFrom(Texture source)
		{
			Color[] src = source.Pixels, dst = Pixels;
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					dst[y * width + x] = src[y * source.height / height * source.width + x * source.width / width];
		}
	}

	public partial class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
		{
			format = textureFormat;
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, int mipCount, bool linear) : this(width, height)
		{
			format = textureFormat;
		}

		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

		public Color[] GetPixels() => (Color[])Pixels.Clone();
		public Color32[] GetPixels32() => Pixels.Select(c => (Color32)c).ToArray();
		public void SetPixels(Color[] colors) => Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length));

		/// <summary>
		/// Does nothing here, as pixels live only in the Color array, while Unity uploads the
		/// changes to the GPU.
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			RenderTexture from = RenderTexture.active;
			if (from == null)
				return;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
					if (sx < from.width && sy < from.height && dx < width && dy < height)
						Pixels[dy * width + dx] = from.Pixels[sy * from.width + sx];
				}
		}
	}

	public partial class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}

		public RenderTexture(int width, int height, GraphicsFormat colorFormat, GraphicsFormat depthStencilFormat)
		{
			this.width = width;
			this.height = height;
			graphicsFormat = colorFormat;
		}

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public GraphicsFormat graphicsFormat { get; set; }

		public bool Create() => true;

		public void Release()
		{
		}

		/// <summary>
		/// Allocates a new texture on each call, unlike Unity, which reuses textures from a pool.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default)
		{
			return new RenderTexture(width, height, depthBuffer, format, readWrite);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}
	}

	public partial class CustomRenderTexture : RenderTexture
	{
		public CustomRenderTexture(int width, int height, GraphicsFormat colorFormat, GraphicsFormat depthStencilFormat) : base(width, height, colorFormat, depthStencilFormat)
		{
		}

		public CustomRenderTextureUpdateMode initializationMode { get; set; }
		public CustomRenderTextureUpdateMode updateMode { get; set; }
		public Material material { get; set; }
		public bool doubleBuffered { get; set; }

		/// <summary>
		/// Does nothing, so the texture keeps its pixels, unlike Unity, which renders the material
		/// into it.
		/// </summary>
		public void Update(int count = 1)
		{
		}

		public void Initialize()
		{
		}
	}

	public static partial class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
			if (source != null && dest != null)
				dest.CopyFrom(source);
		}
	}

	public static partial class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
		{
			if (clearColor && RenderTexture.active != null)
				Array.Fill(RenderTexture.active.Pixels, backgroundColor);
		}
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2,
		Default = 7,
		ARGBFloat = 11
	}

	public enum RenderTextureReadWrite
	{
		Default,
		Linear,
		sRGB
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp,
		Mirror,
		MirrorOnce
	}

	public enum CustomRenderTextureUpdateMode
	{
		OnLoad,
		Realtime,
		OnDemand
	}
}

namespace UnityEngine.Experimental.Rendering
{
	public enum GraphicsFormat
	{
		None = 0,
		R8G8B8A8_SRGB = 8,
		R8G8B8A8_UNorm = 12
	}
}
