/*
 * Caches the ParticleSystem on this GameObject and plays it in a given player's start colour.
 */
using UnityEngine;


namespace CalveNor.Shared.NPlayers
{
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticlePlayerWinner : MonoBehaviour
    {
        private ParticleSystem _particleSystem;

        private void Awake()
        {
            _particleSystem = GetComponent<ParticleSystem>();
           
        }

        /// <summary>
        /// Needs Awake to have run, since the cached system is null before it.
        /// </summary>
        public void PlayWithPlayerColor(Player player)
        {
            _particleSystem.PlayWithPlayerColor(player);
        }
    }
}
