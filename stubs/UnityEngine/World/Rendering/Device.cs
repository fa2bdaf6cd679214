// Stand-in for UnityEngine.Screen, Resolution, SystemInfo, QualitySettings and Handheld: a fixed 1080x1920 phone.
using System;

namespace UnityEngine
{
	public static partial class Screen
	{
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
		public static float dpi => 440f;
		public static Rect safeArea => new Rect(0f, 0f, width, height);
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool fullScreen { get; set; } = true;

		/// <summary>
		/// Width and height change at once here, while in Unity the new size shows in Screen.width
		/// and Screen.height only from a later frame.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public partial struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public RefreshRate refreshRateRatio => new RefreshRate { numerator = (uint)refreshRate, denominator = 1 };
	}

	public partial struct RefreshRate
	{
		public uint numerator;
		public uint denominator;
		public double value => denominator == 0 ? 0 : (double)numerator / denominator;
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static partial class SystemInfo
	{
		public static string deviceUniqueIdentifier => "00000000000000000000000000000000";
		public static int systemMemorySize => 4096;
		public static string processorType => "Stand-in CPU";
		public static int processorCount => Environment.ProcessorCount;
		public static int graphicsMemorySize => 1024;
		public static string graphicsDeviceName => "None";
		public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
	}

	public static partial class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

	public static partial class Handheld
	{
		/// <summary>
		/// Does nothing here, unlike Unity, which vibrates the device on handheld platforms.
		/// </summary>
		public static void Vibrate()
		{
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum GraphicsDeviceType
	{
		OpenGLES3 = 11,
		Null = 4,
		Vulkan = 21
	}
}
