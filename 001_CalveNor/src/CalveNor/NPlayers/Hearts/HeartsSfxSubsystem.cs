/*
 * Plays card-movement sounds. It plays one sound at once and queues the rest, which a coroutine
 * plays one at a time after a real-time delay. A shared counter of queued sounds limits how many
 * can be outstanding across calls. Initialize must supply the settings before any sound is played.
 */
using System.Collections;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts
{
    public class HeartsSfxSubsystem : MonoBehaviour
    {
        private HeartsFxSettings _heartsFxSettings;
        /// <summary>
        /// Shared by PlayCardMoveSfx, which adds to it, and the coroutine, which drains it.
        /// </summary>
        private int nQueuedMoveSfx;
        private Coroutine moveSfxCoroutine;

        public void Initialize(HeartsFxSettings fxSettings)
        {
            _heartsFxSettings = fxSettings;
        }

        public void PlayCardMoveSfx(int nCards)
        {
            // One sound now, the rest (up to maxSounds, less those queued) one by one, softer.
            int nClips = Mathf.Min(_heartsFxSettings.multiSfxSettings.maxSounds - nQueuedMoveSfx, nCards);
            if (nClips <= 0)
            {
                return;
            }
            AudioSource source = GetComponent<AudioSource>();
            // The volume is set on the shared source, so the queued clips that follow also play at
            // this level.
            source.volume = _heartsFxSettings.cardMoveSfx.volume * (nClips > 1 ? _heartsFxSettings.multiSfxSettings.volumeWeight : 1f);
            source.PlayOneShot(MoveClip);
            nQueuedMoveSfx += nClips - 1;
            if (nClips > 1)
            {
                this.StopAndStartCoroutine(ref moveSfxCoroutine, PlayMoveSfxCo());
            }
        }

        /// <summary>
        /// Picks a random clip on each play; the integer Random.Range excludes its upper bound, so
        /// every index is valid.
        /// </summary>
        private AudioClip MoveClip => _heartsFxSettings.cardMoveSfx.sound[Random.Range(0, _heartsFxSettings.cardMoveSfx.sound.Length)];

        private IEnumerator PlayMoveSfxCo()
        {
            while (nQueuedMoveSfx > 0)
            {
                // Real-time waiting keeps queued sounds playing even when the time scale is slowed
                // or zero.
                yield return new WaitForSecondsRealtime(_heartsFxSettings.multiSfxSettings.delay);
                GetComponent<AudioSource>().PlayOneShot(MoveClip);
                nQueuedMoveSfx--;
            }
        }
    }
}
