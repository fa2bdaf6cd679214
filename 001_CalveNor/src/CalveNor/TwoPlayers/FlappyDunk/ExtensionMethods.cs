using System;
using System.Collections;
using UnityEngine;

namespace CalveNor.TwoPlayers.FlappyDunk
{
    /// <summary>
    /// Holds GameObject helpers used by this game.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Takes a LayerMask to apply to the object and, by its name, its whole hierarchy.
        /// </summary>
        public static void SetLayerOnHierarchy(this GameObject gameObject, LayerMask layer)
        {
            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform)
                child.gameObject.SetLayerOnHierarchy(layer);
        }

        // Runs the action on the next frame.
        public static void NextTick(this MonoBehaviour behaviour, Action action)
        {
            behaviour.StartCoroutine(NextFrame(action));
        }

        private static IEnumerator NextFrame(Action action)
        {
            yield return null;
            action();
        }

        public static void AddForceY(this Rigidbody2D rigidbody, float force, ForceMode2D mode)
        {
            rigidbody.AddForce(new Vector2(0f, force), mode);
        }

        // Plays the clip on the given channel of the sources.
        public static void PlayFromArray(this AudioClip clip, AudioSource[] sources, int channel)
        {
            sources[channel].PlayOneShot(clip);
        }

        // A player's id as the tag of its touch area: 0 is "Player1".
        public static string ID(this int id)
        {
            return "Player" + (id + 1);
        }
    }
}
