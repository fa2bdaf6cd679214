using System;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

using UnityEngine;

namespace CalveNor.SyviRex {
    /// <summary>
    /// Free objects are kept inactive under parentTransform until reused; the last freed object is
    /// handed out first.
    /// </summary>
    public class Pool<T> where T : UnityEngine.Component {

        private List<T> freeObjects;
        private MonoBehaviour parent;
        private Transform parentTransform;
        private T originalPrefab;
        
        private T GetFreeObject() {
            var t = freeObjects[freeObjects.Count - 1];
            freeObjects.RemoveAt(freeObjects.Count - 1);
            return t;
        }

        /// <summary>
        /// A reused object gets a reset local transform and is reactivated, and only then does
        /// doIfReusing run. A freshly instantiated object never gets doIfReusing. A delay of zero
        /// or less disables automatic return.
        /// </summary>
        public T Instantiate(float autoDestroyAfter = -1, Action<T> doIfReusing = null, Transform parent = null) {
            T t;
            if (freeObjects.Count > 0) {
                t = GetFreeObject();
                t.transform.localPosition = Vector3.zero;
                t.transform.localRotation = Quaternion.identity;
                t.transform.localScale = Vector3.one;
                // worldPositionStays is false, so the reset local values hold under the new
                // parent.
                t.transform.SetParent(parent, false);
                t.gameObject.SetActive(true);

                doIfReusing?.Invoke(t);
            } else {
                t = MonoBehaviour.Instantiate(originalPrefab, parent: parent);
            }

            if (autoDestroyAfter > 0)
                DestroyAndReturnAfterDelay(t, autoDestroyAfter);

            return t;
        }

        public T Instantiate(Vector3 pos, float autoDestroyAfter = -1, Action<T> doIfReusing = null, Transform parent = null) {
            // Position is applied only through the reuse callback, so a newly instantiated object
            // keeps the prefab's placement.
            return Instantiate(autoDestroyAfter, t => {
                t.transform.position = pos;
                doIfReusing?.Invoke(t);
            }, parent);
        }

        public T Instantiate(Vector3 pos, Quaternion rotation, float autoDestroyAfter = -1, Action<T> doIfReusing = null, Transform parent = null) {
            return Instantiate(autoDestroyAfter, t => {
                t.transform.position = pos;
                t.transform.rotation = rotation;
                doIfReusing?.Invoke(t);
            }, parent);
        }

        /// <summary>
        /// Returns the object to the free list instead of destroying it; returning the same object
        /// twice puts it in the list twice.
        /// </summary>
        public void Destroy(T t) {
            t.gameObject.SetActive(false);
            t.transform.SetParent(parentTransform, false);
            freeObjects.Add(t);
        }

        public void Destroy(T t, float delay) {
            parent.StartCoroutine(() => Destroy(t), delay);
        }

        public void DestroyAndReturnAfterDelay(T t, float delay) {
            parent.StartCoroutine(() => Destroy(t), delay);
        }

        /// <summary>
        /// Only the pooled free objects are destroyed; objects still handed out are not tracked.
        /// </summary>
        public void TrulyDestroyAll() {
            foreach (var freeObject in freeObjects) {
                // This destroys the component, not its GameObject.
                MonoBehaviour.Destroy(freeObject);
            }
            freeObjects.Clear();
        }
    }
}
