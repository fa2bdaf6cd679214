using UnityEngine;

namespace CalveNor.NPlayers
{
    /// <summary>
    /// Plays the board games' sound effects, one shot each, on one audio source kept across scenes.
    /// </summary>
    public static class SFXController
    {
        static AudioSource source;

        public static void PlaySound(AudioClip clip)
        {
            if (source == null)
            {
                source = new GameObject("SFXController").AddComponent<AudioSource>();
                Object.DontDestroyOnLoad(source.gameObject);
            }
            source.PlayOneShot(clip);
        }

        /// <summary>
        /// Stops the background music, fading it out over a second when fade is set.
        /// </summary>
        public static void StopBGM(bool fade)
        {
            if (MusicManager.IsCreato)
                MusicManager.Instance.Stop(fade ? 1f : 0f);
        }
    }
}
