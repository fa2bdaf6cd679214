using UnityEngine;

namespace CalveNor.Games2D
{
    /// <summary>
    /// The app's audio channels the 2D games play their sounds on: the AudioSources beside this component.
    /// </summary>
    public class Client : MonoBehaviour
    {
        public static AudioSource[] Audios;

        private void Awake()
        {
            Audios = GetComponents<AudioSource>();
        }
    }
}
