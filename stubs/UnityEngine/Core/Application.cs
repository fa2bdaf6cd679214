// Stand-in for UnityEngine.Application and PlayerPrefs: both live in one folder that the host or a test sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class Application
	{
		static string dataFolder;

		/// <summary>The folder for saved data and preferences; the host or a test sets it.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataFolder == null)
					dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".calvenor");
				Directory.CreateDirectory(dataFolder);
				return dataFolder;
			}
			// Unity's persistentDataPath is read-only; here a set changes the folder and makes
			// PlayerPrefs read their file again from it.
			set
			{
				dataFolder = value;
				PlayerPrefs.Reload();
			}
		}

		public static string dataPath => AppContext.BaseDirectory;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static string temporaryCachePath => Path.GetTempPath();
		/// <summary>
		/// Fixed to Android, where Unity reports the platform the player runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isMobilePlatform => true;
		public static bool isPlaying => true;
		public static bool isFocused => true;
		public static string version => "1.0.0";
		public static string identifier => "com.calvenor.offlinegames";
		public static string productName => "Offline Games";
		public static string companyName => "CalveNor";
		public static string systemLanguageName => "English";
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		/// <summary>
		/// Fixed to no network, where Unity reports the device's connection.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static bool isQuitting { get; internal set; }

		public static event Action quitting;
		public static event Action<bool> focusChanged;
		public static event LogCallback logMessageReceived;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>
		/// Unlike Unity's, this Quit does not end the process.
		/// </summary>
		public static void Quit(int exitCode = 0)
		{
			isQuitting = true;
			// Unity sends OnApplicationQuit to every active behaviour before it quits.
			PlayerLoop.Send("OnApplicationQuit");
			quitting?.Invoke();
			Console.Out.WriteLine("quit");
		}

		/// <summary>
		/// Only writes the address to standard output; nothing is opened.
		/// </summary>
		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("open " + url);
		}
	}

	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian = 18, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
		Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai,
		Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hindi
	}

	public static partial class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		internal static void Reload()
		{
			values = null;
		}

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
				return values;
			}
		}

		/// <summary>
		/// Each set writes the whole file at once, where Unity keeps changes in memory until Save
		/// or quit.
		/// </summary>
		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			Save();
		}

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}
}
