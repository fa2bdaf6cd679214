// Stand-in for UnityEngine.ScriptableObject: a data object made by CreateInstance, with Awake and OnEnable.
using System;

namespace UnityEngine
{
	public partial class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Cloner.FillDefaults(so);
			MonoBehaviourMessages.Call(so, "Awake");
			MonoBehaviourMessages.Call(so, "OnEnable");
			return so;
		}
	}

	internal static class MonoBehaviourMessages
	{
		internal static void Call(object target, string message)
		{
			for (Type t = target.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
			{
				System.Reflection.MethodInfo m = t.GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
				{
					m.Invoke(target, null);
					return;
				}
			}
		}
	}
}
