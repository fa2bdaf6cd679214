// Stand-in for Unity's player loop: one call runs a frame of messages, coroutines, invokes and destroys.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public sealed class Timed
		{
			internal float at, repeat;
			internal Action action;
			internal string name;
			internal bool cancelled, done;
		}

		static readonly List<Timed> timers = new List<Timed>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<GameObject> pending = new List<GameObject>();
		static int deferDepth;
		static int prefabDepth;

		/// <summary>Runs after Update each frame (tween engines hook here).</summary>
		public static event Action BeforeLateUpdate;
		/// <summary>Runs in each fixed step, after FixedUpdate (the physics stand-ins hook here).</summary>
		public static event Action PhysicsStep;
		/// <summary>Runs at the start of each frame, before any message (input stand-ins hook here).</summary>
		public static event Action FrameStart;
		/// <summary>Runs when PlayerLoop.Reset forgets everything (tween engines drop their tweens here).</summary>
		public static event Action Resetting;
		/// <summary>Runs when a frame has ended (input stand-ins clear the frame's events here).</summary>
		public static event Action FrameEnd;

		internal static Scene SceneForNewObjects => prefabDepth > 0 ? default : SceneManager.SceneForNewObjects;

		/// <summary>Builds objects as a scene or Instantiate does: Awake and OnEnable run once all are built.</summary>
		public static void Build(Action build)
		{
			deferDepth++;
			try
			{
				build();
			}
			finally
			{
				deferDepth--;
			}
			if (deferDepth == 0)
				FlushPending();
		}

		/// <summary>Builds a prefab: its objects belong to no scene, so they get no messages until instantiated.</summary>
		public static T BuildPrefab<T>(Func<T> build)
		{
			prefabDepth++;
			try
			{
				return build();
			}
			finally
			{
				prefabDepth--;
			}
		}

		static void FlushPending()
		{
			while (pending.Count > 0)
			{
				GameObject[] batch = pending.ToArray();
				pending.Clear();
				foreach (GameObject go in batch)
					Refresh(go);
			}
		}

		internal static void Refresh(GameObject go)
		{
			if (deferDepth > 0)
			{
				if (!pending.Contains(go))
					pending.Add(go);
				return;
			}
			if (go.destroyed)
				return;
			bool live = go.Live;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.destroyed)
					continue;
				if (live && go.Live)
				{
					mb.Activate();
					if (!mb.enabled)
						mb.Deactivate(false);
				}
				else
					mb.Deactivate(!go.Live);
			}
			foreach (Transform child in go.transform.children.ToArray())
				Refresh(child.gameObject);
		}

		/// <summary>
		/// The owner argument is ignored, and nothing here stops the timer when that behaviour is
		/// destroyed, while Unity drops the pending invokes of a destroyed behaviour.
		/// </summary>
		internal static Timed Delay(float seconds, Action action, float repeat = -1f, string name = null, MonoBehaviour owner = null)
		{
			Timed t = new Timed { at = Time.time + seconds, repeat = repeat, action = action, name = name };
			timers.Add(t);
			return t;
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!destroyQueue.Contains(obj))
				destroyQueue.Add(obj);
		}

		static IEnumerable<MonoBehaviour> LiveBehaviours()
		{
			foreach (GameObject go in GameObject.AllInScenes().ToArray())
			{
				if (!go.Live)
					continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled && mb.awoken)
						yield return mb;
			}
		}

		static void Call(string message, MonoBehaviour[] behaviours)
		{
			foreach (MonoBehaviour mb in behaviours)
				if (!mb.destroyed && mb.enabled && mb.gameObject.Live && mb.HasMessage(message))
					mb.CallMessage(message, null);
		}

		internal static void Send(string message) => Call(message, LiveBehaviours().ToArray());

		static void ResumeCoroutines(Type kind)
		{
			foreach (GameObject go in GameObject.AllInScenes().ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb)
						foreach (Coroutine co in mb.coroutines.ToArray())
							if (co.Waits(kind))
								co.Step();
		}

		/// <summary>Runs one frame of deltaTime seconds (unscaled).</summary>
		public static void Frame(float deltaTime = 1f / 60f)
		{
			Time.Advance(deltaTime);
			FrameStart?.Invoke();
			MonoBehaviour[] starting = LiveBehaviours().Where(mb => !mb.started).ToArray();
			foreach (MonoBehaviour mb in starting)
			{
				mb.started = true;
				mb.CallMessage("Start", null);
			}
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixedTimeStep = true;
				Call("FixedUpdate", LiveBehaviours().Where(mb => mb.started).ToArray());
				PhysicsStep?.Invoke();
				Time.inFixedTimeStep = false;
				ResumeCoroutines(typeof(WaitForFixedUpdate));
			}
			Call("Update", LiveBehaviours().Where(mb => mb.started).ToArray());
			foreach (Timed t in timers.ToArray())
			{
				if (t.cancelled || t.done)
				{
					timers.Remove(t);
					continue;
				}
				if (Time.time < t.at)
					continue;
				if (t.repeat > 0f)
					t.at += t.repeat;
				else
				{
					t.done = true;
					timers.Remove(t);
				}
				t.action();
			}
			ResumeCoroutines(typeof(void));
			BeforeLateUpdate?.Invoke();
			Call("LateUpdate", LiveBehaviours().Where(mb => mb.started).ToArray());
			ResumeCoroutines(typeof(WaitForEndOfFrame));
			FlushDestroys();
			SceneManager.FinishLoads();
			FrameEnd?.Invoke();
		}

		static void FlushDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch)
					if (o)
						o.DestroyNow();
			}
		}

		/// <summary>Runs frames for the given seconds of game time.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			for (float t = 0f; t < seconds; t += deltaTime)
				Frame(deltaTime);
		}

		/// <summary>Forgets every object, timer and scene: a fresh start for the next test or run.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.AllInScenes().ToArray())
				if (go.transform.parent == null)
					go.DestroyNow();
			timers.Clear();
			destroyQueue.Clear();
			pending.Clear();
			SceneManager.ResetAll();
			Time.ResetAll();
			Application.isQuitting = false;
			Resetting?.Invoke();
		}
	}

	public static partial class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// This is the summed frame time, so it (and the double form below) moves only when a frame
		/// runs. Unity reads the real clock, which also moves within a frame.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static double realtimeSinceStartupAsDouble => unscaledTime;
		public static double timeAsDouble => time;
		public static float timeSinceLevelLoad => time - levelLoadTime;
		/// <summary>
		/// There is no smoothing here, unlike Unity, which averages recent frame times.
		/// </summary>
		public static float smoothDeltaTime => deltaTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedUnscaledDeltaTime => fixedDeltaTime;
		public static float fixedTime { get; internal set; }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static bool inFixedTimeStep { get; internal set; }
		internal static float levelLoadTime;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = Math.Min(dt, maximumDeltaTime) * timeScale;
			time += deltaTime;
		}

		internal static void ResetAll()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			levelLoadTime = 0f;
		}
	}
}
