// Stand-in for UnityEngine.JsonUtility: Unity's rules (public or [SerializeField] fields, [Serializable] nested types, no dictionaries or properties), via reflection and System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class JsonUtility
	{
		static readonly Assembly engine = typeof(Object).Assembly;

		public static string ToJson(object obj) => ToJson(obj, false);

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
				return "";
			using MemoryStream stream = new MemoryStream();
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
			{
				if (obj.GetType().IsPrimitive || obj is string || IsList(obj.GetType()))
				{
					writer.WriteStartObject();
					writer.WriteEndObject();
				}
				else
					WriteObject(writer, obj);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			if (type.IsPrimitive || type == typeof(string) || type.IsAbstract)
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			// Any type with a constructor is built here, including MonoBehaviour and
			// ScriptableObject types, which Unity refuses in FromJson and only fills through
			// FromJsonOverwrite.
			object target = Activator.CreateInstance(type, true);
			Read(Parse(json), ref target);
			return target;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json))
				return;
			Read(Parse(json), ref objectToOverwrite);
		}

		static JsonElement Parse(string json)
		{
			try
			{
				using JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
				return doc.RootElement.Clone();
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message);
			}
		}

		static bool IsList(Type t) => t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		static Type ElementOf(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (IsList(t))
				return !IsList(ElementOf(t)) && Serializable(ElementOf(t));
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType && typeof(IDictionary).IsAssignableFrom(t))
				return false;
			return t.IsValueType && t.Assembly == engine || t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
				chain.Insert(0, t);
			bool engineValue = type.IsValueType && type.Assembly == engine;
			foreach (Type t in chain)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (engineValue || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType))
						yield return f;
		}

		static string NameOf(FieldInfo f)
		{
			string n = f.Name;
			if (f.DeclaringType.Assembly == engine && n.StartsWith("m_") && n.Length > 2)
				return char.ToLowerInvariant(n[2]) + n.Substring(3);
			return n;
		}

		static void WriteObject(Utf8JsonWriter w, object obj)
		{
			w.WriteStartObject();
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				w.WritePropertyName(NameOf(f));
				WriteValue(w, f.GetValue(obj), f.FieldType);
			}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object value, Type type)
		{
			if (type == typeof(string))
				w.WriteStringValue((string)value ?? "");
			else if (type == typeof(bool))
				w.WriteBooleanValue((bool)value);
			else if (type.IsEnum)
				w.WriteNumberValue(System.Convert.ToInt64(value));
			else if (type == typeof(float))
				w.WriteNumberValue((float)value);
			else if (type == typeof(double))
				w.WriteNumberValue((double)value);
			else if (type == typeof(ulong))
				w.WriteNumberValue((ulong)value);
			else if (type == typeof(char))
				w.WriteNumberValue((char)value);
			else if (type.IsPrimitive)
				w.WriteNumberValue(System.Convert.ToInt64(value));
			else if (typeof(Object).IsAssignableFrom(type))
			{
				w.WriteStartObject();
				w.WriteNumber("instanceID", value is Object o && o ? o.GetInstanceID() : 0);
				w.WriteEndObject();
			}
			else if (IsList(type))
			{
				w.WriteStartArray();
				if (value != null)
					foreach (object item in (IEnumerable)value)
						WriteValue(w, item, ElementOf(type));
				w.WriteEndArray();
			}
			else
				WriteObject(w, value ?? Activator.CreateInstance(type, true));
		}

		static void Read(JsonElement json, ref object target)
		{
			if (json.ValueKind != JsonValueKind.Object)
				return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (!json.TryGetProperty(NameOf(f), out JsonElement e))
					continue;
				if (ReadValue(e, f.FieldType, f.GetValue(target), out object value))
					f.SetValue(target, value);
			}
		}

		static bool ReadValue(JsonElement e, Type type, object existing, out object value)
		{
			value = null;
			switch (e.ValueKind)
			{
				case JsonValueKind.String:
					if (type != typeof(string))
						return false;
					value = e.GetString();
					return true;
				case JsonValueKind.True:
				case JsonValueKind.False:
					if (type != typeof(bool))
						return false;
					value = e.GetBoolean();
					return true;
				case JsonValueKind.Number:
					if (type.IsEnum)
						value = Enum.ToObject(type, e.GetInt64());
					else if (type == typeof(bool))
						value = e.GetDouble() != 0;
					else if (type.IsPrimitive)
						value = System.Convert.ChangeType(type == typeof(float) || type == typeof(double) ? e.GetDouble() : (object)e.GetDecimal(), type);
					else
						return false;
					return true;
				case JsonValueKind.Array:
					if (!IsList(type))
						return false;
					Type element = ElementOf(type);
					List<object> items = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						items.Add(ReadValue(item, element, null, out object v) ? v : element.IsValueType ? Activator.CreateInstance(element) : null);
					if (type.IsArray)
					{
						Array array = Array.CreateInstance(element, items.Count);
						for (int i = 0; i < items.Count; i++)
							array.SetValue(items[i], i);
						value = array;
					}
					else
					{
						IList list = (IList)Activator.CreateInstance(type);
						foreach (object item in items)
							list.Add(item);
						value = list;
					}
					return true;
				case JsonValueKind.Object:
					if (type.IsPrimitive || type == typeof(string) || IsList(type) || typeof(Object).IsAssignableFrom(type))
						return false;
					value = existing ?? Activator.CreateInstance(type, true);
					Read(e, ref value);
					return true;
				default:
					return false;
			}
		}
	}
}
