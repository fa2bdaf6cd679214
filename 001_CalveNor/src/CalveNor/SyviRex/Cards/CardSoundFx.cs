/*
 * Plays card-move sounds on this GameObject's AudioSource and caps how many are playing or queued
 * at once. A call plays one randomly chosen clip at once. When several cards moved and the cap has
 * room, the call lowers the volume and queues the extra sounds. A coroutine plays the queued
 * sounds one per concurrentSoundDelay, in real time, and counts the queue down.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

namespace CalveNor.SyviRex.Cards
{
    /// <summary>
    /// All card-move sfx should go through here.
    /// Needed to limit how many move sounds play at once, but for reuse as well
    /// </summary>
    public class CardSoundFx : MonoBehaviour
    {
        [Tooltip("Sound FX played when a card is moved"), Header("SFX Settings")]
        [FormerlySerializedAs("_cardMoveSfx"), SerializeField] private JTransition.SoundParameters cardMoveSfx;
        [FormerlySerializedAs("_maxConcurrentSounds")] [Tooltip("Max sounds to play concurrently")]
        [SerializeField] private int maxConcurrentSounds = 4;
        [SerializeField, FormerlySerializedAs("_concurrentSoundDelay"), Tooltip("Delay before starting a concurrent sound")]
        private float concurrentSoundDelay;
        [SerializeField, FormerlySerializedAs("_concurrentSoundVolumeWeight"), Tooltip("Weight applied to a sounds volume if another sound is playing")]
        private float concurrentSoundVolumeWeight;
        /// <summary>
        /// Count of sounds still waiting in the coroutine; it counts against maxConcurrentSounds.
        /// </summary>
        private int nQueuedMoveSfx;
        private Coroutine moveSfxCoroutine;

        // One of the move sounds, picked at random.
        private AudioClip MoveClip => cardMoveSfx.sound[Random.Range(0, cardMoveSfx.sound.Length)];

        public void PlayCardMoveSfx(int nCards)
        {
            // The free slots limit the sound count: cap 4, none queued and 6 cards give 4 sounds,
            // one now and three queued.
            int nClipsToUse = Mathf.Min(maxConcurrentSounds - nQueuedMoveSfx, nCards);
            if (nClipsToUse <= 0)
                return;

            var clip = MoveClip;
            AudioSource source = GetComponent<AudioSource>();
                
            source.volume = cardMoveSfx.volume;
            if (nClipsToUse > 1)
            {
                // The lowered volume stays on the source for the queued sounds too.
                source.volume *= concurrentSoundVolumeWeight;
                nQueuedMoveSfx += nClipsToUse - 1;
                
                source.PlayOneShot(clip);
                // Routes the coroutine through StopAndStartCoroutine, which keeps its handle in
                // moveSfxCoroutine.
                this.StopAndStartCoroutine(ref moveSfxCoroutine, PlayMoveSfxCo());
            }
            else
            {
                source.PlayOneShot(clip);
            }
        }

        private IEnumerator PlayMoveSfxCo()
        {
            AudioSource source = GetComponent<AudioSource>();
            while (nQueuedMoveSfx > 0)
            {
                // Real-time waits keep sounds spaced even when time is scaled or paused.
                yield return new WaitForSecondsRealtime(concurrentSoundDelay);
                source.PlayOneShot(MoveClip);
                --nQueuedMoveSfx;
            }
        }
    }
}
