// Stand-in for Easy Save 3 (ES3): keyed values kept as JSON objects in files of the persistent data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

public static class ES3
{
	// Public fields and settable properties; what ES3 keeps apart (object references) or in its own form (grids, enumerable
	// classes that are no collection) is left out.
	static readonly JsonSerializerOptions options = new JsonSerializerOptions
	{
		IncludeFields = true,
		IgnoreReadOnlyProperties = true,
		TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { t => RemoveWhere(t.Properties, p => LeftOut(p.PropertyType)) } },
	};

	static bool LeftOut(System.Type t) => typeof(Object).IsAssignableFrom(t) || t.IsArray && t.GetArrayRank() > 1
		|| typeof(System.Collections.IEnumerable).IsAssignableFrom(t) && !typeof(System.Collections.ICollection).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;

	static void RemoveWhere(IList<JsonPropertyInfo> properties, System.Func<JsonPropertyInfo, bool> leaveOut)
	{
		for (int i = properties.Count - 1; i >= 0; i--)
			if (leaveOut(properties[i]))
				properties.RemoveAt(i);
	}
	// Files read or written so far, by full path; Save writes through, so this only saves reads.
	static readonly Dictionary<string, JsonObject> cache = new Dictionary<string, JsonObject>();

	static string PathOf(string file) => Path.Combine(Application.persistentDataPath, file);

	static JsonObject Read(string file)
	{
		string path = PathOf(file);
		if (!cache.TryGetValue(path, out JsonObject data))
			cache[path] = data = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
		return data;
	}

	public static bool FileExists(string file) => File.Exists(PathOf(file));

	public static bool KeyExists(string key, string file) => Read(file).ContainsKey(key);

	public static T Load<T>(string key, string file)
	{
		JsonNode node = Read(file)[key];
		if (node == null)
			throw new KeyNotFoundException($"Key \"{key}\" was not found in file \"{file}\"");
		return node.Deserialize<T>(options);
	}

	public static void Save<T>(string key, T value, string file)
	{
		Read(file)[key] = JsonSerializer.SerializeToNode(value, options);
		StoreCachedFile(file);
	}

	public static void StoreCachedFile(string file)
	{
		File.WriteAllText(PathOf(file), Read(file).ToJsonString());
	}
}
