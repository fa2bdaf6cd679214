// Stand-in for Save Game Free (BayatGames): each identifier is a JSON file in Application.persistentDataPath.
using System;
using System.IO;
using Newtonsoft.Json;

namespace BayatGames.SaveGameFree
{
	public static class SaveGame
	{
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			Converters = { new UnityObjectConverter() }
		};

		private static string PathOf(string identifier)
		{
			return Path.Combine(UnityEngine.Application.persistentDataPath, identifier);
		}

		public static void Save<T>(string identifier, T obj)
		{
			File.WriteAllText(PathOf(identifier), JsonConvert.SerializeObject(obj, settings));
		}

		public static T Load<T>(string identifier, T defaultValue)
		{
			return TryLoad(identifier, out T value) ? value : defaultValue;
		}

		public static bool TryLoad<T>(string identifier, out T value)
		{
			if (!File.Exists(PathOf(identifier)))
			{
				value = default;
				return false;
			}
			value = JsonConvert.DeserializeObject<T>(File.ReadAllText(PathOf(identifier)), settings);
			return true;
		}

		// Scene objects are saved by name and come back as null, as a save file cannot hold them.
		private class UnityObjectConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType)
			{
				return typeof(UnityEngine.Object).IsAssignableFrom(objectType);
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				writer.WriteValue(((UnityEngine.Object)value).name);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				return null;
			}
		}
	}
}
