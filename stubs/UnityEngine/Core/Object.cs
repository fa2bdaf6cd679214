// Stand-in for UnityEngine.Object: names, identity, destroyed-equals-null, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Object
	{
		static int nextInstanceId = 1;
		readonly int instanceId = nextInstanceId++;
		internal bool destroyed;
		string objectName;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return (name ?? "") + " (" + GetType().FullName + ")";
		}

		static bool IsAlive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return IsAlive(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aliveA = IsAlive(a), aliveB = IsAlive(b);
			if (!aliveA || !aliveB)
				return aliveA == aliveB;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && !IsAlive(this);
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsAlive(obj))
				return;
			if (t > 0f)
				PlayerLoop.Delay(t, () => Destroy(obj));
			else
				PlayerLoop.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if (IsAlive(obj))
				obj.DestroyNow();
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// Any object is moved with its root into the persistent scene in this stub, unlike
			// Unity, which only accepts root objects or their components and warns otherwise.
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.scene = SceneManagement.Scene.DontDestroyOnLoad;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, false);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return Instantiate(original, parent, false);
		}

		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
		{
			return (T)Cloner.Clone(original, parent, instantiateInWorldSpace);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Instantiate(original, position, rotation, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			T clone = (T)Cloner.Clone(original, parent, true);
			Transform t = clone as Transform ?? (clone as GameObject)?.transform ?? (clone as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, false);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Clone(original, parent, false);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T FindObjectOfType<T>(bool includeInactive) where T : Object
		{
			return FindObjectsOfType<T>(includeInactive).FirstOrDefault();
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>(false);
		}

		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
		{
			return FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return FindObjectsOfType(type, false);
		}

		public static Object[] FindObjectsOfType(Type type, bool includeInactive)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.AllInScenes())
			{
				if (!includeInactive && !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.enabled))
						found.Add(c);
			}
			return found.ToArray();
		}
	}

	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}
}
