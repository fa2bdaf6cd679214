using UnityEngine;

namespace CalveNor.NPlayers
{
    /// <summary>
    /// Keeps the status of the game being played: how long it has been played, in seconds.
    /// </summary>
    public class StatusController : MonoBehaviour
    {
        public static StatusController instance;

        public float playTime;

        void Awake()
        {
            instance = this;
        }

        void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }

        void Update()
        {
            playTime += NTime.deltaTime;
        }
    }
}
