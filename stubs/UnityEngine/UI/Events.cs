// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvents with persistent (target, method) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// A listener set in the inspector: Instantiate copies it and points the target at the clone.
	[Serializable]
	internal sealed class PersistentCall
	{
		public Object target;
		public string methodName;
		public bool hasArgument;
		public object argument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();
		[NonSerialized] readonly List<Delegate> runtimeCalls = new List<Delegate>();

		public int GetPersistentEventCount()
		{
			return persistentCalls.Count;
		}

		// What the inspector does: a call to target's method by name (builders wire scenes with it).
		public void AddPersistentListener(Object target, string methodName)
		{
			persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
		}

		public void AddPersistentListener(Object target, string methodName, object argument)
		{
			persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, hasArgument = true, argument = argument });
		}

		protected void AddCall(Delegate call)
		{
			runtimeCalls.Add(call);
		}

		protected void RemoveCall(Delegate call)
		{
			runtimeCalls.RemoveAll(d => d.Equals(call));
		}

		public void RemoveAllListeners()
		{
			runtimeCalls.Clear();
		}

		protected void Call(object[] args, Action<Delegate> callRuntime)
		{
			// These persistent calls have no call state, so none can be turned off as with Unity's
			// Off state. Each method is picked by how its parameters fit the arguments, not by a
			// listener mode stored with the call as in Unity.
			foreach (PersistentCall call in persistentCalls.ToArray())
			{
				if (!call.target || string.IsNullOrEmpty(call.methodName))
					continue;
				object[] a = call.hasArgument ? new[] { call.argument } : args;
				MethodInfo m = FindMethod(call.target.GetType(), call.methodName, a);
				if (m == null && a.Length > 0)
					m = FindMethod(call.target.GetType(), call.methodName, a = new object[0]);
				if (m == null)
					continue;
				try
				{
					m.Invoke(m.IsStatic ? null : call.target, a);
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
			foreach (Delegate d in runtimeCalls.ToArray())
				callRuntime(d);
		}

		static MethodInfo FindMethod(Type type, string name, object[] args)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && Fits(x.GetParameters(), args));
				if (m != null)
					return m;
			}
			return null;
		}

		static bool Fits(ParameterInfo[] ps, object[] args)
		{
			if (ps.Length != args.Length)
				return false;
			for (int i = 0; i < ps.Length; i++)
				if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i]))
					return false;
			return true;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => AddCall(call);
		public void RemoveListener(UnityAction call) => RemoveCall(call);
		public void Invoke() => Call(new object[0], d => ((UnityAction)d)());
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => AddCall(call);
		public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
		public void Invoke(T0 arg0) => Call(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
	}
}
