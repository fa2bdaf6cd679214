// Stand-in for UnityEngine.Resources and TextAsset: text files come from the Resources folder beside the binaries, prefabs from registered builders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public partial class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() : this("") { }

		public TextAsset(string text)
		{
			data = Encoding.UTF8.GetBytes(text);
		}

		internal TextAsset(byte[] bytes)
		{
			data = bytes;
		}

		public string text => Encoding.UTF8.GetString(data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? data.AsSpan(3) : data);
		public byte[] bytes => (byte[])data.Clone();
		public override string ToString() => text;
	}

	public partial class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static partial class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".yml", ".fnt" };
		static readonly Dictionary<string, Func<Object>> builders = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
		static bool hooked;

		internal static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

		// A prefab's builder, by its Resources path: built once, as a prefab, when first loaded.
		public static void AddPrefab(string path, Func<GameObject> build)
		{
			AddAsset(path, () => PlayerLoop.BuildPrefab(build));
		}

		// Any other asset's builder (a placeholder clip, sprite, ScriptableObject), by its Resources path.
		public static void AddAsset(string path, Func<Object> build)
		{
			builders[path] = build;
			cache.Remove(path);
		}

		static Object Find(string path)
		{
			if (cache.TryGetValue(path, out Object hit) && hit)
				return hit;
			Object found = null;
			if (builders.TryGetValue(path, out Func<Object> build))
				found = build();
			else
			{
				// Only files with these text extensions are read from disk, each as a TextAsset;
				// Unity also loads textures, audio and other assets by path.
				string file = textExtensions.Select(e => Path.Combine(Folder, path + e)).FirstOrDefault(File.Exists);
				if (file != null)
					found = new TextAsset(File.ReadAllBytes(file));
			}
			if (found != null)
			{
				found.name = Path.GetFileName(path);
				cache[path] = found;
			}
			return found;
		}

		static Object As(Object asset, Type type)
		{
			if (asset == null || type.IsInstanceOfType(asset))
				return asset;
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return null;
		}

		public static Object Load(string path) => Find(path);
		public static Object Load(string path, Type systemTypeInstance) => As(Find(path), systemTypeInstance);
		public static T Load<T>(string path) where T : Object => (T)As(Find(path), typeof(T));

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string prefix = path.Trim('/');
			List<string> paths = builders.Keys.Where(k => prefix.Length == 0 || k.StartsWith(prefix + "/", StringComparison.OrdinalIgnoreCase) || k.Equals(prefix, StringComparison.OrdinalIgnoreCase)).ToList();
			string dir = Path.Combine(Folder, prefix);
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => textExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f, StringComparer.Ordinal))
				{
					string rel = Path.GetRelativePath(Folder, file).Replace('\\', '/');
					paths.Add(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length));
				}
			return paths.Distinct(StringComparer.OrdinalIgnoreCase).Select(p => As(Find(p), systemTypeInstance)).Where(o => o != null).ToArray();
		}

		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

		// The operation completes at the start of the next frame: Unity finishes it in a later frame, not at once.
		static T Pending<T>(T op) where T : AsyncOperation
		{
			if (!hooked)
			{
				hooked = true;
				PlayerLoop.FrameStart += () =>
				{
					foreach (AsyncOperation r in loading.ToArray())
					{
						loading.Remove(r);
						r.Complete();
					}
				};
			}
			loading.Add(op);
			return op;
		}

		public static ResourceRequest LoadAsync(string path, Type type) => Pending(new ResourceRequest { asset = As(Find(path), type) });

		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (string key in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToArray())
				cache.Remove(key);
		}

		/// <summary>
		/// Frees nothing: the cache keeps every asset, and the operation only completes at the next
		/// frame start; Unity unloads assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => Pending(new AsyncOperation());
	}
}
