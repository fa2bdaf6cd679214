using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.Shared.Views {
    /// <summary>
    /// Holds queued coroutines so that they run one after another.
    /// </summary>
    internal class CoroutineQueueComponent : MonoBehaviour {
        private Queue<IEnumerator> coroutinesQueue;

        internal void OnEnable() {
        }

        private IEnumerator ProcessCoroutinesQueueCo() {
            yield return null;
        }

        /// <summary>
        /// Coroutines are enumerators, so they can be queued before they are started.
        /// </summary>
        internal void QueueCoroutine(IEnumerator coroutine) {
        }

        internal bool IsCoroutineQueueEmpty() {
            return false;
        }

        internal void Reset() {
        }
    }
}
