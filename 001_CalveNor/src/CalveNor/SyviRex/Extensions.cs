using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using CalveNor.Shared.NPlayers;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using Vector2 = UnityEngine.Vector2;

namespace CalveNor.SyviRex {
    public static class DictExtensions {
        public static Dictionary<K, V> Copy<K, V>(this Dictionary<K, V> k) => k.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        public static string AsString<K, V>(this Dictionary<K, V> d) {
            var str = "";
            foreach (var tuple in d)
                str += $"{tuple.Key}: {tuple.Value}\n";
            return str;
        }

        public static void AddAllFromDict<K>(this Dictionary<K, long> m, Dictionary<K, long> other) {
            RemoteLog.Internal($"Adding {other.AsString()} to {m.AsString()}");
            other.ForEach(tuple => m[tuple.Key] = m.GetValueOrDefault(tuple.Key, 0) + tuple.Value);
            RemoteLog.Internal($"Finally have {m.AsString()}");
        }
        public static void SetAllFromDict<K,V>(this Dictionary<K, V> m, Dictionary<K, V> other) {
            RemoteLog.Internal($"Setting {other.AsString()} over {m.AsString()}");
            other.ForEach(tuple => m[tuple.Key] = tuple.Value);
            RemoteLog.Internal($"Finally have {m.AsString()}");
        }
        /// <summary>
        /// Increment a key's value by given amount. Default amount is 1. Abstraction
        /// if we happen to use other numeric types, like doubles.
        /// </summary>
        public static void Increment<K>(this Dictionary<K, long> dict, K key, int incAmount) =>
            Increment(dict, key, (long)incAmount);
        public static void Increment<K>(this Dictionary<K, long> dict, K key, long incAmount = 1) {
            if (dict.TryGetValue(key, out var val))
                dict[key] = val + incAmount;
            else
                dict[key] = incAmount;
        }
        public static void Increment<K>(this Dictionary<K, int> dict, K key, int incAmount = 1) {
            if (dict.TryGetValue(key, out var val))
                dict[key] = val + incAmount;
            else
                dict[key] = incAmount;
        }

        public static void Increment<K>(this Dictionary<K, float> dict, K key, float incAmount = 1f) {
            if (dict.TryGetValue(key, out var val))
                dict[key] = val + incAmount;
            else
                dict[key] = incAmount;
        }
        public static void Increment<K>(this Dictionary<K, double> dict, K key, double incAmount = 1) {
            if (dict.TryGetValue(key, out var val))
                dict[key] = val + incAmount;
            else
                dict[key] = incAmount;
        }
        public static void AddToListForKey<K, V>(this Dictionary<K, List<V>> dict, K key, V value) {
            if (dict.TryGetValue(key, out var val))
                val.Add(value);
            else
                dict[key] = new() { value };
        }
        
        public static V GetValueOrNew<K, V>(this Dictionary<K, V> dict, K key) where V : new() {
            if (dict.TryGetValue(key, out var val))
                return val;
            var newVal = new V();
            dict.Add(key, newVal);
            return newVal;
        }
        

