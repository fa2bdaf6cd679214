using UnityEngine;

namespace CalveNor.Shared.Utils
{
    internal static class GameObjectClipExtensions
    {
        /// <summary>
        /// The clip of the first AudioSource in the hierarchy, inactive ones included; null if none.
        /// </summary>
        internal static void GetClips(this GameObject gameObject, out AudioClip audioClip)
        {
            AudioSource audioSource = gameObject.GetComponentInChildren<AudioSource>(true);
            audioClip = audioSource != null ? audioSource.clip : null;
        }
    }
}
