/*
 * Lets other threads hand actions to Unity's main thread and schedules delayed calls. Actions go
 * into a static queue guarded by a monitor lock, and a hidden MonoBehaviour that persists across
 * scenes, created on first use, drains up to 100 of them each Update while the application is not
 * paused. Initialize must run first on the main thread, because runningOnMainThread compares
 * against the thread it records and the host has to be created there. Delayed calls run as
 * coroutines, timed in unscaled real time, either on that host or on a MonoBehaviour supplied by
 * the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;

namespace CalveNor.Shared.Utils
{
	public class ThreadUtil
	{
		internal static bool isApplicationPaused { get; private set; }

		internal static Thread mainThread { get; private set; }

		internal static bool runningOnMainThread
		{
			get
			{
				// Requires that Initialize has run; until then mainThread is null.
				return Thread.CurrentThread.ManagedThreadId == ThreadUtil.mainThread.ManagedThreadId;
			}
		}

		private static ThreadUtil.ThreadUtilMonoBehaviour monoBehaviour
		{
			get
			{
				// Unity's overloaded null check also treats a destroyed host as null, so a new one
				// is created; this must happen on the main thread.
				if (ThreadUtil._monoBehaviour == null)
				{
					ThreadUtil._monoBehaviour = new GameObject("ThreadUtil").AddComponent<ThreadUtil.ThreadUtilMonoBehaviour>();
				}
				return ThreadUtil._monoBehaviour;
			}
		}

		/// <summary>
		/// Must run on the main thread: it records that thread and creates the host whose Update
		/// runs the queued actions.
		/// </summary>
		public static void Initialize()
		{
			ThreadUtil.mainThread = Thread.CurrentThread;
			_ = ThreadUtil.monoBehaviour;
		}

		internal static void RunOnMainThread(Action action)
		{
			Queue<Action> queue;
			// Waits up to 1000 ms for the lock, and if the lock is not acquired in that time, the
			// action is not enqueued.
			if (Monitor.TryEnter(queue = ThreadUtil.actionsToRunOnMainThread, 1000))
			{
				try
				{
					ThreadUtil.actionsToRunOnMainThread.Enqueue(action);
				}
				finally
				{
					// Released in finally so that an exception from Enqueue cannot leave the queue
					// locked.
					Monitor.Exit(queue);
				}
			}
		}

		internal static void Run(string threadName, Action action)
		{
			// Starts a new named thread running the action; exceptions thrown on it are not caught
			// here.
			Thread thread = new Thread(delegate ()
			{
				action();
			});
			thread.Name = threadName;
			thread.Start();
		}

		internal static Coroutine StartCoroutine(IEnumerator actionCo)
		{
			return ThreadUtil.monoBehaviour.StartCoroutine(actionCo);
		}

		internal static void CallLater(float seconds, Action action, [Optional] Action<Coroutine> callback)
		{
			// Starting the coroutine is itself queued, so CallLater works from any thread; the
			// callback gets the Coroutine when the queued action runs, always after CallLater has
			// returned.
			ThreadUtil.RunOnMainThread(delegate
			{
				Coroutine coroutine = ThreadUtil.monoBehaviour.StartCoroutine(ThreadUtil.CallLaterCo(seconds, action));
				Action<Coroutine> callbackAction = callback;
				if (callbackAction != null)
				{
					callbackAction(coroutine);
				}
			});
		}

		/// <summary>
		/// Runs on the caller's component, so it must be called on the main thread, and the delay
		/// stops if that component's object is disabled or destroyed.
		/// </summary>
		internal static Coroutine CallLater(MonoBehaviour customMonoBehaviour, float seconds, Action action)
		{
			return customMonoBehaviour.StartCoroutine(ThreadUtil.CallLaterCo(seconds, action));
		}

		private static IEnumerator CallLaterCo(float seconds, Action action)
		{
			// WaitForSecondsRealtime ignores Time.timeScale, so the delay still elapses when time
			// is scaled down or set to zero.
			yield return new WaitForSecondsRealtime(seconds);
			action();
			yield break;
		}

		static ThreadUtil()
		{
		}

		/// <summary>
		/// Caps the work per frame, so a large backlog is spread over several frames.
		/// </summary>
		private static readonly int MAX_ACTIONS_PER_UPDATE = 100;

		/// <summary>
		/// Queue length above which each dequeue logs an error; warnings start at half of it, every
		/// 50 items.
		/// </summary>
		private static readonly int ACTIONS_ERROR_THRESHOLD = 1000;

		private static ThreadUtil.ThreadUtilMonoBehaviour _monoBehaviour;

		private static Queue<Action> actionsToRunOnMainThread = new Queue<Action>();

		private class ThreadUtilMonoBehaviour : MonoBehaviour
		{
			private void Start()
			{
				// Keeps the host alive across scene loads so that queued actions keep draining.
				UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			}

			private void Update()
			{
				if (!ThreadUtil.isApplicationPaused && ThreadUtil.actionsToRunOnMainThread != null)
				{
					Queue<Action> queue;
					if (Monitor.TryEnter(queue = ThreadUtil.actionsToRunOnMainThread, 1000))
					{
						try
						{
							for (int i = 0; i < ThreadUtil.MAX_ACTIONS_PER_UPDATE; i++)
							{
								if (ThreadUtil.actionsToRunOnMainThread.Count <= 0)
								{
									break;
								}
								int count = ThreadUtil.actionsToRunOnMainThread.Count;
								if (count > ThreadUtil.ACTIONS_ERROR_THRESHOLD)
								{
									Debug.LogError("Over [" + ThreadUtil.ACTIONS_ERROR_THRESHOLD + "] actions are enqueued in ThreadUtil.actionsToRunOnMainThread");
								}
								// E.g. with 600 queued, one frame runs 600 down to 501 and warns
								// at counts 600 and 550 (above 500 and divisible by 50).
								if (count > ThreadUtil.ACTIONS_ERROR_THRESHOLD / 2 && count % (ThreadUtil.ACTIONS_ERROR_THRESHOLD / 20) == 0)
								{
									Debug.LogWarning("Over [" + count + "] actions are enqueued in ThreadUtil.actionsToRunOnMainThread");
								}
								Action action = ThreadUtil.actionsToRunOnMainThread.Dequeue();
								// Actions run while the lock is held, so RunOnMainThread callers
								// on other threads wait meanwhile; if an action throws, the
								// finally still releases the lock and the remaining actions wait
								// for the next Update.
								action();
							}
						}
						finally
						{
							Monitor.Exit(queue);
						}
					}
					else
					{
						// Logs once per stretch of failed lock attempts; the flag is cleared when
						// a failed attempt sees fewer than 500 queued actions.
						if (!this.errorLogged)
						{
							Debug.LogError("Couldn't get a lock when trying to run the actions in ThreadUtil.actionsToRunOnMainThread and the queue has over [" + ThreadUtil.actionsToRunOnMainThread.Count + "] elements");
							this.errorLogged = true;
						}
						if (ThreadUtil.actionsToRunOnMainThread.Count < ThreadUtil.ACTIONS_ERROR_THRESHOLD / 2)
						{
							this.errorLogged = false;
						}
					}
				}
			}

			private void OnApplicationPause(bool paused)
			{
				// While the application is paused, Update skips draining, so actions build up in
				// the queue.
				ThreadUtil.isApplicationPaused = paused;
			}

			private bool errorLogged;
		}
	}
}
