/*
 * Slides a scrollbar's RectTransform into view whenever the scrollbar value changes, then slides
 * it out again after a delay. Update compares the Scrollbar value with the last one seen. A change
 * calls Compari, which snaps the bar to x -120 and restarts the Scompari coroutine. Scompari
 * waits, then moves the bar toward distanzaNascosto and marks it Nascosto. The stato field is
 * shared between them, and the coroutine loop reads it every frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Shared.ObvaLix
{
    public class ScrollViewAutoHide : MonoBehaviour
    {
        public enum Stato { Nascosto, Visibile, StoScomparendo, StoComparendo }

        public float velocitaComparsa;
        public float velocitaScomparsa;
        public float delayPerNascondere;
        public ScrollRect scrollRect;
        public RectTransform scrollBar;
        public Scrollbar scrollbars;
        public Selectable spritePremuto;
        public float distanzaNascosto;

        private float valoreScrollRect;
        private float oldValoreScrollRect;
        [SerializeField, ReadOnly]
        private Stato stato;

        private void Start() { stato = Stato.Visibile; }

        private void Update()
        {
            // Changes are only noticed while spritePremuto is interactable. oldValoreScrollRect is
            // not updated otherwise, so a value moved in the meantime triggers a reveal once it
            // becomes interactable again.
            if (spritePremuto.IsInteractable())
            {
                valoreScrollRect = scrollbars.value;
                if (valoreScrollRect != oldValoreScrollRect)
                {
                    oldValoreScrollRect = valoreScrollRect;
                    // Stopping by name works because Scompari is always started by name, and
                    // stopping it here restarts the hide delay from zero.
                    StopCoroutine("Scompari");
                    Compari();
                }
            }
        }

        private void Compari()
        {
            // Starts a reveal from Visibile, StoScomparendo or Nascosto; a bar already
            // StoComparendo is left as is.
            if (stato != Stato.StoComparendo)
            {
                ImpostaPosizioneComparsa(-120f);
                stato = Stato.StoComparendo;
                StopCoroutine("Scompari");
                StartCoroutine("Scompari");
            }
        }

        /// <summary>
        /// Runs as a coroutine, so the delay and slide advance one step per frame.
        /// </summary>
        private IEnumerator Scompari()
        {
            // Compari sets StoComparendo just before starting this coroutine, so that state passes
            // this check.
            if (stato == Stato.Visibile || stato == Stato.StoComparendo)
            {
                float currTime = 0f;
                float currPos = scrollBar.localPosition.x;
                stato = Stato.StoScomparendo;
                while (stato == Stato.StoScomparendo)
                {
                    // The delay counter is scaled by velocitaScomparsa, so delayPerNascondere 2
                    // with speed 1 takes about 2 seconds. The slide then moves velocitaComparsa
                    // units per second.
                    if (currTime < delayPerNascondere)
                        currTime += Time.deltaTime * velocitaScomparsa;
                    else
                        currPos = Mathf.MoveTowards(currPos, distanzaNascosto, Time.deltaTime * velocitaComparsa);

                    ImpostaPosizione(currPos);
                    // Both values are truncated, so 200.6 counts as having reached 200.
                    if ((int)currPos == (int)distanzaNascosto) break;
                    yield return null;
                }
                // Sets Nascosto only if nothing changed stato during the loop.
                if (stato == Stato.StoScomparendo) stato = Stato.Nascosto;
            }
        }

        private void ImpostaPosizione(float valore)
        {
            scrollBar.localPosition = new Vector3(valore, scrollBar.localPosition.y, scrollBar.localPosition.z);
        }

        private void PosizioneVisibile()
        {
            scrollBar.localPosition = new Vector3(60f, scrollBar.localPosition.y, scrollBar.localPosition.z);
        }

        private void ImpostaPosizioneComparsa(float valore)
        {
            scrollBar.localPosition = new Vector3(valore, scrollBar.localPosition.y, scrollBar.localPosition.z);
        }

        private void PosizioneNascosta()
        {
            scrollBar.localPosition = new Vector3(distanzaNascosto, scrollBar.localPosition.y, scrollBar.localPosition.z);
        }
    }
}
