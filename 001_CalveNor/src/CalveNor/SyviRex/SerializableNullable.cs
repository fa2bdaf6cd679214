/*
 * A nullable value that Unity can serialize, stored as the value plus a hasValue flag, with
 * implicit conversions to and from T and Nullable<T>.
 */
using System;

namespace CalveNor.SyviRex {
    [Serializable]
    public struct SerializableNullable<T> where T : struct
    {
        [UnityEngine.SerializeField] private T v;
        [UnityEngine.SerializeField] private bool hasValue;

        public T Value => v;
        public bool HasValue => hasValue;

        public SerializableNullable(bool hasValue, T v) {
            this.hasValue = hasValue;
            this.v = v;
        }

        private SerializableNullable(T v) : this(true,v) {

        }

        public static implicit operator SerializableNullable<T>(T value)
        {
            return new SerializableNullable<T>(value);
        }

        public static implicit operator SerializableNullable<T>(Nullable<T> value)
        {
            // A null Nullable becomes default, whose hasValue is false.
            return value != null ? new SerializableNullable<T>(value.Value) : default(SerializableNullable<T>);
        }

        public static implicit operator Nullable<T>(SerializableNullable<T> value)
        {
            // When hasValue is false, v is dropped, even if the public constructor stored one.
            return value.hasValue ? new Nullable<T>(value.v) : null;
        }
    }
}
