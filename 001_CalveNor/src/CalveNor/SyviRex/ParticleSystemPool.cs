/*
 * Pools particle effects by wrapping a Pool of ParticleSystem components, built either from a
 * prefab's ParticleSystem or from a create function. Effects are taken with Get, Instantiate or
 * PlayEffect, which can return them on their own after a delay, and are given back through
 * ReturnObject.
 */
using System;
using UnityEngine;

namespace CalveNor.SyviRex {
    public class ParticleSystemPool {
        private Pool<ParticleSystem> pool;

        public ParticleSystemPool(GameObject prefab) {
            pool = new Pool<ParticleSystem>(prefab.GetComponent<ParticleSystem>());
        }

        public ParticleSystemPool(int initialCount, GameObject prefab) {
            pool = new Pool<ParticleSystem>(initialCount, prefab.GetComponent<ParticleSystem>(), null);
        }

        // Where the pool's effects live.
        public Transform transform;

        /// <summary>
        /// Only this constructor sets transform; the inner pool parks returned effects under
        /// parent.
        /// </summary>
        public ParticleSystemPool(Transform parent, Func<ParticleSystem> create) {
            transform = parent;
            pool = new Pool<ParticleSystem>(parent, create);
        }

        public ParticleSystem Get() => Instantiate();

        /// <summary>
        /// Looks up the ParticleSystem on the GameObject, so pass the effect's own object.
        /// </summary>
        public void ReturnObject(GameObject effect) => pool.Destroy(effect.GetComponent<ParticleSystem>());

        public ParticleSystem Instantiate(Transform parent = null) {
            return pool.Instantiate(parent: parent);
        }

        public ParticleSystem PlayEffect(Vector3 pos, float autoDestroyAfter, Transform parent = null) {
            return pool.Instantiate(pos, autoDestroyAfter, e => e.gameObject.SetActive(true), parent);
        }

        /// <summary>
        /// playFn rides in the reuse callback, so it runs for effects taken from the free list.
        /// </summary>
        public ParticleSystem PlayEffect(Vector3 pos, float autoDestroyAfter, Action<ParticleSystem> playFn, Transform parent = null) {
            return pool.Instantiate(pos, autoDestroyAfter, e => {
                e.gameObject.SetActive(true);
                playFn(e);
            }, parent);
        }

        /// <summary>
        /// Puts an effect made for this pool at the position and plays it.
        /// </summary>
        public void Allocate(ParticleSystem effect, Vector3 pos) {
            // Only places, activates and plays the effect; the pool's bookkeeping is left as it
            // is.
            effect.transform.position = pos;
            effect.gameObject.SetActive(true);
            effect.Play();
        }

    	public void TrulyDestroyAll()
    	{
            pool.TrulyDestroyAll();
    	}
    }
}
