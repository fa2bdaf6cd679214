/*
 * Recycles Unity components so that objects are reused instead of being made and destroyed each
 * time. Instantiate hands one out: it takes the most recently returned free object first,
 * otherwise builds one through create or by cloning the prefab, and records it in activeItems.
 * Destroy takes it back: the object leaves activeItems and is deactivated and parked under
 * parentTransform, or is really destroyed when the free list is full. Timed returns run as
 * coroutines on the owner or, lacking one, on a shared PoolRunner that survives scene loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Debug = UnityEngine.Debug;

using UnityEngine;

namespace CalveNor.SyviRex {
    public class Pool<T> where T : UnityEngine.Component {

        private List<T> freeObjects;
        private MonoBehaviour parent;
        private Transform parentTransform;
        private T originalPrefab;
        private readonly Func<T> create;
        /// <summary>
        /// Handed-out objects, kept so that Dispose can find them by predicate.
        /// </summary>
        private readonly List<T> activeItems = new List<T>();
        // Free objects kept beyond this are destroyed when returned.
        private readonly int capacity = int.MaxValue;

        public Pool(T prefab, Transform parentTransform = null) {
            originalPrefab = prefab;
            this.parentTransform = parentTransform;
            freeObjects = new List<T>();
        }

        /// <summary>
        /// Makes initialCount objects ahead; at most capacity are kept free.
        /// </summary>
        public Pool(T prefab, int initialCount, int capacity) : this(prefab) {
            this.capacity = capacity;
            Preallocate(initialCount);
        }

        public Pool(int initialCount, T prefab, Transform parentTransform) : this(prefab, parentTransform) {
            Preallocate(initialCount);
        }

        public Pool(T prefab, Vector3 position, Transform parentTransform, int initialCount) : this(prefab, parentTransform) {
            Preallocate(initialCount);
            foreach (var t in freeObjects)
                t.transform.position = position;
        }

        /// <summary>
        /// New objects come from create instead of a prefab.
        /// </summary>
        public Pool(Transform parentTransform, Func<T> create) : this((T)null, parentTransform) {
            this.create = create;
        }

        private void Preallocate(int count) {
            for (int i = 0; i < count; i++)
                Destroy(Instantiate(parent: parentTransform));
        }

        /// <summary>
        /// Objects handed out and not yet returned.
        /// </summary>
        public IReadOnlyList<T> ActiveItems => activeItems;

        // Runs the delayed returns when the pool has no owner to run them.
        private MonoBehaviour Runner => parent != null ? parent : (parent = PoolRunner.Get());
        
        /// <summary>
        /// Takes from the end, so the most recently returned object is reused first; callers check
        /// Count beforehand, since an empty list would throw here.
        /// </summary>
        private T GetFreeObject() {
            var t = freeObjects[freeObjects.Count - 1];
            freeObjects.RemoveAt(freeObjects.Count - 1);
            return t;
        }

        public T Instantiate(float autoDestroyAfter = -1, Action<T> doIfReusing = null, Transform parent = null) {
            T t;
            if (freeObjects.Count > 0) {
                t = GetFreeObject();
                // The reused object gets an identity local transform before it is reparented;
                // SetParent with false keeps those local values under the new parent.
                t.transform.localPosition = Vector3.zero;
                t.transform.localRotation = Quaternion.identity;
                t.transform.localScale = Vector3.one;
                t.transform.SetParent(parent, false);
                t.gameObject.SetActive(true);

                // doIfReusing runs only on this branch; new objects never see it.
                doIfReusing?.Invoke(t);
            } else if (create != null) {
                t = create();
                // A created object is not activated here, so create decides its active state.
                t.transform.SetParent(parent, false);
            } else {
                t = MonoBehaviour.Instantiate(originalPrefab, parent: parent);
            }
            // Every path lands in activeItems, however the object was made.
            activeItems.Add(t);

            // Zero or negative, as with the default -1, means the caller returns the object
            // itself.
            if (autoDestroyAfter > 0)
                DestroyAndReturnAfterDelay(t, autoDestroyAfter);

            return t;
        }

        public T Instantiate(Vector3 pos, float autoDestroyAfter = -1, Action<T> doIfReusing = null, Transform parent = null) {
            // Position is applied through the reuse callback, or directly for a newly instantiated
            // object.
            bool reused = false;
            // For a reused object the position is set before the caller's doIfReusing runs, so the
            // callback sees the final position.
            var result = Instantiate(autoDestroyAfter, t => {
                reused = true;
                t.transform.position = pos;
                doIfReusing?.Invoke(t);
            }, parent);
            if (!reused)
                result.transform.position = pos;
            return result;
        }

        public T Instantiate(Vector3 pos, Quaternion rotation, float autoDestroyAfter = -1, Action<T> doIfReusing = null, Transform parent = null) {
            // Position and rotation are set in the reuse callback, ahead of the caller's own
            // callback.
            return Instantiate(autoDestroyAfter, t => {
                t.transform.position = pos;
                t.transform.rotation = rotation;
                doIfReusing?.Invoke(t);
            }, parent);
        }

        public void Destroy(T t) {
            // Remove does nothing if t is not tracked; t is still taken in below.
            activeItems.Remove(t);
            // With capacity free objects already held, the returned one is destroyed outright; for
            // example, with capacity 2 and two free objects, a third return destroys its
            // GameObject.
            if (freeObjects.Count >= capacity) {
                MonoBehaviour.Destroy(t.gameObject);
                return;
            }
            // Deactivated and parked under parentTransform; false keeps its local transform
            // values.
            t.gameObject.SetActive(false);
            t.transform.SetParent(parentTransform, false);
            freeObjects.Add(t);
        }

        public void Destroy(T t, float delay) {
            // Schedules the return on Runner after delay seconds; DestroyAndReturnAfterDelay does
            // exactly the same.
            Runner.StartCoroutine(() => Destroy(t), delay);
        }

        public void DestroyAndReturnAfterDelay(T t, float delay) {
            Runner.StartCoroutine(() => Destroy(t), delay);
        }

        public T Get(Transform parent = null) => Instantiate(parent: parent);
        public T GetFromPool() => Instantiate();
        public void Release(T t) => Destroy(t);
        public void ReturnToPool(T t) => Destroy(t);

        /// <summary>
        /// Returns the items; without deactivate they stay where they are, still shown, until reused.
        /// </summary>
        public void ReturnAll(IEnumerable<T> items, bool deactivate = true) {
            // ToList copies first, so items may be ActiveItems itself while entries are removed
            // from it.
            foreach (var t in items.ToList()) {
                if (deactivate) {
                    Destroy(t);
                } else {
                    // This path skips the capacity check and leaves the object active under its
                    // current parent.
                    activeItems.Remove(t);
                    freeObjects.Add(t);
                }
            }
        }

        /// <summary>
        /// Returns every handed-out object that matches.
        /// </summary>
        public void Dispose(Predicate<T> match) {
            // Matches are copied first, because Destroy removes them from activeItems and would
            // otherwise change the list mid-enumeration.
            foreach (var t in activeItems.Where(t => match(t)).ToList())
                Destroy(t);
        }

        /// <summary>
        /// Only free objects are destroyed; handed-out ones stay alive and stay in activeItems.
        /// </summary>
        public void TrulyDestroyAll() {
            foreach (var freeObject in freeObjects) {
                // This destroys the component's GameObject.
                MonoBehaviour.Destroy(freeObject.gameObject);
            }
            freeObjects.Clear();
        }
    }

    internal class PoolRunner : MonoBehaviour {
        private static PoolRunner instance;

        /// <summary>
        /// Created on first need and kept across scene loads; Unity's overloaded == null also
        /// catches a destroyed instance, so a new one is made.
        /// </summary>
        public static PoolRunner Get() {
            if (instance == null) {
                instance = new GameObject(nameof(PoolRunner)).AddComponent<PoolRunner>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}
