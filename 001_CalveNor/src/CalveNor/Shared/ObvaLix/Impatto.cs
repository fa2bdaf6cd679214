/*
 * Plays a one-shot impact animation after tinting every sprite in spicchi with a colour from
 * Parameters.coloriGelatine. Play does nothing while isPlaying is set. AnimazioneConclusa clears
 * that flag and stops the animation, so another play can start only after it runs.
 */
using UnityEngine;
using static CalveNor.Shared.ObvaLix.ObvaLixUtils;
using NaughtyAttributes;


namespace CalveNor.Shared.ObvaLix {
	public class Impatto : MonoBehaviour {

		public TipoImpatto tipoImpatto;
		public Animation animazione;
		public SpriteRenderer[] spicchi;
		public UnityEngine.Rendering.SortingGroup sortingGroup;
		bool isPlaying;

		[ButtonInspector("Play", null, 0f, 1f, 1.25f, false, false, false)]
		[SerializeField]
		private bool inspector_bottone_16;

		public void Play() {

			if (isPlaying) {
				return;
			}

			isPlaying = true;

			// The check tests tipoImpatto itself, but the lookup uses the mapped target from
			// GetImpattoTarget, so that target must also be a key or the indexer throws.
			if (Parameters.coloriGelatine.ContainsKey(tipoImpatto)) {
				// The colour argument is looked up through GetImpattoTarget and applied by
				// CambiaColore.
				CambiaColore(Parameters.coloriGelatine[GameManager.GetImpattoTarget(tipoImpatto)]);
			}

			animazione.Stop();
			animazione.Play();
		}

		public void CambiaColore(Color colore) {

			// The change to gelatinaVerde persists on this component, so every later play uses
			// that type.
			if (tipoImpatto == TipoImpatto.verde) {
				tipoImpatto = TipoImpatto.gelatinaVerde;
			}

			if (Parameters.coloriGelatine.ContainsKey(tipoImpatto)) {
				Color color = colore;

				foreach (var spicco in spicchi) {
					spicco.color = color;
				}
			}
		}

		void AnimazioneConclusa() {
			isPlaying = false;
			animazione.Stop();
		}
		public void SetSortingLayer(int numero) {
			sortingGroup.sortingOrder = numero;
		}

	}
}
