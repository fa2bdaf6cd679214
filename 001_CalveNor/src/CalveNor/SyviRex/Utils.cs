/*
 * Static helpers for a Unity game: letter permutations, string formatting of vectors, bounds and
 * collections, delayed callbacks, file and resource I/O, pooling of child objects, sorting order
 * and audio. The I/O helpers come in matched pairs: JSON text written by SaveToBinaryFile is read
 * by LoadFromBinaryFile, MessagePack by the MsgPack pair, and Brotli files hold one
 * length-prefixed string written by SaveToBrotliFile and read by LoadFromBrotliFile. JSON
 * resources load through LoadFromJsonFile, LoadResource and LoadFile, which either read a
 * TextAsset from Resources or decompress a Brotli file, then split the text into non-empty lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using BrotliSharpLib;
using DG.Tweening;
using CalveNor.SyviRex.Functional;
using MessagePack;
using MessagePack.Resolvers;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Logger = CalveNor.SyviRex.Logging.Logger;
using BrotliStream = BrotliSharpLib.BrotliStream;

namespace CalveNor.SyviRex
{
    public class Utils 
    {
        private static void Swap(ref char a, ref char b)
        {
            if (a == b) return;

            var temp = a;
            a = b;
            b = temp;
        }
        
        /// <summary>
        /// Backtracking: each index from k to m is swapped into position k, the rest is permuted
        /// recursively, and the swap is undone so the shared array is restored for the next i. A
        /// new string is yielded only when k reaches m. Example: "AB" yields "AB" (i=0) then "BA"
        /// (i=1). Repeated letters give repeated strings, so "AAB" yields six.
        /// </summary>
        private static IEnumerable<string> GetPermutations(char[] list, int k, int m)
        {
            if (k == m) yield return new string(list);
            else
            {
                for (int i = k; i <= m; i++)
                {
                    Swap(ref list[k], ref list[i]);
                    foreach (var result in GetPermutations(list, k + 1, m))
                        yield return result;
                    Swap(ref list[k], ref list[i]);
                }
            }
        }
        
        public static IEnumerable<string> GetPermutations(string s)
        {
            // Input is upper-cased and sorted first, so "ba" and "AB" give the same sequence; an
            // empty string gives m = -1 and yields nothing.
            var list = s.ToUpper().ToCharArray();
            Array.Sort(list);
            return GetPermutations(list, 0, s.Length - 1);
        }      
        
        public static string GetAlphaOrderedPermutation(string s)
        {
            // Sorted upper-case letters, so "cab" gives "ABC" and anagrams share this key.
            var list = s.ToUpper().ToCharArray();
            Array.Sort(list);
            return new string(list);
        }

        /// <summary>
        /// The screen in pixels, from (0,0) to (width,height).
        /// </summary>
        public static Bounds GetScreenBounds()
        {
            Bounds b = new Bounds();
            b.SetMinMax(Vector3.zero, new Vector3(Screen.width, Screen.height, 0));
            return b;
        }

        public static string AsString(Vector2 v)
        {
            return $"Vector2({v.x}, {v.y})";
        }
        
        public static string AsString(Vector3 v)
        {
            return $"Vector3({v.x}, {v.y}, {v.z})";
        }
        
        public static string AsString(Vector2Int v)
        {
            return $"Vector2Int({v.x}, {v.y})";
        }
        
        public static string AsString(Vector3Int v)
        {
            return $"Vector3Int({v.x}, {v.y}, {v.z})";
        }
        
        public static string AsString(Bounds b)
        {
            var min = b.min;
            var max = b.max;
            return $"Bounds {min.x}->{max.x}, {min.y}->{max.y}, {min.z}->{max.z})";
        }
        
        /// <summary>
        /// Overload resolution prefers an exact match, so this overload is used when the argument's
        /// static type is IEnumerable&lt;T&gt;; a List&lt;T&gt; variable goes to
        /// AsString&lt;T&gt;(T) instead. The prefix is the runtime name of the IEnumerable&lt;T&gt;
        /// type.
        /// </summary>
        public static string AsString<T>(IEnumerable<T> v)
        {
            return $"{typeof(IEnumerable<T>)}({System.String.Join(", ", v)})";
        }

        public static string AsString<K, V>(IDictionary<K, V> v)
        {
            // Only the first 100 keys are printed, and values are left out.
            var keyEnumerable = v.Keys.Take(100);
            var keys = AsString(keyEnumerable);
            var values = "[not supported yet]";

            return $"{typeof(IDictionary<K, V>)}(keys: [{keys}], values: [{values}])";
        }

        public static string DictAsString<K, V>(IDictionary<K, V> v)
        {
            // Each pair is formatted as (key: k, value: v), and the tripled braces give literal
            // outer braces, for example {(key: a, value: 1)}.
            var items = v.Select(kvp => AsString(kvp));
            var list = System.String.Join(", ", items);
            return $"{{{list}}}";
        }

        public static string AsString<K, V>(KeyValuePair<K, V> kvp)
        {
            return $"(key: {kvp.Key}, value: {kvp.Value})";
        }

        public static string AsString<T>(T v)
        {
            return $"{v}";
        }

        public static string AsString2<T>(IEnumerable<T> l)
        {
            // A null item interpolates as an empty string, so items "a" and null print as "[a, ]".
            static string bad(T maybeNullItem)
            {
                return $"{maybeNullItem}";
            }

            return "[" + string.Join(", ", l.Select(bad)) + "]";
        }

        public static void DoAfterDelay(MonoBehaviour obj, float delayInSeconds, Action callback, bool doInstantlyIfNoDelay = false)
        {
            // Only with doInstantlyIfNoDelay and a delay of zero or less does the callback run
            // synchronously; otherwise it runs from a coroutine on obj, which Unity stops if obj
            // is destroyed or its GameObject deactivated.
            if (doInstantlyIfNoDelay && delayInSeconds <= 0)
            {
                callback?.Invoke();   
                return;
            }

            obj.StartCoroutine(VoidCoroutineWithDelay(callback, delayInSeconds));
        }
        
        /// <summary>
        /// Same as the overload above, with the delay and callback parameters swapped.
        /// </summary>
        public static void DoAfterDelay(MonoBehaviour obj, Action callback, float delayInSeconds, bool doInstantlyIfNoDelay = false)
        {
            DoAfterDelay(obj, delayInSeconds, callback, doInstantlyIfNoDelay);
        }

        internal static IEnumerator VoidCoroutineWithDelay(Action callback, float delayInSeconds)
        {
            yield return new WaitForSeconds(delayInSeconds);
            
            callback?.Invoke();
        }

        public static void SaveToJsonFile<T>(string filename, T data, bool compress = false)
        {
            // The whole indented JSON is also written to the log. Only the compress branch writes
            // anything, to filename + ".brotli" as a Brotli string.
            var json = JsonConvert.SerializeObject(data, Formatting.Indented);
            Debug.Log("Saving JSON " + filename + ": " + json);
            if (compress)
            {
                Logger.Log(() => "Compressing to file!");
                SaveToBrotliFile(filename + ".brotli", json);
            }
            else
            {
                Logger.Log(() => "Not saving to file!");
            }
        }

        public static void SaveToBinaryFile<T>(string filename, T data)
        {
            var serializer = JsonSerializer.CreateDefault();
            // FileMode.Create replaces any existing file; closing the writer flushes the text and
            // closes the file stream under it.
            Stream stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
            var writer = new StreamWriter(stream);
            serializer.Serialize(writer, data);
            writer.Close();
        }

        public static void SaveToMsgPackFile<T>(string filename, T data)
        {
            // These options must match LoadFromMsgPackFile, which builds the same ones.
            var options = MessagePackSerializerOptions.Standard
                .WithResolver(FSharpResolver.Instance)
                ;
            byte[] bytes = MessagePackSerializer.Serialize(data, options);
            File.WriteAllBytes(filename, bytes);
        }
        
        public static void LoadScriptableAsset<T>(string filename, out T data) where T : UnityEngine.Object
        {
            // Resources.Load yields null when no asset of type T exists at the path.
            data = UnityEngine.Resources.Load<T>(filename);
        }
        
        public static void SaveScriptableAsset<T>(string filename, T data) where T : UnityEngine.Object
        {
        }

        public static void LoadFromMsgPackFile<T>(string filename, out T data)
        {
            var bytes = File.ReadAllBytes(filename);
            var options = MessagePackSerializerOptions.Standard
                .WithResolver(FSharpResolver.Instance)
                ;

            data = MessagePackSerializer.Deserialize<T>(bytes, options);
        }

        /// <summary>
        /// Reads plain JSON text as written by SaveToBinaryFile; the reader is disposed at the end of the method.
        /// </summary>
        public static void LoadFromBinaryFile<T>(string filename, out T data)
        where T : class
        {
            using var textReader = new StreamReader(filename);

            data = (T)JsonSerializer.CreateDefault().Deserialize(textReader, typeof(T));
        }

        public static T LoadFromJsonFile<T>(string filename, bool isResourceFile = true, bool isCompressed = false)
        {
            var err = typeof(T).FullName;
            void better(Exception ex)
            {
                Logger.LogException(ex,
                    () =>
                        $"JsonConvert error [{err}] on '{filename}'\n{ex.Message}\n\n(Additional) check that all members are accessible, for example in classes add the 0 as the default constructor");
            }

            // Reader and serialization errors are logged and then replaced by a generic Exception
            // naming the path. Any other exception, such as the InvalidOperationException
            // LoadResource throws for a missing or empty resource, passes through unchanged.
            try
            {
              
                // Resources.Load takes paths without extension, so a ".json" suffix (5 characters)
                // is cut off, for example "levels/a.json" becomes "levels/a". Other paths are used
                // as given.
                var isJson = filename.ToLower().EndsWith(".json");
                var resource = filename; 
                // The check is case-insensitive, so "A.JSON" is cut too; with isCompressed the cut
                // name is then opened directly as a Brotli file path.
                if (isJson) resource = filename.Substring(0, filename.Length - 5);
                var file = LoadResource(resource, isCompressed);

                
                var deserializedClass = JsonConvert.DeserializeObject<T>(file);
                Debug.Log("Loading JSON " + filename);
                return deserializedClass;
            }
            catch (JsonReaderException ex)
            {
                better(ex);
            }
            catch (JsonSerializationException ex)
            {
                better(ex);
            }
            
            throw new Exception($"Possibly invalid resource path '{filename}'");
          
        }

        public static void LoadFromJsonFile<T>(string filename, out T data, bool isResourceFile = true, bool isCompressed = false)
        {
            data = LoadFromJsonFile<T>(filename, isResourceFile, isCompressed);
        }

        /// <summary>
        /// When using this method, make sure to add using statement!
        /// </summary>
        /// <param name="outputFilename"></param>
        /// <returns></returns>
        public static BinaryWriter GetBrotliCompressedWriter(string outputFilename)
        {
            // Disposing the returned writer is the caller's job, and it also disposes the
            // BrotliStream the writer wraps.
            var outputFile = File.OpenWrite(outputFilename);
            var outputStream = new BrotliStream(outputFile, CompressionMode.Compress);
            var writer = new BinaryWriter(outputStream);

            return writer;
        }
        
        public static void SaveToBrotliFile(string filename, string data)
        {
            using var writer = GetBrotliCompressedWriter(filename);
                 
            // BinaryWriter.Write(string) writes a length-prefixed UTF-8 string, which ReadString
            // in LoadFromBrotliFile expects.
            writer.Write(data);
        }

        public static string LoadFromBrotliFile(string filename)
        {
            using var reader = LoadFromBrotliFileToBinaryReader(filename);
            
            // Reads exactly one string, so only the first one in a file is returned.
            var str = reader.ReadString();
            return str;
        }
        
        /// <summary>
        /// When using this method, make sure to add using statement!
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static BinaryReader LoadFromBrotliFileToBinaryReader(string filename)
        {
            var inputFile = File.OpenRead(filename);
            var inputStream = new BrotliStream(inputFile, CompressionMode.Decompress);
            var reader = new BinaryReader(inputStream);
            return reader;
        }

        public static string LoadResource(string filename, bool isCompressed)
        {
            // Lines are joined with Environment.NewLine. Aggregate without a seed throws
            // InvalidOperationException on an empty sequence, which happens when LoadFile finds no
            // resource or only blank lines.
            return LoadFile(filename, 0, isCompressed).Select(s => s).Aggregate((prev, cur) => {
                var newLine = Environment.NewLine;
                return prev + newLine + cur;
            });
        }

        public static string[] LoadFile(string filename, int minExpectedLines = 0, bool isCompressed = false)
        {
            if (isCompressed)
            {
                // The compressed path skips the minExpectedLines check.
                return LoadFromBrotliFile(filename).Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            }
            
            var handle = UnityEngine.Resources.Load<TextAsset>(filename);
            if (handle == null)
            {
                // A missing resource returns an empty array after logging, whatever
                // minExpectedLines is.
                Logger.LogError(() => $"Resource {filename} could not be loaded!");
                return new string[0];
            }

            var contents = handle.text;
            // Every character of Environment.NewLine is a separator and empty entries are dropped,
            // so blank lines vanish. On Windows "a\r\n\r\nb" gives a and b, while on a platform
            // whose newline is "\n", CRLF text keeps a trailing \r on each line.
            var res = contents.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (res.Length < minExpectedLines)
            {
                throw new Exception("Resource(" + filename + ") only returned " + res.Length + " rows!");
            }
            // The text was already read into a string, so unloading the asset does not affect res.
            UnityEngine.Resources.UnloadAsset(handle);
            return res;
        }

        public static List<List<string>> LoadCsv(string filename, int minExpectedLines = 0)
        {
            // Fields are split at every comma with no handling of quotes, so a,"b,c" gives a, "b
            // and c".
            return LoadFile(filename, minExpectedLines).Select(l => 
                l.Split(System.String.Format(CultureInfo.InvariantCulture, "{0}", ',').ToCharArray()).Select(t =>
                    t.Split('\n')[0]).ToList()).ToList();
        }

        /// <summary>
        /// Returns all T components in children of parent transform
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static List<T> GetChildrenOfType<T>(Transform parent, bool includeInactive) where T : MonoBehaviour
        {
            // Unity's GetComponentsInChildren also returns components on parent itself, not only
            // on its children.
            return parent.GetComponentsInChildren<T>(includeInactive).Where(t => t != null).ToList();
        }
        

        /// <summary>
        /// Will attempt to set the desired number of items by activating and deactivating the initialized MonoBehaviours which are the direct children of the parent MonoBehaviour.
        /// Will fill up missing items with new gameObjects of the same type T of the parent given.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <param name="numChildren"></param>
        /// <returns></returns>
        public static List<T> SetNumChildren<T>(MonoBehaviour parent, int numChildren) where T : MonoBehaviour
        {
            return SetNumChildren<T>(parent.transform, numChildren);
        }

        public static List<T> SetNumChildren<T>(Transform parent, int numChildren) where T : MonoBehaviour
        {
            var children = parent.GetComponentsInDirectChildren<T>(true);
            var items = children.Where(t => t != null).ToList();

            // The returned list is the one MatchAmount resizes, so it ends up holding newAmount
            // entries.
            MatchAmount(numChildren, items, parent);

            return items;
        }

        public static void MatchAmount<T>(int newAmount, List<T> objs, MonoBehaviour parent) where T : MonoBehaviour =>
            MatchAmount(newAmount, objs, parent.transform);

        public static void MatchAmount<T>(int newAmount, List<T> objs, Transform parentTransform) where T : MonoBehaviour
        {
            // At most one loop does anything. The first destroys items from the end down to index
            // newAmount with DestroyImmediate. The second appends new GameObjects named after T in
            // upper case, each carrying a T component, parented to parentTransform at local
            // position zero. Example: 3 items with newAmount 5 adds two; with newAmount 1 it
            // destroys indices 2 and 1.
            var oldAmount = objs.Count;
            var type = typeof(T);
            for (int i = oldAmount - 1; i >= newAmount; i--)
            {
                var item = objs[i];
                if(item is null)
                    continue;
                
                if(item?.gameObject != null)
                    UnityEngine.Object.DestroyImmediate(item.gameObject);
                objs.RemoveAt(i);
            }
            for (int i = oldAmount; i < newAmount; i++)
            {
                GameObject newInstance = new GameObject(type.Name.ToUpper());
                var newSceneCard = newInstance.AddComponent(type);
                newInstance.transform.SetParent(parentTransform);
                newInstance.transform.localPosition = new Vector3(0, 0, 0);
                objs.Add((T)newSceneCard);
            }
        }

        public static void MatchAmount<T>(int newAmount, List<GameObject> objs, Transform parentTransform)
        {
            // Same resizing for plain GameObjects: T only supplies the name, and null entries are
            // removed without destroying anything. The add loop starts from the count left after
            // removal.
            for (int i = objs.Count - 1; i >= newAmount; i--)
            {
                var item = objs[i];
                if (item != null)
                    UnityEngine.Object.DestroyImmediate(objs[i]);
                objs.RemoveAt(i);
            }

            for (int i = objs.Count; i < newAmount; i++)
            {
                GameObject newInstance = new GameObject(typeof(T).Name.ToUpper());
                newInstance.transform.SetParent(parentTransform);
                newInstance.transform.localPosition = new Vector3(0, 0, 0);
                objs.Add(newInstance);
            }
        }

        public static Vector3 GetLocalPos(GameObject obj)
        {
            // Only a RectTransform reports a position; a plain Transform yields Vector3.zero.
            RectTransform rectTransform = obj.transform as RectTransform;
            return rectTransform != null ? rectTransform.localPosition : Vector3.zero;
        }
        
        public static Vector3 GetWorldPos(GameObject obj)
        {
            return obj.transform.position;
        }

        /// <summary>
        /// Can be used to adjust sorting order to the obj and its children, a value of 0 sets the values to the start.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="adjustment"></param>
        public static void AdjustSortingOrder(MonoBehaviour obj, int adjustment)
        {
            // Uses the first player when adjustment is 0 or less and the last when it is positive.
            // If that player has a Canvas, its sortingOrder becomes adjustment + 10 and obj's
            // Image is shown only for a non-zero adjustment. Example: adjustment 0 gives order 10
            // on the first player's canvas and hides the image. A missing PlayfabInitializer or an
            // empty Players list throws.
            var playfabInitializer = obj.GetComponentInChildren<PlayfabInitializer>();
            var player = playfabInitializer.Players.First();
            var player2 = playfabInitializer.Players.Last();
            var playerToAdjust = adjustment > 0 ? player2 : player;
            var canvas = playerToAdjust.GetComponentInChildren<Canvas>();
            if (canvas != null)
            {
                canvas.sortingOrder = adjustment + 10;
                var image = obj.GetComponent<Image>();
                if (image != null)
                    image.enabled = adjustment != 0;
            }
        }

        public static void PlayAudio(AudioClip clip, float pitch = 1f,
            float randomPitch = 0f, float volume = 1f, int channel = 0, bool waitForComplete = false, bool playOnEmptyChannel = true, 
            [CallerMemberName] string memberName = "")
        {
            AudioManager.Instance.Play(clip, pitch, randomPitch, volume, channel, waitForComplete, playOnEmptyChannel);
        }

        public static void PlayAudio(AudioClipWithVolume clip, float pitch = 1f,
            float randomPitch = 0f, float volume = 1f, int channel = 0, bool waitForComplete = false, bool playOnEmptyChannel = true, 
            [CallerMemberName] string memberName = "") 
        {
            // The clip's own volume multiplies the volume argument, so 0.5 with a clip volume of
            // 0.8 plays at 0.4.
            AudioManager.Instance.Play(clip.audioClip, pitch, randomPitch, volume * clip.volume, channel, waitForComplete, playOnEmptyChannel);
        }

        public static void PlayAudio(AudioClip[] arrayClip, float pitch = 1f,
            float randomPitch = 0f, float volume = 1f, int channel = 0, bool waitForComplete = false, bool playOnEmptyChannel = true) 
        {
            // Picks a uniform index, since the int Range excludes its maximum; an empty array
            // gives index 0 and the lookup throws.
            var clip = UnityEngine.Random.Range(0, arrayClip.Length);
            AudioManager.Instance.Play(arrayClip[clip], pitch, randomPitch, volume, channel, waitForComplete, playOnEmptyChannel);
        }

        /// <summary>
        /// The getter runs only while cachedValue is null; its result is stored through the ref, so
        /// later calls return it without calling getter.
        /// </summary>
        public static T GetCachedValue<T>(ref T? cachedValue, Func<T> getter) where T : struct 
            => cachedValue ??= getter();
    }

    /// <summary>
    /// F# types need formatters of their own; this code has none, so the standard ones serve.
    /// </summary>
    internal static class FSharpResolver
    {
        public static readonly IFormatterResolver Instance = StandardResolver.Instance;
    }
}
