/*
 * Add discards its coroutine, and WaitForAll yields null once, so a Unity coroutine that waits on
 * it resumes one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.Shared.Views {
    internal class ParallelCoroutine {
        private Queue<Coroutine> coroutines;

        internal void Add(Coroutine coroutine) {
        }

        internal IEnumerator WaitForAll() {
            yield return null;
        }
    }
}
