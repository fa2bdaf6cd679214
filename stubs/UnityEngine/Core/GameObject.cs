// Stand-in for UnityEngine.GameObject: components, active flags, hierarchy lookups, scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		bool activeSelfFlag = true;
		Scene ownScene;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			ownScene = PlayerLoop.SceneForNewObjects;
			all.Add(this);
			AddComponentInternal(typeof(Transform), false);
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool rect) : this(name)
		{
			if (rect)
				ReplaceTransformWithRect();
		}

		internal void ReplaceTransformWithRect()
		{
			if (components[0] is RectTransform)
				return;
			Transform old = (Transform)components[0];
			RectTransform rt = new RectTransform();
			rt.gameObject = this;
			rt.CopyFrom(old);
			rt.TakePlaceOf(old);
			components[0] = rt;
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }

		public Scene scene
		{
			get { Transform p = transform.parent; return p != null ? p.gameObject.scene : ownScene; }
			internal set { ownScene = value; }
		}

		public bool activeSelf => activeSelfFlag;

		public bool activeInHierarchy
		{
			get { return activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool Live => activeInHierarchy && !destroyed && scene.isLoaded;

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value)
				return;
			activeSelfFlag = value;
			PlayerLoop.Refresh(this);
		}

		public bool CompareTag(string t)
		{
			return tag == t;
		}

		internal static IEnumerable<GameObject> AllInScenes()
		{
			foreach (GameObject go in all.ToArray())
				if (!go.destroyed && go.scene.isLoaded)
					yield return go;
		}

		internal static IEnumerable<GameObject> RootsOf(Scene s)
		{
			return all.Where(g => !g.destroyed && g.transform.parent == null && g.ownScene == s);
		}

		internal Component AddComponentInternal(Type type, bool notify)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t == typeof(RectTransform))
						ReplaceTransformWithRect();
					else if (t != null && GetComponent(t) == null)
						AddComponentInternal(t, notify);
			if (notify)
				PlayerLoop.Refresh(this);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform))
			{
				ReplaceTransformWithRect();
				return transform;
			}
			return AddComponentInternal(componentType, true);
		}

		internal IEnumerable<Component> Alive => components.Where(c => !c.destroyed);

		public Component GetComponent(Type type)
		{
			return Alive.FirstOrDefault(type.IsInstanceOfType);
		}

		public Component GetComponent(string type)
		{
			return Alive.FirstOrDefault(c => c.GetType().Name == type);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public bool TryGetComponent<T>(out T component)
		{
			component = GetComponent<T>();
			return component != null && !(component is Object o && !o);
		}

		public T[] GetComponents<T>()
		{
			return Alive.OfType<T>().ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
		}

		public Component[] GetComponents(Type type)
		{
			return Alive.Where(type.IsInstanceOfType).ToArray();
		}

		internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				yield break;
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject g in child.gameObject.SelfAndDescendants(includeInactive))
					yield return g;
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			return SelfAndDescendants(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponentsInChildren<T>(includeInactive));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
		}

		internal IEnumerable<GameObject> SelfAndAncestors()
		{
			for (Transform t = transform; t != null; t = t.parent)
				yield return t.gameObject;
		}

		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			return (T)(object)GetComponentInParent(typeof(T), includeInactive);
		}

		public Component GetComponentInParent(Type type, bool includeInactive = false)
		{
			return SelfAndAncestors().Where(g => includeInactive || g.activeInHierarchy).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			return SelfAndAncestors().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in AllInScenes().Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]))
				{
					Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				return null;
			}
			return AllInScenes().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return AllInScenes().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (Component c in Alive.ToArray())
				if (c is MonoBehaviour mb)
					mb.CallMessage(methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (GameObject g in SelfAndDescendants(false).ToArray())
				g.SendMessage(methodName, parameter, options);
		}

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			bool wasLive = Live;
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray())
			{
				if (wasLive && c is MonoBehaviour mb)
					mb.Deactivate();
				if (c is MonoBehaviour m && m.awoken)
					m.CallMessage("OnDestroy", null);
				c.destroyed = true;
			}
			destroyed = true;
			all.Remove(this);
			transform.DetachFromParent();
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public enum PrimitiveType
	{
		Sphere,
		Capsule,
		Cylinder,
		Cube,
		Plane,
		Quad
	}
}
