using System;
using System.Linq;
using System.Reflection;

namespace CalveNor.Scenes
{
	/// <summary>
	/// Registers every scene and prefab builder with the engine stand-in, as a built app's scene list and Resources do:
	/// each static class of this namespace with a `static void Register()` registers its own scenes and prefabs.
	/// </summary>
	public static class Builders
	{
		static bool registered;

		public static void RegisterAll()
		{
			if (registered)
				return;
			registered = true;
			foreach (Type type in typeof(Builders).Assembly.GetTypes().Where(t => t.Namespace == typeof(Builders).Namespace && t != typeof(Builders)).OrderBy(t => t.Name))
				type.GetMethod("Register", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(null, null);
		}
	}
}
