using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalveNor.Shared.NPlayers;
using CalveNor.SyviRex;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CalveNor.Games.Z248
{
	/// <summary>
	/// The app's game controller as this game reads it: the level controller it runs under (difficulty, score,
	/// restart) and the level's own facts (tutorial, saved game, levels).
	/// </summary>
	public class GameController : MonoBehaviour, ILevelInfo
	{
		public static GameController instance;
		public static bool HasInstance => instance != null;

		public LevelChecker levelChecker = new LevelChecker();
		// The first run: the level was never opened before.
		public bool isFirstRun => !PlayerPrefs.HasKey("Opened " + ItemId);
		// The level starts from its saved board when it was last opened at this difficulty.
		public bool savedLevelPlaying => PlayerPrefs.GetString("Opened " + ItemId, "") == Difficulty.ToString();
		public List<Level> levels = new List<Level>();
		public int levelId;

		[Serializable]
		public class Level
		{
			public Sprite showcasedImage;
		}

		LevelControllerExt Controller => GetComponent<LevelControllerExt>();
		public Difficulty Difficulty => Controller.Difficulty;
		public string ItemId => "z248." + levelId;

		public double score
		{
			get => Controller.score;
			set => Controller.score = (int)value;
		}

		void Awake()
		{
			instance = this;
		}

		// A new level in place: score from zero, the game not ended, its buttons' listeners gone and its start run again.
		public void RestartLevel()
		{
			PlayerPrefs.DeleteKey("Opened " + ItemId);
			Controller.ended = Controller.inputBlocked = Controller.gameWon = false;
			score = 0;
			foreach (PowerButton button in GetComponentsInChildren<PowerButton>(true))
				button.onClick.ClearRuntimeListeners();
			Controller.Start();
		}

		public void MarkOpenLevel(string id) => PlayerPrefs.SetString("Opened " + id, Difficulty.ToString());

		public string GetTip(Factory.TutorialTip tip) => tip.ToString();
	}

	public interface ILevelInfo
	{
		string ItemId { get; }
	}

	[Serializable]
	public class LevelChecker
	{
		public bool doTutorial;

		// Shows the model's toast; its completion is told when it hides.
		public SmartToast ShowToast<T>(T model)
		{
			SmartToast toast = new SmartToast(new Toast(new ToastModel(), typeof(T).FullName, model.ToString()));
			toast.Toast.Show(onHide: () => toast.onComplete?.Invoke(true, false));
			return toast;
		}
	}

	public static class ToastT02BCascadeTutorial
	{
		public class Model
		{
			readonly bool tutorial;

			public Model(bool tutorial)
			{
				this.tutorial = tutorial;
			}

			public override string ToString() => tutorial ? "Drag across equal numbers to join them" : "";
		}
	}

	public static class Factory
	{
		public enum TutorialTip
		{
			Undo
		}
	}

	public class MessagesController : MonoBehaviour
	{
		public FloatingMessages floatingMessages = new FloatingMessages();
	}

	[Serializable]
	public class FloatingMessages
	{
		// Tells the player to use the named power the given number of times; no name, no message.
		public void NeedsToUse(int times, string power)
		{
			if (power != null)
				Debug.Log("Use " + power + " " + times + " times");
		}
	}

	/// <summary>
	/// The game's sounds, played through the shared sound player; a profile sound is named.
	/// </summary>
	public class SoundController : MonoBehaviour
	{
		public static SoundController instance;
		public List<AudioClip> profile = new List<AudioClip>();

		void Awake()
		{
			instance = this;
		}

		public void PlaySound(AudioClip clip, float volume, float pitch) => AudioManager.Instance.Play(clip, pitch, 0f, volume);

		public void PlaySoundFromProfile(string name) => PlaySound(profile.Find(c => c.name == name), 1f, 1f);
	}

	/// <summary>
	/// Copies of prefabs kept for reuse, one pool per prefab; a returned copy waits, inactive, under this object.
	/// </summary>
	public class ObjectPool : MonoBehaviour
	{
		public static ObjectPool instance;
		readonly Dictionary<Object, object> pools = new Dictionary<Object, object>();
		readonly Dictionary<object, Action> handedOut = new Dictionary<object, Action>();

		void Awake()
		{
			instance = this;
		}

		public T Get<T>(T prefab) where T : Component
		{
			if (!pools.TryGetValue(prefab, out object found))
				pools[prefab] = found = new Pool<T>(prefab, transform);
			Pool<T> pool = (Pool<T>)found;
			T t = pool.Get();
			handedOut[t] = () => pool.Destroy(t);
			return t;
		}

		public void ReturnObject(object obj)
		{
			if (handedOut.Remove(obj, out Action release))
				release();
		}

		public void GameOver()
		{
			foreach (object obj in handedOut.Keys.ToList())
				ReturnObject(obj);
		}
	}

	/// <summary>
	/// No rewarded ad is ever ready here, so its events never come.
	/// </summary>
	public class AdManager
	{
		public static readonly AdManager instance = new AdManager();
		public const string CloseMessage = "Ad closed";
		public readonly Observed<bool> canRewardAdExist = new Observed<bool>();
		public readonly RewardAd rewardAd = new RewardAd();

		public class Observed<T>
		{
			public T Value;
		}

		public class RewardAd
		{
			public event Action<double> onAdWillShow, onUserWasRewarded, onAdClosed;
		}
	}

	public static class Vibrate
	{
		public static void Light() => Haptic.LightFeedback();
	}

	/// <summary>
	/// Moves blocks to the places of the board's nodes.
	/// </summary>
	public class BlockSequencer : MonoBehaviour
	{
		public Z248Grid grid;

		public Vector3 GetPosition(int x, int y) => grid.GetNodeAtPos(x, y).transform.position;
	}

	public static class Z248Extensions
	{
		public static bool IsGreaterOrEqual(this float a, float b) => a >= b;

		public static bool IsLessOrEqual(this float a, float b) => a <= b;

		public static bool And(this bool a, bool b) => a && b;

		public static T Random<T>(this List<T> l) => l.GetRandomElement();

		public static GameObject Get(this ParticleSystem effect) => effect.gameObject;
	}
}

namespace CalveNor.SyviRex
{
	public partial class SmartToast
	{
		// Told with (success, shouldKeepAd) when the toast is done.
		public Action<bool, bool> onComplete;

		public string GetId() => Toast.Key;
	}
}
