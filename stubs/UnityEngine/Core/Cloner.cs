// Stand-in for Unity's Instantiate: a deep clone the way its serializer copies, references into the clone remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Transform parent, bool worldSpace)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null)
			{
				Object copy = (Object)CopyObject(original, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = null;
			PlayerLoop.Build(() =>
			{
				clone = CreateShells(sourceGo, map);
				foreach (KeyValuePair<object, object> pair in map.ToArray())
					if (pair.Key is Component src && !(src is Transform))
						CopyFields(src, pair.Value, map);
				clone.name = sourceGo.name + "(Clone)";
				if (parent != null)
				{
					if (worldSpace)
						clone.transform.SetParent(parent, true);
					else
					{
						Transform t = clone.transform;
						Vector3 lp = t.localPosition, ls = t.localScale;
						Quaternion lr = t.localRotation;
						t.SetParent(parent, false);
						t.localPosition = lp;
						t.localRotation = lr;
						t.localScale = ls;
					}
				}
				else if (!worldSpace && sourceGo.transform.parent != null)
				{
					clone.transform.position = sourceGo.transform.position;
					clone.transform.rotation = sourceGo.transform.rotation;
				}
				foreach (object c in map.Values)
					(c as ISerializationCallbackReceiver)?.OnAfterDeserialize();
				PlayerLoop.Refresh(clone);
			});
			return original is Component ? (Object)map[original] : clone;
		}

		static GameObject CreateShells(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.SetActive(src.activeSelf);
			map[src] = go;
			if (src.transform is RectTransform)
				go.ReplaceTransformWithRect();
			go.transform.CopyFrom(src.transform);
			map[src.transform] = go.transform;
			foreach (Component c in src.components.Skip(1).Where(c => !c.destroyed))
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
				if (c is Behaviour b)
					((Behaviour)copy).SetEnabledSilently(b.enabled);
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject childCopy = CreateShells(child.gameObject, map);
				childCopy.transform.SetParent(go.transform, false);
				childCopy.transform.CopyFrom(child);
			}
			return go;
		}

		static bool IsSerialized(FieldInfo f, bool engineType)
		{
			if (f.IsStatic || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
				return false;
			if (f.DeclaringType.Assembly == engine && (f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Component)
				|| f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour) || f.DeclaringType == typeof(Transform)))
				return false;
			if (engineType)
				return true;
			if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>) || f.FieldType.IsArray && f.FieldType.GetArrayRank() > 1)
				return false;
			return f.IsDefined(typeof(SerializeReference), true) || (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && IsSerializedType(f.FieldType);
		}

		// Unity serializes Unity objects and classes marked [Serializable] (and arrays and lists of them); other classes stay as their initialiser made them.
		static bool IsSerializedType(Type t)
		{
			if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				t = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
			return !t.IsClass || t == typeof(string) || t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == engine || typeof(Object).IsAssignableFrom(t);
		}

		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f, t.Assembly == engine || t.Assembly == typeof(object).Assembly && !IsCollection(t)))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		/// <summary>Gives null serialized fields the values Unity's serializer gives them: "", empty arrays and lists, new serializable objects.</summary>
		internal static void FillDefaults(object o, int depth = 0)
		{
			foreach (FieldInfo f in Fields(o.GetType()))
			{
				Type t = f.FieldType;
				object value = f.GetValue(o);
				if (f.DeclaringType.Assembly == engine || depth > 6)
					continue;
				if (value == null && t == typeof(string))
					f.SetValue(o, "");
				else if (value == null && t.IsArray && t.GetArrayRank() == 1)
					f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (value == null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(o, Activator.CreateInstance(t));
				else if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !IsCollection(t)
					&& (t.IsSerializable || t.Assembly == engine) && !t.ContainsGenericParameters && t.GetConstructor(Type.EmptyTypes) != null)
				{
					if (value == null)
					{
						value = Activator.CreateInstance(t);
						f.SetValue(o, value);
					}
					if (t.Assembly != engine)
						FillDefaults(value, depth + 1);
				}
			}
		}

		static bool IsCollection(Type t) => typeof(IEnumerable).IsAssignableFrom(t);

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			(src as ISerializationCallbackReceiver)?.OnBeforeSerialize();
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, Map(f.GetValue(src), map, 0));
		}

		static object CopyObject(object src, Dictionary<object, object> map)
		{
			object dst = Activator.CreateInstance(src.GetType(), true);
			CopyFields(src, dst, map);
			(dst as ISerializationCallbackReceiver)?.OnAfterDeserialize();
			return dst;
		}

		static object Map(object value, Dictionary<object, object> map, int depth)
		{
			// Past twelve levels of nesting the original object is handed back uncopied, so clone
			// and original share it, whereas Unity's Instantiate gives the clone its own copy of
			// each serialized plain object.
			if (value == null || depth > 12)
				return value;
			if (value is Object o)
				return map.TryGetValue(o, out object mapped) ? mapped : value;
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || type.Assembly == engine && type.IsValueType)
				return value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Map(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					copy.Add(Map(item, map, depth + 1));
				return copy;
			}
			if (type.IsValueType && type.Assembly == typeof(object).Assembly)
				return value;
			if (!type.IsSerializable && type.Assembly != engine || typeof(Delegate).IsAssignableFrom(type))
				return type.IsValueType ? value : null;
			object dst = Activator.CreateInstance(type, true);
			(value as ISerializationCallbackReceiver)?.OnBeforeSerialize();
			foreach (FieldInfo f in Fields(type))
				f.SetValue(dst, Map(f.GetValue(value), map, depth + 1));
			(dst as ISerializationCallbackReceiver)?.OnAfterDeserialize();
			return dst;
		}
	}
}
