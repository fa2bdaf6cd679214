using System;
using System.Collections;
using System.Collections.Generic;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.Games.Wordle
{
	// Settings and names the word game reads.
	public static class Consts
	{
		public const bool SHOW_REPORT_BUTTON = false;
		public const bool CONSERVE_MEMORY = false;
		public const bool USE_M_SQUARED = false;
		public const string M_SQUARED_ACTION_ID = "m_squared";
		public const string LEVEL = "level";
		public const int X_LEVELS_TO_MAD = 10;
		public const int NUM_LEVELS_WITHOUT_PROGRESS_TRACKER = 3;
		public const int Y_LEVELS_UNTIL_MEDIUM = 5;
	}

	public static class TrackingParams
	{
		public const string CHALLENGE = "challenge";
		public const string GAME = "game";
		public const string WIDGET = "widget";
		public const string WORDLE = "wordle";
		public const string CRITERIA = "criteria";
		public const string CRITERIA_MIN = "criteria_min";
		public const string CHALLENGE_REACHED = "challenge_reached";
		public const string LEVEL_DONE = "level_done";
		public const string MINI_GAME_END = "mini_game_end";
	}

	public static class WidgetTrackingParams
	{
		public enum TYPE { MUSIC, POST }
	}

	public enum LevelInfo { LEVEL_STARTED, COMPLETED }

	public enum LevelIndex { LEVEL_1 }

	public static class UxpUtils
	{
		public const string NUM_HINTS_TRACKING_FEATURE = "numHints";
		public const string SECONDS_PER_PUZZLE_TRACKING_FEATURE = "secondsPerPuzzle";
	}

	public static class NewAndPreUsableDataPair
	{
		// Base keys whose pings are spaced out twice as much.
		public static readonly HashSet<string> RareCases = new HashSet<string>();
	}

	public static class GamePlatform
	{
		public const KeyCode CAPS_LOCK_KEY = KeyCode.CapsLock;
		public const KeyCode CONTROL_KEY = KeyCode.LeftControl;
	}

	public static class UndoController
	{
		static bool undoing;

		public static bool IsUndoing() => undoing;
	}

	public static class Extensions
	{
		public static bool IsCloseToEmpty(string s) => string.IsNullOrWhiteSpace(s);
	}

	public static class MonkeySounds
	{
		public static readonly Player instance = new Player();

		public class Player
		{
			public void PlayOneShot(AudioClip clip) => clip.Play();
		}
	}

	public static class Vibration
	{
		public static bool HasVibrator() => Application.isMobilePlatform;
		public static void Vibrate(int ms) => Haptic.HeavyFeedback();
		public static void VibratePop() => Haptic.LightFeedback();
	}

	public static class Helpers
	{
		public static IEnumerator ExecuteAfterTime(Action action, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}
	}

	/// <summary>
	/// An action to run after a delay, with more steps chained after it.
	/// </summary>
	public class FnAfterTime
	{
		readonly float delay;
		readonly Action action;
		readonly List<Action<object>> then = new List<Action<object>>();

		public FnAfterTime(float delay, Action action)
		{
			this.delay = delay;
			this.action = action;
		}

		public FnAfterTime Then(Action<object> next)
		{
			then.Add(next);
			return this;
		}

		public IEnumerator ToIE()
		{
			if (delay > 0)
				yield return new WaitForSeconds(delay);
			action();
			foreach (Action<object> next in then)
				next(null);
		}
	}

	public static class ActionExtensions
	{
		public static FnAfterTime ThenAfterTime(this Action action, float delay, int warnIfLagAboveMs = 0, bool isUnreliable = false)
		{
			return new FnAfterTime(delay, action);
		}
	}

	public static class RollingWindowExtensions
	{
		// Keeps a timer started when each puzzle was done.
		public static void MarkPuzzleDone(this RollingWindow<Timer> window) => window.Add(new Timer());
	}

	public class NoneSelected
	{
	}

	/// <summary>
	/// The small end-of-level menu over the game view's end screen: its prompt is logged; Then runs when the player goes on.
	/// </summary>
	public class MenuDefaultVerticalMini<TSelected, TAction>
	{
		Action<TSelected> next;

		public MenuDefaultVerticalMini(MonoBehaviour context, string promptWords, bool jungleLearningDims, int menuWidth, bool showEndPartyGif, float speed,
			bool cannotChangeName, bool cannotCoverBanner, bool cannotPlayAgain, bool cannotChangePackage, int levelJustFinished, bool causedMadness, bool cannotGiveFullEps)
		{
			Debug.Log(promptWords);
		}

		public MenuDefaultVerticalMini<TSelected, TAction> Then(Action<TSelected> next)
		{
			this.next = next;
			return this;
		}

		public void Choose(TSelected selected) => next?.Invoke(selected);
	}

	public enum KeyState { NONE, BUFFER, RIGHT }

	public static class TileState
	{
		public static LetterState GREEN => LetterState.Correct;
	}

	public static class Style
	{
		public static readonly Color Correct = new Color(0.42f, 0.67f, 0.39f);
		public static readonly Color PartiallyCorrect = new Color(0.79f, 0.71f, 0.35f);
		public static readonly Color Incorrect = new Color(0.47f, 0.49f, 0.49f);
	}

	/// <summary>
	/// Keeps the typed letters for the first tile; the native keyboard types into it.
	/// </summary>
	public class KeyCapture : MonoBehaviour
	{
		public TMPro.TMP_InputField inputField;
	}

	/// <summary>
	/// Makes the game's toasts: each one an inactive child showing its text, hidden again after its duration.
	/// </summary>
	public class ToastFactory : MonoBehaviour
	{
		readonly List<(SmartToast toast, float duration)> toasts = new List<(SmartToast, float)>();
		readonly Dictionary<GameObject, float> shownFor = new Dictionary<GameObject, float>();

		public SmartToast CreateToast(string key, float durationSeconds)
		{
			SmartToast toast = new SmartToast(key);
			toast.gameObject = new GameObject(key);
			toast.gameObject.transform.SetParent(transform, false);
			toast.label = toast.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
			toast.label.text = key;
			toast.gameObject.SetActive(false);
			toasts.Add((toast, durationSeconds));
			return toast;
		}

		void Update()
		{
			foreach ((SmartToast toast, float duration) in toasts)
			{
				GameObject go = toast.gameObject;
				if (!go.activeSelf)
				{
					shownFor.Remove(go);
					continue;
				}
				shownFor[go] = shownFor.TryGetValue(go, out float t) ? t + Time.deltaTime : 0f;
				if (shownFor[go] >= duration)
					go.SetActive(false);
			}
		}
	}
}

namespace CalveNor.SyviRex
{
	/// <summary>
	/// One shared instance per type for the page.
	/// </summary>
	public static class Page
	{
		static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

		public static T GetInstance<T>() where T : new()
		{
			if (!instances.TryGetValue(typeof(T), out object instance))
				instances[typeof(T)] = instance = new T();
			return (T)instance;
		}
	}

	public partial class SmartToast
	{
		// The object that shows this toast while active, and its text.
		public GameObject gameObject;
		public TMPro.TextMeshProUGUI label;

		/// <summary>
		/// Shows the toast's text in the current language.
		/// </summary>
		public void UpdateText()
		{
			string text = I2.Loc.ScriptLocalization.Get(Toast.Key);
			label.text = string.IsNullOrEmpty(text) ? Toast.Key : text;
		}
	}
}