        public static int GetValueOrI<K>(this Dictionary<K, int> d, K key) => d.TryGetValue(key, out int v) ? v : 0;
    }
    public static class JsonExtensions {
        public static string ToJsonUnIndented<T>(this T obj) => Newtonsoft.Json.JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.None);
    }

    public static class CanvasExtensions {  
        /// <summary>
        /// Camera.main when no camera is given.
        /// </summary>
        public static Vector3 ToViewportForCamera(this Vector3 worldPosition, Camera camera) =>
            (camera != null ? camera : Camera.main).WorldToViewportPoint(worldPosition);

        /// <summary>
        /// Screen pixels as fractions of the screen size.
        /// </summary>
        public static Vector3 ToScreenRatioPosition(this Vector3 screenPosition) =>
            new Vector3(screenPosition.x / Screen.width, screenPosition.y / Screen.height, screenPosition.z);

        #region WorldToCanvasPosition
        /// <summary>
        /// Converts a point in world position to a local position in the given canvas.
        /// </summary>
        /// <param name="canvas">The canvas you want to convert <param ref="worldPosition"/> to local coordinates</param>
        /// <param name="worldPosition">The point in world space you want to get the local position of</param>
        /// <param name="camera">The main camera that you would like to get the viewport position from. If null, will just use Camera.main. 
        /// You should cache Camera.main beforehand if using this in a high performance situation.
        /// </param>
        public static Vector3 WorldToCanvasPosition(this Canvas canvas, Vector3 worldPosition, [Optional] Camera camera) =>
            canvas.ViewportToCanvasPosition(worldPosition.ToViewportForCamera(camera));
        #endregion

        #region ScreenToCanvasPosition
        public static Vector2 ScreenToCanvasPosition(this Canvas canvas, Vector2 screenPosition) =>
            canvas.ScreenToCanvasPosition(new Vector3(screenPosition.x, screenPosition.y));

        /// <summary>
        /// Converts a point in screen coordinates to local coordinates within the canvas.
        /// </summary>
        public static Vector3 ScreenToCanvasPosition(this Canvas canvas, Vector3 screenPosition) =>
            canvas.ViewportToCanvasPosition(screenPosition.ToScreenRatioPosition());
        #endregion
        
        #region ViewportTo[Local/Canvas]Position
        /// <summary>
        /// Converts a "Viewport Position" (Camera Position) into local coordinates of the given canvas
        /// </summary>
        /// <param name="viewportPosition">A point in viewport coordinates you would like to convert to local coordinates</param>
        /// <returns>Equivalent local coordinates within the canvas, given the input viewport coordinates</returns>
        public static Vector3 ViewportToCanvasPosition(this Canvas canvas, Vector2 viewportPosition) =>
            canvas.ViewportToCanvasPosition(new Vector3(viewportPosition.x, viewportPosition.y));

        public static Vector3 ViewportToCanvasPosition(this Canvas canvas, Vector3 viewportPosition) {
            var centerBasedViewportPosition = viewportPosition - new Vector3(0.5f, 0.5f, 0);
            var canvasRect = canvas.GetComponent<RectTransform>();
            var scale = canvasRect.sizeDelta;
            return Vector3.Scale(centerBasedViewportPosition, scale);
        }
        #endregion

        /// <summary>
        /// Returns whether or not the given point is within the recttransform's bounds
        /// </summary>
        public static bool ContainsPoint(this RectTransform rectTransform, Vector2 point) =>
            rectTransform.rect.Contains(point);

        public static bool ContainsPointWithLeniency(this RectTransform rectTransform, Vector2 point, float leniencyRatio) =>
            rectTransform.rect.Extended(rectTransform.rect.width * leniencyRatio, rectTransform.rect.height * leniencyRatio).Contains(point);

        public static float WorldBottomY(this RectTransform rectTransform) =>
            Vector3.Scale(rectTransform.rect.center + new Vector2(0, -1) * rectTransform.rect.height / 2f,
                rectTransform.lossyScale).y + rectTransform.position.y;
        public static float WorldTopY(this RectTransform rectTransform) =>
            Vector3.Scale(rectTransform.rect.center + new Vector2(0,  1) * rectTransform.rect.height / 2f,
                rectTransform.lossyScale).y + rectTransform.position.y;
        public static float WorldLeftX(this RectTransform rectTransform) =>
            Vector3.Scale(rectTransform.rect.center + new Vector2(-1, 0) * rectTransform.rect.width / 2f,
                rectTransform.lossyScale).x + rectTransform.position.x;
        public static float WorldRightX(this RectTransform rectTransform) =>
            Vector3.Scale(rectTransform.rect.center + new Vector2( 1, 0) * rectTransform.rect.width / 2f,
                rectTransform.lossyScale).x + rectTransform.position.x;

        #region Rotations
        /// <summary>
        /// Rotate the RectTransform comprising the given component by 180d.
        /// </summary>
        public static void Rotate180(this RectTransform rt) => rt.rotation = Quaternion.Euler(0, 0, 180) * rt.rotation;
        
        /// <summary>
        /// Rotate RectTransform by the given amount. Default rotation amount is 90d (a rotation intended for
        /// widescreen tablets, if you need to rotate by 90degrees to switch from widescreen to tallscreen).
        /// </summary>
        /// <param name="rt">RectTransform to rotate by 90d</param>
        public static void RotateClockwise(this RectTransform rt, float rotationAmount = 90) =>
            rt.rotation = Quaternion.Euler(0, 0, rotationAmount) * rt.rotation;

        /// <summary>
        /// Rotate RectTransform by the given amount. Default rotation amount is 90d (a rotation intended for
        /// widescreen tablets, if you need to rotate by 90degrees to switch from widescreen to tallscreen).
        /// </summary>
        /// <param name="rt">RectTransform to rotate by 90d</param>
        public static void RotateCounterClockwise(this RectTransform rt, float rotationAmount = 90) =>
            rt.rotation = Quaternion.Euler(0,0,-rotationAmount) * rt.rotation;
        #endregion

        #region Extending a Rect
        private static void Extend(ref Rect rect, float xAmount, float yAmount) {
            rect.min += new Vector2(-xAmount/2, -yAmount/2);
            rect.max += new Vector2( xAmount/2,  yAmount/2);
        }

        public static Rect Extended(this Rect rect, float xAmount, float yAmount) {
            var newRect = rect;
            Extend(ref newRect, xAmount, yAmount);
            return newRect;
        }
        #endregion
    }
    
    public static class TouchExtensions {     

        public static bool IsOverUI(this Touch touch) {
            var pointerEventData = new PointerEventData(EventSystem.current) {
                position = touch.position
            };
            var raycastResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerEventData, raycastResults);
            return raycastResults.Any();
        }

        /// <summary>
        /// determine if a touch object is on top of any of the given objects (and only those objects) amongst all
        /// raycastable-with-raycaster UI objects.
        /// </summary>
        public static bool IsOver(this Touch touch, params ObjWithGameObject[] objects) {
            var pointerEventData = new PointerEventData(EventSystem.current) {
                position = touch.position
            };
            var raycastResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerEventData, raycastResults);
            var hit = raycastResults.AnyM(result => objects.Any(o => o.gameObject == result.gameObject));
            if (hit) {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Determine if a touch object hits any of the given objects firstly amongst raycastable-with-raycaster UIs.
        /// "firstly" means objects[0] gets first priority, and then following objects get priority in order.
        /// All desired objects should be explicitly defined.
        /// This is useful when a button that you defined in world space is actually under a larger canvas,
        /// where the ray caster might get the canvas but not the button.
        /// </summary>
        public static bool IsHittingFirstly(this Touch touch, params ObjWithGameObject[] objects) {
            var pointerEventData = new PointerEventData(EventSystem.current) {
                position = touch.position
            };
            var raycastResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerEventData, raycastResults);
            if (!raycastResults.Any())
                return false;
            foreach (var obj in objects) {
                var objRayIndex = raycastResults.FindIndex(result => result.gameObject == obj.gameObject);
                if (objRayIndex >= 0)
                    return objRayIndex == 0;
            }

            return false;
        }

        public static bool IsEndOrCancel(this Touch touch) => touch.phase == TouchPhase.Ended ||
                                                              touch.phase == TouchPhase.Canceled;

        public static bool Intersects(this Touch touch, params ObjWithGameObject[] objects) {
            var (x, y) = (Camera.main.ScreenToWorldPoint(touch.position).x,
                          Camera.main.ScreenToWorldPoint(touch.position).y);
            return objects.Any(o => {
                var cols = o.gameObject.GetComponents<Collider2D>();
                return cols.Any(c => c.OverlapPoint(new Vector2(x, y)));
            });
        }
    }

    public static class BinaryReaderExtensions {
        // https://forum.unity.com/threads/convert-floats-to-2-bytes-and-back-for-networking.314812/
        public static void WriteUsingTwoBytes(this BinaryWriter w, float v) =>
            w.Write(new half { value = (ushort)math.f32tof16(v) }.value);
        public static void WriteUsingTwoBytes(this BinaryWriter w, double v) =>
            w.WriteUsingTwoBytes((float)v);
    }
    public static class BinaryWriterExtensions {
        public static half ReadHalf(this BinaryReader r) => new() { value = r.ReadUInt16() };
        public static float ReadFloatUsingTwoBytes(this BinaryReader r) => math.f16tof32(BinaryWriterExtensions.ReadHalf(r).value);
    }

    /// <summary>
    /// Load chunks on demand, using various keys.
    /// Saves chunks by filename (you can have more than one file)
    /// </summary>
    public class FileStore<T> where T : ScriptableObject {
        public Dictionary<int, T> chunks = new();

        public void SaveAll(string filename) {
            foreach (var chunk in chunks)
                Save.AsAsset($"{filename}_{chunk.Key}", mhook: "FileStore-SaveAs(Asset)", content: chunk.Value);
        }

        T LoadChunk(string filename, int key) {
            // if we're at key 0, then prior to 88, chunk 0's save file is en.asset, while following saves used different naming scheme.
            if (key == 0) {
                return Save.FromAssetOrDefault<T>($"{filename}_{key}")
                       ?? Save.FromAsset<T>(applyOldNamingSchemeForEnLang: filename == "en" ? "FileStore-Chunk0 Fallback Load" : null)
                           ?? ScriptableObject.CreateInstance<T>();
            }

            var load = Save.FromAssetOrDefault<T>($"{filename}_{key}");
            return load ?? ScriptableObject.CreateInstance<T>();
        }
        public T GetChunk(string filename, int key) {
            if (!chunks.TryGetValue(key, out var chunk)) {
                chunk = LoadChunk(filename, key);
                chunks[key] = chunk;
            }
            return chunk;
        }
    }
    
    public class GameState<StateForDiff> {
        StateForDiff curState;
        // When the current attempt began (ms since the epoch), and the coins held when it did.
        public long startTimeThisAttempt;
        public int earliestMonkeyCoins;
        string key;
        
        Func<Difficulty, StateForDiff> createDefaultD;
        Func<Difficulty, Language, StateForDiff> createDefaultDL;
        Model model;

        /// <summary>
        /// Saved in "{name}.json", one entry per difficulty; with no name the state type's full
        /// name is used, so each game keeps its own file.
        /// </summary>
        public GameState(Func<Difficulty, StateForDiff> createDefault, string name = null) {
            model = new Model(name ?? typeof(StateForDiff).FullName);
            createDefaultD = createDefault;
        }

        public GameState() : this(_ => Activator.CreateInstance<StateForDiff>()) {
        }

        /// <summary>
        /// Saved in the file at path; read back when resuming, else a new state is made.
        /// </summary>
        public GameState(string path, bool resume, Func<Difficulty, StateForDiff> createDefault, Func<string> serializedPath) : this(createDefault, Path.GetFileNameWithoutExtension(path)) {
            key = model.Name;
            if (!resume || !TryLoadState(new PrefixedLogWithTimer(nameof(GameState<StateForDiff>))))
                curState = createDefault(default);
        }

        /// <summary>
        /// One entry per difficulty and language.
        /// </summary>
        public GameState(MonoBehaviour owner, Func<Difficulty, Language, StateForDiff> createDefault) {
            model = new Model(owner.GetType().Name);
            createDefaultDL = createDefault;
        }

        public GameState(Language language) : this(_ => Activator.CreateInstance<StateForDiff>()) {
            Language = language;
        }

        public Language Language { get; private set; }

        /// <summary>
        /// Keys the state by the difficulty and this language, without loading it.
        /// </summary>
        public void SetDifficulty(Difficulty difficulty) => key = GetKey(difficulty, Language);

        /// <summary>
        /// The state for the difficulty (and the current language), loaded or made on first use;
        /// switching saves the one held before.
        /// </summary>
        public StateForDiff GetStateForDiff(Difficulty difficulty) {
            var wanted = createDefaultDL != null ? GetKey(difficulty, Language) : GetKey(difficulty);
            if (curState == null || key != wanted) {
                if (createDefaultDL != null)
                    UpdateDifficultyAndLang(difficulty, Language);
                else
                    UpdateDifficulty(difficulty);
            }
            return curState;
        }

        public StateForDiff this[Difficulty difficulty] => GetStateForDiff(difficulty);

        public void Save() => SaveState();
        public void PersistState() => SaveState();

        public void PersistState(Func<Difficulty, StateForDiff> getState) {
            curState = getState(default);
            SaveState();
        }

        /// <summary>
        /// The state held now, settable; the same as CurState.
        /// </summary>
        public StateForDiff state {
            get => curState;
            set => curState = value;
        }

        public StateForDiff GetState() => curState;

        /// <summary>
        /// Reads the held difficulty's state back from the save, dropping changes since.
        /// </summary>
        public void RestoreState() {
            if (key != null && !TryLoadState(new PrefixedLogWithTimer(nameof(RestoreState))))
                curState = default;
        }

        public StateForDiff CurState {
             get {
                Assert.IsNotNull(curState, $"Please load the state with a {nameof(Difficulty)} parameter.");
            #if UNITY_EDITOR
                Log.Internal($"Current state is {curState}");
            #endif
                return curState;
            }
        }

        string GetKey(Difficulty difficulty, Language lang) => difficulty + "_" + lang;
        string GetKey(Difficulty difficulty) => difficulty + "";
        
        public void UpdateDifficulty(Difficulty newDifficulty) {
            SaveState();
            key = GetKey(newDifficulty);
            LoadState(() => curState = createDefaultD(newDifficulty));
        }
        public void UpdateDifficultyAndLang(Difficulty newDifficulty, Language newLang) {
            SaveState();
            Language = newLang;
            key = GetKey(newDifficulty, newLang);
            LoadState(() => curState = createDefaultDL(newDifficulty, newLang));
        }

        public void ResetProgressForCurrentDiff(Difficulty diff) {
            var log = new PrefixedLogWithTimer(nameof(ResetProgressForCurrentDiff));
            log.Add(model.Name);
            key = GetKey(diff);
            curState = createDefaultD(diff);
            SaveState();
        }
        public void ResetProgressForCurrentDiffAndLang(Difficulty diff, Language lang) {
            var log = new PrefixedLogWithTimer(nameof(ResetProgressForCurrentDiffAndLang));
            log.Add(model.Name);
            key = GetKey(diff, lang);
            curState = createDefaultDL(diff, lang);
            SaveState();
        }

        bool TryLoadState(PrefixedLogWithTimer log) {
            if (ES3.FileExists($"{model.Name}.json") && ES3.KeyExists(key, $"{model.Name}.json")) {
                curState = ES3.Load<StateForDiff>(key, $"{model.Name}.json");
                log.Add($"Succesfully loaded state for {model.Name} with key {key}");
                return true;
            } else {
                log.Add($"No file {model.Name}.json exists to load from");
                return false;
            }
        }

        bool LoadState(Func<StateForDiff> createDefault) {
            var log = new PrefixedLogWithTimer(nameof(LoadState), keepWithinSessionOnly:true);
            log.Add($"Loading {key} for {model.Name}" +
                    $". old state was {curState.ToJsonUnIndented()}");
            bool finished = false;

            finished = TryLoadState(log);
            if (!finished) {
                curState = createDefault();
                SaveState();
                log.AddIfUnityEditor("Loaded default for key " + key + " = " + curState.ToJsonUnIndented());
            }
            else {
                log.AddIfUnityEditor($"Loaded {model.Name}: " + curState.ToJsonUnIndented());
            }

            return true;
        }
        
        public void SaveState() {
            // Nothing is held before the first difficulty is chosen.
            if (key == null)
                return;
            var log = new PrefixedLogWithTimer(nameof(SaveState));
            log.Add($"saving state {curState.ToJsonUnIndented()} to {key} with model {model}");
            ES3.Save(key, curState, $"{model.Name}.json");
            ES3.StoreCachedFile($"{model.Name}.json");
            log.AddIfUnityEditor(ES3.Load<StateForDiff>(key, $"{model.Name}.json")
                                    .ToJsonUnIndented());
        }
    }
}
