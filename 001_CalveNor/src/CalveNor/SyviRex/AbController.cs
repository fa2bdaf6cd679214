using System;
using System.Collections.Generic;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// Experiment values by type: the defaults the type's code sets (nothing comes from a server), or
    /// the value last added for debugging.
    /// </summary>
    public class AbController
    {
        public static readonly AbController Instance = new AbController();

        private readonly Dictionary<Type, object> values = new Dictionary<Type, object>();

        public T Get<T>() where T : new()
        {
            if (!values.TryGetValue(typeof(T), out object value))
                values[typeof(T)] = value = new T();
            return (T)value;
        }

        public T AddForDebug<T>(T value)
        {
            values[typeof(T)] = value;
            return value;
        }
    }
}
