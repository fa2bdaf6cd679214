using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;

namespace CalveNor.TwoPlayers.FlappyDunk
{
     /// <summary>
     /// Pools particle systems by name so repeated effects reuse instances from per-name queues.
     /// </summary>
     public class FlappyDunkParticlesManager : MonoBehaviour
     {
          //private constructor Fields
          [SerializeField] private List<FlappyDunkParticle> _particlePrefabs;
          
          /// <summary>
          /// Each key is a particle name and maps to a queue of idle systems.
          /// </summary>
          private Dictionary<string, Queue<ParticleSystem>> _particlesPool;
          
          //methods
          public ParticleSystem SpawnParticle(string name, Vector2 position, LayerMask layer, float rotation = 0f)
          {
               return null;
          }
          
          public void DespawnParticle(ParticleSystem particle)
          {
          }
          
          /// <summary>
          /// Coroutine form, meant to despawn the particle after a wait.
          /// </summary>
          private IEnumerator DespawnParticleTimer(ParticleSystem particle)
          {
               return null;
          }
     }
}
