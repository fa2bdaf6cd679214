// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: messages, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public partial class Component : Object
	{
		GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform => owner.transform;

		public override string name
		{
			get { return owner != null ? owner.name : base.name; }
			set { if (owner != null) owner.name = value; else base.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public bool CompareTag(string t) => owner.CompareTag(t);
		public T GetComponent<T>() => owner.GetComponent<T>();
		public Component GetComponent(Type type) => owner.GetComponent(type);
		public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
		public T[] GetComponents<T>() => owner.GetComponents<T>();
		public void GetComponents<T>(List<T> results) => owner.GetComponents(results);
		public Component[] GetComponents(Type type) => owner.GetComponents(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => owner.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => owner.GetComponentsInChildren(includeInactive, results);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => owner.GetComponentsInChildren(type, includeInactive);
		public T GetComponentInParent<T>(bool includeInactive = false) => owner.GetComponentInParent<T>(includeInactive);
		public Component GetComponentInParent(Type type, bool includeInactive = false) => owner.GetComponentInParent(type, includeInactive);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => owner.GetComponentsInParent<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => owner.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => owner.BroadcastMessage(methodName, parameter, options);

		internal override void DestroyNow()
		{
			// Destroying a Transform in this stub destroys its whole game object, unlike Unity,
			// which refuses to destroy a Transform component and logs an error instead.
			if (this is Transform)
			{
				owner.DestroyNow();
				return;
			}
			if (this is MonoBehaviour mb)
			{
				if (owner.Live)
					mb.Deactivate();
				if (mb.awoken)
					mb.CallMessage("OnDestroy", null);
			}
			base.DestroyNow();
			owner.components.Remove(this);
		}
	}

	public partial class Behaviour : Component
	{
		bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
					return;
				enabledFlag = value;
				if (gameObject != null)
					PlayerLoop.Refresh(gameObject);
			}
		}

		internal void SetEnabledSilently(bool value)
		{
			enabledFlag = value;
		}

		public bool isActiveAndEnabled => enabledFlag && gameObject != null && gameObject.activeInHierarchy;
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableCalled;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<PlayerLoop.Timed> invokes = new List<PlayerLoop.Timed>();

		public bool useGUILayout { get; set; } = true;

		static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo FindMessage(Type type, string message)
		{
			if (messageCache.TryGetValue((type, message), out MethodInfo m))
				return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == message && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			messageCache[(type, message)] = m;
			return m;
		}

		internal bool HasMessage(string message) => FindMessage(GetType(), message) != null;

		internal object CallMessage(string message, object arg)
		{
			MethodInfo m = FindMessage(GetType(), message);
			if (m == null)
				return null;
			object result;
			try
			{
				result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
			if (result is IEnumerator routine && message != "OnDestroy")
				StartCoroutine(routine);
			return result;
		}

		internal void Activate()
		{
			if (!awoken)
			{
				awoken = true;
				CallMessage("Awake", null);
				if (destroyed || !gameObject.Live)
					return;
			}
			if (enabled && !onEnableCalled)
			{
				onEnableCalled = true;
				CallMessage("OnEnable", null);
			}
		}

		internal void Deactivate(bool objectInactive = true)
		{
			if (objectInactive)
				StopAllCoroutines();
			if (!onEnableCalled)
				return;
			onEnableCalled = false;
			CallMessage("OnDisable", null);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				throw new ArgumentNullException(nameof(routine));
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return StartCoroutine((IEnumerator)r);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.Stop();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.Routine == routine)
					c.Stop();
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.Routine.GetType().Name.Contains("<" + methodName + ">"))
					c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
				c.Stop();
		}

		Action InvokeAction(string methodName)
		{
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return () =>
			{
				if (this && isActiveAndEnabled)
					m?.Invoke(this, null);
			};
		}

		public void Invoke(string methodName, float time)
		{
			invokes.Add(PlayerLoop.Delay(time, InvokeAction(methodName), -1f, methodName, this));
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(PlayerLoop.Delay(time, InvokeAction(methodName), repeatRate, methodName, this));
		}

		public void CancelInvoke()
		{
			foreach (PlayerLoop.Timed t in invokes)
				t.cancelled = true;
			invokes.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			foreach (PlayerLoop.Timed t in invokes.Where(x => x.name == methodName).ToArray())
			{
				t.cancelled = true;
				invokes.Remove(t);
			}
		}

		public bool IsInvoking()
		{
			return invokes.Any(t => !t.cancelled && !t.done);
		}

		public bool IsInvoking(string methodName)
		{
			return invokes.Any(t => t.name == methodName && !t.cancelled && !t.done);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent)
		{
			m_Type1 = requiredComponent2;
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2)
		{
			m_Type2 = requiredComponent3;
		}
	}
}
