using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.Games.Wordfinder
{
	public enum KeyState
	{
		Normal,
		Disabled,
	}

	/// <summary>
	/// Holds the letter keys of the circle: its JButton children.
	/// </summary>
	public class KeySequencer : MonoBehaviour
	{
	}

	public class KeyListener
	{
		public readonly Action<Key, bool> onTouchEnd;

		public KeyListener(Action<Key, bool> onTouchEnd)
		{
			this.onTouchEnd = onTouchEnd;
		}
	}

	/// <summary>
	/// The letter keys a finger runs over: pressed on a key, each enabled key it passes is selected once, in order;
	/// lifting the finger ends the word and tells the listeners.
	/// </summary>
	public class Keyboard
	{
		public Action<Key, char> letterSetter;
		Key[] keys = new Key[0];
		string letters = "";
		readonly List<Key> selected = new List<Key>();
		readonly List<KeyListener> listeners = new List<KeyListener>();

		/// <summary>
		/// Gives the keys the letters, one each; keys beyond the letters get a space and are hidden.
		/// </summary>
		public void SetLetters(Key[] keys, string letters)
		{
			this.keys = keys;
			this.letters = letters;
			for (int i = 0; i < keys.Length; i++)
			{
				keys[i].keyboard = this;
				letterSetter(keys[i], i < letters.Length ? letters[i] : ' ');
				keys[i].gameObject.SetActive(i < letters.Length);
			}
		}

		public void ForEachKey(Action<Key> action)
		{
			foreach (Key key in keys)
				action(key);
		}

		public void ForEachChar(Action<(Key, char)> action)
		{
			for (int i = 0; i < keys.Length; i++)
				action((keys[i], i < letters.Length ? letters[i] : ' '));
		}

		public void SetStateOfAllKeysAndReset(KeyState state)
		{
			ClearSelections();
			ForEachKey(k => k.state = state);
		}

		public void RemoveAllListeners() => listeners.Clear();

		public void AddListener(KeyListener listener) => listeners.Add(listener);

		public List<Key> SortedSelectedKeys() => selected.ToList();

		public void ClearSelections()
		{
			foreach (Key key in selected)
				key.SetSelected(false);
			selected.Clear();
		}

		public bool AllKeysSelectOrAllKeysNotSelect() => selected.Count == 0 || keys.All(k => selected.Contains(k) || k.state == KeyState.Disabled);

		public void OnTouchBegan(Key key)
		{
			ClearSelections();
			Select(key);
		}

		/// <summary>
		/// The finger is at position: the key under it, if enabled and not taken yet, joins the word.
		/// </summary>
		public void OnTouchMoved(Vector2 position)
		{
			Key key = keys.FirstOrDefault(k => k.gameObject.activeInHierarchy && k.Contains(position));
			if (key != null && !selected.Contains(key))
				Select(key);
		}

		public void OnTouchEnded(Key key)
		{
			foreach (KeyListener listener in listeners.ToList())
				listener.onTouchEnd?.Invoke(key, true);
		}

		void Select(Key key)
		{
			if (key.state == KeyState.Disabled)
				return;
			selected.Add(key);
			key.SetSelected(true);
		}
	}

	/// <summary>
	/// The colours of the word games' tiles and keys.
	/// </summary>
	public class CalculationVariableManager
	{
		public static CalculationVariableManager instance = new CalculationVariableManager();

		public Colourful colourful = new Colourful();

		public class Colourful
		{
			public Color rightColorKey = new Color(0.4f, 0.7f, 0.4f);
			public Color misplacedColorKey = new Color(0.8f, 0.7f, 0.3f);
			public Color wrongColorKey = new Color(0.5f, 0.5f, 0.5f);
			public Color textColor = Color.white;
			public ColorPair emptyColor = new ColorPair { ColorA = new Color(0.15f, 0.15f, 0.2f), ColorB = new Color(0.2f, 0.2f, 0.25f) };
			public Color typedColor = new Color(0.3f, 0.5f, 0.9f);
			public Color wrongColor = new Color(0.5f, 0.5f, 0.5f);
			public Color misplacedColor = new Color(0.8f, 0.7f, 0.3f);
			public Color rightColor = new Color(0.4f, 0.7f, 0.4f);
		}

		public class ColorPair
		{
			public Color ColorA;
			public Color ColorB;
		}
	}

	/// <summary>
	/// Sounds by their Resources path, or as clips.
	/// </summary>
	public static class SoundManager
	{
		public static void Play(string path)
		{
			Play(Resources.Load<AudioClip>(path));
		}

		public static void Play(AudioClip clip)
		{
			if (clip != null)
				clip.Play();
		}
	}

	public static class FileHelpers
	{
		public static string ReadStreamingAssetToString(string path)
		{
			return File.ReadAllText(Path.Combine(Application.streamingAssetsPath, path));
		}
	}

	/// <summary>
	/// Where the word finder's data lives: its word list under StreamingAssets, its levels under Resources.
	/// </summary>
	public static class FSpath
	{
		public const string WordfinderData = "Wordfinder/";
		public const string WordfinderDataResource = "Wordfinder/";
	}

	/// <summary>
	/// The words the game knows.
	/// </summary>
	public static class Filter
	{
		public static List<string> words = new List<string>();
	}

	public static class MiscFunctions
	{
		public static T GetPrefab<T>(string name) where T : Component
		{
			return Resources.Load<GameObject>(name).GetComponent<T>();
		}
	}

	/// <summary>
	/// A toast over the game: a copy of the prefab made in the game's canvas, hidden until shown.
	/// </summary>
	public class SmartToast : MonoBehaviour
	{
		public const string FN = "Wordfinder/DragToast";
		public bool dismissOnTouch = true;

		public SmartToast MakeInGameObjCopy(GameObject parent)
		{
			return Instantiate(gameObject, parent.transform, false).GetComponent<SmartToast>();
		}

		public SmartToast EditLocalPosInside(Vector2 localPos)
		{
			transform.localPosition = localPos;
			return this;
		}

		public SmartToast HideToast()
		{
			gameObject.SetActive(false);
			return this;
		}
	}

	/// <summary>
	/// Cell and key positions on screen: an anchor per crossword cell, and the note each key plays.
	/// </summary>
	public static class UI
	{
		public static GameObject[,] cellAnchors;
		public static KeyMapping[,] keyMappings = { { new KeyMapping { Number = 60 } } };

		public class KeyMapping
		{
			public int Number;
		}
	}

	/// <summary>
	/// A/B test values from remote config; none is set here, so the defaults stay.
	/// </summary>
	public static class AbTests
	{
		public static int debugOverride = -1;
		public static bool isSetToDefault = true;

		public static bool GetFromFirebase(string key, out int value)
		{
			value = 1;
			return false;
		}
	}

	public static class GlobalFastSettingsVars
	{
		public const string PK_WORDFINDER_LEVEL_SET_1_ENG_EASY = "wordfinder_level_set_1_eng_easy";
		public const string PK_WORDFINDER_LEVEL_SET_1_ENG_MEDIUM = "wordfinder_level_set_1_eng_medium";
		public const string PK_WORDFINDER_LEVEL_SET_1_ENG_HARD = "wordfinder_level_set_1_eng_hard";
		public const string PK_WORDFINDER_LEVEL_SET_1_LANG = "wordfinder_level_set_1_lang";
		public const string PK_WORDFINDER_LEVEL_SET_1_INDIA = "wordfinder_level_set_1_india";
		public const string WORDFINDER_TIMER_DELAYINMS = "wordfinder_timer_delayinms";
	}

	/// <summary>
	/// Analytics events: logged, nothing is sent.
	/// </summary>
	public static class AppsFlyerAndFirebaseAnalyticsHelper
	{
		public static void LogEvent(AppEvt evt, params object[] properties)
		{
			Debug.Log("Event " + evt + " " + string.Join(", ", properties));
		}
	}

	public enum AppEvt
	{
		WordFinderLaunch,
		LevelComplete,
		HintButtonPressed,
	}

	public static class FirebasePropertyStr
	{
		public const string TYPE = "type";
		public const string LEVEL = "level";
		public const string WORD_FINDER = "word_finder";
	}

	public class Analytics
	{
		public static Analytics Instance = new Analytics();

		public void LogEvent(string type, Dictionary<string, object> properties)
		{
			Debug.Log("Event " + type + " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)));
		}
	}

	public static class JFAnalytics
	{
		public const string EVENT_TYPE_WORDFINDER = "wordfinder";
		public const string EVENT_TYPE_REPORT_LEVEL_ISSUE = "report_level_issue";
		public const string GAME_TYPE_WORDFINDER = "wordfinder";
	}

	public static class TrackingKeys
	{
		public const string game = "game";
		public const string level = "level";
		public const string resumedLevel = "resumedLevel";
		public const string difficulty = "difficulty";
		public const string difficultyFullString = "difficultyFullString";
		public const string language = "language";
		public const string duration = "duration";
	}

	public static class AnalyticsAndMonitoringKeys
	{
		public const string ScreenNameKey = "screenName";
		public const string LocationKey = "location";
	}

	public static class AnalyticsAndMonitoringScreenName
	{
		public const string WordFinder = "WordFinder";
	}

	public static class AnalyticsAndMonitoringLocation
	{
		public const string WordFinderStart = "WordFinderStart";
	}

	public static class WordfinderExtensions
	{
		public static T AddIfDoesntHave<T>(this GameObject go) where T : Component
		{
			T c = go.GetComponent<T>();
			return c != null ? c : go.AddComponent<T>();
		}

		public static string StrCat<T>(this IEnumerable<T> items, Func<T, string> toString)
		{
			return string.Concat(items.Select(toString));
		}

		public static bool IsIndia(this Language language)
		{
			return language == Language.Hindi;
		}

		/// <summary>
		/// The indices 0..count-1 in a random order.
		/// </summary>
		public static IEnumerable<int> AllIndices(this System.Random rand, int count)
		{
			return Enumerable.Range(0, count).OrderBy(i => rand.Next()).ToList();
		}
	}
}

namespace CalveNor.SyviRex
{
	/// <summary>
	/// Plays a sequence of notes on the game's oscillators.
	/// </summary>
	public class InstPlayer
	{
		public enum Mode
		{
			Normal,
			Q,
		}

		public static InstPlayer Instance = new InstPlayer();
		public static Command restTo1 = new Command.Ret(1f);
		public static Command restTo2 = new Command.Ret(2f);

		public void PlayCmdSequence(CommandSequence sequence, int channel)
		{
			Debug.Log("Notes " + string.Join(", ", sequence.commands));
		}
	}

	public class CommandSequence
	{
		public readonly List<Command> commands;

		public CommandSequence(List<Command> commands)
		{
			this.commands = commands;
		}
	}

	public abstract class Command
	{
		public class Ret : Command
		{
			public float time;
			public Ret(float time) { this.time = time; }
		}

		public class PlayNote : Command
		{
			public int channel;
			public string note;
			public float volume, length;
			public PlayNote(int channel, string note, float volume, float length) { this.channel = channel; this.note = note; this.volume = volume; this.length = length; }
			public override string ToString() => note;
		}

		public class Sync : Command
		{
			public int a, b;
			public Sync(int a, int b) { this.a = a; this.b = b; }
		}
	}
}
