using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CalveNor.Shared
{
    /// <summary>
    /// The app's singletons: objects registered here first, then components found in the scenes.
    /// </summary>
    internal class Container
    {
        internal static Container instance { get; } = new Container();

        private List<object> singletons = new List<object>();

        internal void RegisterSingleton(object singleton)
        {
            singletons.Add(singleton);
        }

        /// <summary>
        /// The singleton of the type or of a type derived from it.
        /// </summary>
        internal object GetSingletonByType(Type type)
        {
            return GetSingleton(type.IsInstanceOfType);
        }

        /// <summary>
        /// The singleton whose type, or one of its base types, has the given name.
        /// </summary>
        internal object GetSingletonByType(string typeName)
        {
            return GetSingleton(singleton =>
            {
                for (Type type = singleton.GetType(); type != null; type = type.BaseType)
                    if (type.Name == typeName)
                        return true;
                return false;
            });
        }

        private object GetSingleton(Predicate<object> match)
        {
            object singleton = singletons.Find(registered => registered != null && match(registered));
            if (singleton == null)
                singleton = Array.Find(Object.FindObjectsOfType<MonoBehaviour>(), component => match(component));
            return singleton;
        }
    }
}
