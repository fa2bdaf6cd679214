/*
 * Loads scenes additively from a name list, one at a time, and tracks the scene in progress so
 * isLoading can report it. LoaderView's Awake calls Initialize, which makes this component the
 * static instance. Load then copies gameAllScenes into scenesToLoad and starts a chain of
 * LoadNextSceneCo coroutines, each of which handles one scene and then starts the next.
 * LoadSceneCo and UnloadSceneCo handle one scene each and write the same sceneNameCurrentlyLoading
 * field as the chain. FindComponents gathers components of a given type from the scenes named in
 * loadedScenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace CalveNor.Shared.Loader {
	abstract public class SceneLoader : MonoBehaviour {
		internal static SceneLoader instance;

		private string[] gameAllScenes;
		private string[] gameInitialScenes;

		[SerializeField] private bool autoLoad;
		private List<string> scenesToLoad = new List<string>();
		private string sceneNameCurrentlyLoading;
		private HashSet<string> loadedScenes = new HashSet<string>();
		private string ownSceneName;
		private bool initialized = false;

		/// <summary>
		/// True while a load or unload coroutine is in progress. LoadNextSceneCo clears the
		/// name once every scene in the chain has been handled.
		/// </summary>
		internal bool isLoading { get { return sceneNameCurrentlyLoading != null; } }

		internal void Awake() {
		}

		/// <summary>
		/// Sets the GameObject name to "SceneLoader"; LoaderView later renames it with the detected
		/// country code.
		/// </summary>
		internal void Initialize() {

			name = "SceneLoader";
			ownSceneName = gameObject.scene.name;
			SceneLoader.instance = this;
		}

		internal void Load() {
			// Copies the array, so removing entries from scenesToLoad leaves gameAllScenes
			// unchanged.
			scenesToLoad = new List<string>(this.gameAllScenes);
			StartCoroutine(LoadNextSceneCo());
		}

		private IEnumerator LoadNextSceneCo() {

			// Scenes are taken from the end of the list, so they load in reverse order:
			// ["A","B","C"] loads C, then B, then A.
			int n = scenesToLoad.Count;
			if (n == 0) {
				sceneNameCurrentlyLoading = null;
				AllScenesLoaded();
				yield break;
			}

			// The name is set before the skip check, so isLoading stays true across the whole
			// chain until the list is empty.
			sceneNameCurrentlyLoading = scenesToLoad[n - 1];
			scenesToLoad.RemoveAt(n - 1);

			// A scene that is already loaded is skipped without PostProcessScene, and the chain
			// still continues.
			if (SceneManager.GetSceneByName(sceneNameCurrentlyLoading).IsValid()) {
				StartCoroutine(LoadNextSceneCo());
				yield break;
			}

			yield return SceneManager.LoadSceneAsync(sceneNameCurrentlyLoading, LoadSceneMode.Additive);
			PostProcessScene(sceneNameCurrentlyLoading);
			// Each step starts a new coroutine instead of looping, and the current coroutine ends
			// after starting it.
			StartCoroutine(LoadNextSceneCo());
		}

		public IEnumerator LoadSceneCo(string sceneName) {

			if (SceneManager.GetSceneByName(sceneName).IsValid()) {
				yield break;
			}

			var asyncOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
			// The field is shared with the chain and with unloading, so isLoading reflects
			// whichever operation set it last.
			sceneNameCurrentlyLoading = sceneName;
			yield return new WaitUntil(() => asyncOperation.isDone);
			sceneNameCurrentlyLoading = null;
		}

		internal IEnumerator UnloadSceneCo(string sceneName) {
			if (!SceneManager.GetSceneByName(sceneName).IsValid()) {
				yield break;
			}

			var asyncOperation = SceneManager.UnloadSceneAsync(sceneName);
			sceneNameCurrentlyLoading = sceneName;
			yield return new WaitUntil(() => asyncOperation.isDone);
			sceneNameCurrentlyLoading = null;
		}

		private void PostProcessScene(string sceneName) {
			ActivateGameObjectsOnStart(sceneName);
		}

		private void ActivateGameObjectsOnStart(string sceneName) {
		}

		private void AllScenesLoaded() {
		}

		/// <summary>
		/// With an empty loadedScenes this returns an empty list.
		/// </summary>
		private List<T> FindComponents<T>() {
			var list = new List<T>();
			var fullList = loadedScenes;
			foreach (var scene in fullList) {
				list.AddRange(FindComponentsInScene<T>(scene));
			}

			return list;
		}

		private List<T> FindComponentsInScene<T>(string sceneName) {

			var rootGameObjects = SceneManager.GetSceneByName(sceneName).GetRootGameObjects();

			var list = new List<T>();
			foreach (var go in rootGameObjects) {
				// GetComponentsInChildren also searches the root object itself and, by default,
				// skips inactive objects.
				list.AddRange(go.GetComponentsInChildren<T>());
			}

			return list;
		}
	}
}
