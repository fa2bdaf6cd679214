using System;
using System.Collections;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.TwoPlayers.Dama
{
	/// <summary>
	/// The match's UI as the controller calls it: hint toasts, the view refreshed each turn, the
	/// countdown before play, and actions run after a delay.
	/// </summary>
	public class DamaUI : MonoBehaviour
	{
		public MainView mainView = new MainView();
		public CountdownController countdownController = new CountdownController();

		public SmartToast ASmartToast()
		{
			return new SmartToast(new Toast(new ToastModel(), "dama", ""), this);
		}

		public void AddActionFor(float var, Action action)
		{
			StartCoroutine(DopoSecondi(var, action));
		}

		IEnumerator DopoSecondi(float secondi, Action action)
		{
			yield return new WaitForSeconds(secondi);
			action();
		}

		[Serializable]
		public class MainView
		{
			// Run on each refresh; the controller shows whose turn it is.
			public Action onAggiorna;

			public void AggiornaView()
			{
				onAggiorna?.Invoke();
			}
		}

		[Serializable]
		public class CountdownController
		{
			// Seconds still shown before play starts; taps wait for zero.
			public int displayedCountdown;
		}
	}

	/// <summary>
	/// Timers of the match, and the one that stands still while the game is paused.
	/// </summary>
	[Serializable]
	public class GeneralManager
	{
		public GeneralTimer generalTimer = new GeneralTimer();

		public Timer AddTimer()
		{
			return new Timer();
		}

		[Serializable]
		public class GeneralTimer
		{
			public bool isPaused;
		}
	}

	/// <summary>
	/// The parents of the board's pieces and of the markers.
	/// </summary>
	[Serializable]
	public class HierarchyManager
	{
		public Transform piecesTransform;
		public Transform highlightersTransform;
	}
}

namespace CalveNor.SyviRex
{
	/// <summary>
	/// Rule settings kept between runs: checkers' forced takes (kept in MinigameSettings, which the
	/// settings popup writes) and moving on after a crowning (off unless turned on).
	/// </summary>
	public class GameSettingsPersist
	{
		public static readonly GameSettingsPersist Instance = new GameSettingsPersist();

		public bool GetCheckerTake() => CalveNor.OfflineGames.Main.MinigameSettings.Instance.CheckersTakesForced;

		public bool GetCheckerPromote() => PlayerPrefs.GetInt("checkers_promote", 0) == 1;
	}

	/// <summary>
	/// The frame's size and a clock in milliseconds.
	/// </summary>
	public static class SyviRexFunc
	{
		public static int HorizontalFrameSize => Screen.width;
		public static int VerticalFrameSize => Screen.height;

		public static int getTicks() => Environment.TickCount;
	}

	public partial class SmartToast
	{
		/// <summary>
		/// The toast as a titled overlay: shown with a title, closed.
		/// </summary>
		public Overlay overlay => new Overlay { toast = this };

		public class Overlay
		{
			public SmartToast toast;

			public bool IsShown => toast.IsShown;

			public void Close()
			{
				toast.Hide();
			}

			public void Show(string title)
			{
				toast.text = () => title;
				toast.Show();
			}
		}
	}
}
