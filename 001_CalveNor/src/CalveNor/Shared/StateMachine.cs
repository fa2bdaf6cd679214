/*
 * Holds the current value of an enum-like struct and runs the callbacks registered for a state
 * each time the machine enters it. Transition and ChangeState set the state and snapshot its
 * handlers under stateLock through Enter, which also drops the one-shot handlers. Run then calls
 * the snapshot after the lock is released, so a callback may change state or add handlers itself.
 * On and Once register through Add, which runs the action at once if the machine is already in
 * that state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 0649

namespace CalveNor.Shared {
    internal class StateMachine<T> where T : struct, IConvertible {
        private T _state;

        private object stateLock = new object();

        /// <summary>
        /// Handlers run on entering their state; Once handlers are dropped after their first run.
        /// </summary>
        private Dictionary<T, List<Handler>> handlers = new Dictionary<T, List<Handler>>();

        private struct Handler {
            internal Action action;
            internal bool once;
        }

        internal StateMachine(T state) {
            _state = state;
        }

        internal T state {
            get {
                return _state;
            }
        }

        internal bool IsIn(params T[] states) {
            lock (stateLock) {
                return states.Contains(_state);
            }
        }

        /// <summary>
        /// Changes to the new state only when the machine is in the given one.
        /// </summary>
        internal bool Transition(T from, T to) {
            List<Handler> entered;
            lock (stateLock) {
                // IsIn takes stateLock again, but C# locks are reentrant for the thread that holds
                // them, so this nested lock does not block.
                if (!IsIn(from)) {
                    return false;
                }
                entered = Enter(to);
            }
            Run(entered);
            return true;
        }

        internal void ChangeState(T to) {
            List<Handler> entered;
            lock (stateLock) {
                // Unlike Transition, this enters with no check, so entering the current state
                // again runs its handlers again.
                entered = Enter(to);
            }
            Run(entered);
        }

        /// <summary>
        /// A handler added for the state the machine is already in runs at once.
        /// </summary>
        internal void On(T state, Action action) {
            Add(state, action, false);
        }

        internal void Once(T state, Action action) {
            Add(state, action, true);
        }

        private void Add(T state, Action action, bool once) {
            bool runNow;
            lock (stateLock) {
                runNow = IsIn(state);
                // A Once handler for the current state runs now and is never stored, while an On
                // handler is stored and also runs now.
                if (!runNow || !once) {
                    if (!handlers.TryGetValue(state, out List<Handler> list)) {
                        handlers[state] = list = new List<Handler>();
                    }
                    list.Add(new Handler { action = action, once = once });
                }
            }
            if (runNow) {
                action();
            }
        }

        private List<Handler> Enter(T to) {
            _state = to;
            if (!handlers.TryGetValue(to, out List<Handler> list)) {
                return null;
            }
            // The copy is taken before the one-shot handlers are removed, so they still run on
            // this entry, and handlers added during Run do not change the loop.
            List<Handler> entered = new List<Handler>(list);
            list.RemoveAll(handler => handler.once);
            return entered;
        }

        private void Run(List<Handler> entered) {
            if (entered == null) {
                return;
            }
            foreach (Handler handler in entered) {
                handler.action();
            }
        }
    }
}
