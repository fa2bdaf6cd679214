using System;
using System.Linq;

#pragma warning disable 0649

namespace CalveNor.Shared {
    /// <summary>
    /// State type is limited to value types that implement IConvertible, such as enums.
    /// </summary>
    internal class StateMachine<T> where T : struct, IConvertible {
        private T _state;

        /// <summary>
        /// Private lock object that reads and transitions can be synchronised on.
        /// </summary>
        private object stateLock = new object();

        internal T state {
            get {
                return _state;
            }
        }

        internal bool IsIn(params T[] states) {
            return false;
        }

        internal bool Transition(T from, T to) {
            return false;
        }
    }
}
