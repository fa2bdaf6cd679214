// Stand-in for UnityEngine.SceneManagement: scenes are built by builders registered by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public partial struct Scene : IEquatable<Scene>
	{
		internal int handleValue;

		internal static readonly Scene DontDestroyOnLoad = new Scene { handleValue = -1 };

		public int handle => handleValue;
		public string name => SceneManager.NameOf(this);
		/// <summary>
		/// The path is always built from a fixed Assets/Scenes folder and the scene name, whereas
		/// Unity returns the scene's actual asset path.
		/// </summary>
		public string path => "Assets/Scenes/" + name + ".unity";
		public int buildIndex => SceneManager.BuildIndexOf(name);
		public bool isLoaded => handleValue == -1 || SceneManager.IsLoaded(this);
		public int rootCount => GetRootGameObjects().Length;
		public bool IsValid() => handleValue != 0;
		public GameObject[] GetRootGameObjects() => GameObject.RootsOf(this).ToArray();
		public bool Equals(Scene other) => handleValue == other.handleValue;
		public override bool Equals(object obj) => obj is Scene s && Equals(s);
		public override int GetHashCode() => handleValue;
		public static bool operator ==(Scene a, Scene b) => a.handleValue == b.handleValue;
		public static bool operator !=(Scene a, Scene b) => a.handleValue != b.handleValue;
	}

	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public static partial class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<string> buildOrder = new List<string>();
		static readonly List<(Scene scene, string name)> loaded = new List<(Scene, string)>();
		static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> queued = new List<(string, LoadSceneMode, AsyncOperation)>();
		static int nextHandle = 1;
		static Scene active;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		/// <summary>Registers the builder of a scene; the order of registration is the build index.</summary>
		public static void AddBuilder(string sceneName, Action build)
		{
			if (!buildOrder.Contains(sceneName))
				buildOrder.Add(sceneName);
			builders[sceneName] = build;
		}

		internal static Scene SceneForNewObjects
		{
			get
			{
				if (!active.IsValid())
					active = NewScene("Untitled");
				return active;
			}
		}

		static Scene NewScene(string name)
		{
			Scene s = new Scene { handleValue = nextHandle++ };
			loaded.Add((s, name));
			return s;
		}

		internal static string NameOf(Scene s) => s.handleValue == -1 ? "DontDestroyOnLoad" : loaded.FirstOrDefault(l => l.scene == s).name;
		internal static bool IsLoaded(Scene s) => loaded.Any(l => l.scene == s);
		internal static int BuildIndexOf(string name) => buildOrder.IndexOf(name);

		public static int sceneCount => loaded.Count;
		public static int sceneCountInBuildSettings => buildOrder.Count;
		public static Scene GetActiveScene() => SceneForNewObjects;
		public static Scene GetSceneAt(int index) => loaded[index].scene;
		public static Scene GetSceneByName(string name) => loaded.FirstOrDefault(l => l.name == name).scene;
		public static Scene GetSceneByBuildIndex(int index) => index >= 0 && index < buildOrder.Count ? GetSceneByName(buildOrder[index]) : default;

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
				return false;
			Scene old = active;
			active = scene;
			activeSceneChanged?.Invoke(old, scene);
			return true;
		}

		/// <summary>
		/// Unity finishes a LoadScene in the next frame, but this stub unloads scenes, runs the
		/// builder and raises sceneLoaded before the call returns.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Load(sceneName, mode);
		}

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Load(buildOrder[sceneBuildIndex], mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			AsyncOperation op = new AsyncOperation();
			queued.Add((sceneName, mode, op));
			return op;
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			return LoadSceneAsync(buildOrder[sceneBuildIndex], mode);
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			return UnloadSceneAsync(GetSceneByName(sceneName));
		}

		/// <summary>
		/// Unity unloads in the background. Here the scene's roots are destroyed and sceneUnloaded
		/// is raised at once, and the returned operation is already complete.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			Unload(scene);
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}

		internal static void FinishLoads()
		{
			foreach (var q in queued.ToArray())
			{
				if (!q.op.allowSceneActivation)
				{
					q.op.progress = 0.9f;
					continue;
				}
				queued.Remove(q);
				Load(q.name, q.mode);
				q.op.Complete();
			}
		}

		static void Unload(Scene scene)
		{
			foreach (GameObject root in scene.GetRootGameObjects())
				root.DestroyNow();
			loaded.RemoveAll(l => l.scene == scene);
			if (active == scene)
				active = loaded.Count > 0 ? loaded[0].scene : default;
			sceneUnloaded?.Invoke(scene);
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			if (!builders.TryGetValue(sceneName, out Action build))
				throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
			if (mode == LoadSceneMode.Single)
			{
				foreach (var l in loaded.ToArray())
					Unload(l.scene);
				Time.levelLoadTime = Time.time;
			}
			Scene scene = NewScene(sceneName);
			Scene previous = active;
			active = scene;
			PlayerLoop.Build(build);
			if (mode == LoadSceneMode.Additive && previous.IsValid() && previous.isLoaded)
				active = previous;
			sceneLoaded?.Invoke(scene, mode);
		}

		internal static void ResetAll()
		{
			loaded.Clear();
			queued.Clear();
			active = default;
		}
	}
}
