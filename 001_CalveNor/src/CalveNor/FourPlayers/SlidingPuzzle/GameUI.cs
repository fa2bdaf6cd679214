/*
 * Keeps the scene's GameUI reachable through a static Instance. WinEffects moves to a given
 * position before playing each of its particle systems.
 */
using UnityEngine;

namespace CalveNor.FourPlayers.SlidingPuzzle
{
    /// <summary>
    /// The game's screen effects: WinEffects plays where a game was won.
    /// </summary>
    public class GameUI : MonoBehaviour
    {
        public static GameUI Instance;

        public WinEffects WinEffects;

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            // Only the instance still registered clears the field, so destroying an older copy
            // leaves a newer one in place.
            if (Instance == this)
                Instance = null;
        }
    }

    public class WinEffects : MonoBehaviour
    {
        public ParticleSystem[] particles;

        public void Play(Vector3 position)
        {
            transform.position = position;
            foreach (ParticleSystem particle in particles)
                particle.Play();
        }
    }
}
