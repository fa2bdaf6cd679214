using System.Collections;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts
{
    /// <summary>
    /// Queues card-move sounds and plays them from one coroutine instead of starting each at once.
    /// </summary>
    public class HeartsSfxSubsystem : MonoBehaviour
    {
        private HeartsFxSettings _heartsFxSettings;
        /// <summary>
        /// Count of sounds still waiting for the coroutine to play.
        /// </summary>
        private int nQueuedMoveSfx;
        private Coroutine moveSfxCoroutine;

        public void Initialize(HeartsFxSettings fxSettings)
        {
        }

        public void PlayCardMoveSfx(int nCards)
        {
        }

        private IEnumerator PlayMoveSfxCo()
        {
            return default;
        }
    }
}
