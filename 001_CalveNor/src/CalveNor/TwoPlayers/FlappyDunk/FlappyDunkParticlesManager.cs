/*
 * Pools particle effects by name. Each spawn reuses an idle copy of the named effect or
 * instantiates its prefab under this object, then places, tilts, layers and plays it. After the
 * effect's main duration, the copy goes back to its name's queue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;

namespace CalveNor.TwoPlayers.FlappyDunk
{
     public class FlappyDunkParticlesManager : MonoBehaviour
     {
          //private constructor Fields
          [SerializeField] private List<FlappyDunkParticle> _particlePrefabs;
          
          /// <summary>
          /// Created on the first spawn; a queue is added for each name the first time it is asked
          /// for.
          /// </summary>
          private Dictionary<string, Queue<ParticleSystem>> _particlesPool;
          
          //methods
          /// <summary>
          /// Plays the named effect at the position, from its idle queue or a new copy of its
          /// prefab, and takes it back once it has played.
          /// </summary>
          public ParticleSystem SpawnParticle(string name, Vector2 position, LayerMask layer, float rotation = 0f)
          {
               if (_particlesPool == null)
                    _particlesPool = new Dictionary<string, Queue<ParticleSystem>>();
               if (!_particlesPool.ContainsKey(name))
                    _particlesPool[name] = new Queue<ParticleSystem>();
               // A new copy needs a prefab entry with exactly this name; otherwise Find returns
               // null.
               ParticleSystem particle = _particlesPool[name].Count > 0 ? _particlesPool[name].Dequeue() : Instantiate(_particlePrefabs.Find(p => p.name == name).ParticlePrefab, transform);
               // Renaming the instance to the key lets DespawnParticle find its queue from the
               // particle alone.
               particle.name = name;
               particle.transform.position = position;
               particle.transform.eulerAngles = new Vector3(0f, 0f, rotation);
               particle.gameObject.SetLayerOnHierarchy(layer);
               particle.gameObject.SetActive(true);
               particle.Play();
               StartCoroutine(DespawnParticleTimer(particle));
               return particle;
          }
          
          public void DespawnParticle(ParticleSystem particle)
          {
               particle.gameObject.SetActive(false);
               _particlesPool[particle.name].Enqueue(particle);
          }
          
          private IEnumerator DespawnParticleTimer(ParticleSystem particle)
          {
               yield return new WaitForSeconds(particle.main.duration);
               DespawnParticle(particle);
          }
     }
}
