using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.Shared.Views {
    /// <summary>
    /// Holds queued coroutines so that they run one after another.
    /// </summary>
    internal class CoroutineQueueComponent : MonoBehaviour {
        private Queue<IEnumerator> coroutinesQueue = new Queue<IEnumerator>();

        /// <summary>
        /// Disabling stops the processing coroutine; enabling resumes with the item at the head.
        /// </summary>
        internal void OnEnable() {
            StartCoroutine(ProcessCoroutinesQueueCo());
        }

        /// <summary>
        /// The running item stays at the head until it ends, so the queue is empty only when idle.
        /// </summary>
        private IEnumerator ProcessCoroutinesQueueCo() {
            while (true) {
                while (coroutinesQueue.Count > 0) {
                    yield return coroutinesQueue.Peek();
                    coroutinesQueue.Dequeue();
                }
                yield return null;
            }
        }

        /// <summary>
        /// Coroutines are enumerators, so they can be queued before they are started.
        /// </summary>
        internal void EnqueueCoroutine(IEnumerator coroutine) {
            coroutinesQueue.Enqueue(coroutine);
        }

        internal bool IsCoroutineQueueEmpty() {
            return coroutinesQueue.Count == 0;
        }

        internal void Reset() {
            coroutinesQueue.Clear();
            if (isActiveAndEnabled) {
                StopAllCoroutines();
                StartCoroutine(ProcessCoroutinesQueueCo());
            }
        }
    }
}
