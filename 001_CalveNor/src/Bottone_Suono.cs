/*
 * Groups the per-event sound settings of a Bottone: one ParametriSuono per TipoSuono, read by
 * Bottone.Suona. Suona plays the clip through DiscoMaster with its pitch, random pitch and volume
 * when a clip is set. tipoSuonoSelezionato only decides which slot the inspector enables.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using NaughtyAttributes;

public partial class Bottone : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerExitHandler, IPointerUpHandler {
    [System.Serializable]
    public class Suono {

        public enum TipoSuono { OnPress, OnTap, OnLongPress, OnCancel, OnActivate, OnDeactivate }

        /// <summary>
        /// When SUONO is on, Bottone.Awake sets this to the first slot that has a clip, checking
        /// press, tap, long press, cancel, activate and deactivate in that order.
        /// </summary>
        [NoLabel]
        public TipoSuono tipoSuonoSelezionato;
        [Tooltip("Press: tocco sul bottone")][Unfold][EnableIf("IsEditingPress", false)]
        public ParametriSuono onPress;
        [Tooltip("Tap: tap sul bottone")][Unfold][EnableIf("IsEditingTap", false)]
        public ParametriSuono onTap;
        [Tooltip("LongPress: longPress sul bottone")][Unfold][EnableIf("IsEditingPressLongPress", false)]
        public ParametriSuono onLongPress;
        [Tooltip("Cancel: exit dal bottone")][Unfold][EnableIf("IsEditingCancel", false)]
        public ParametriSuono onCancel;
        [Tooltip("Activate: all'attivazione del bottone")][Unfold][EnableIf("IsEditingActivate", false)]
        public ParametriSuono onActivate;
        [Tooltip("Deactivate: alla disattivazione bottone")][Unfold][EnableIf("IsEditingDeactivate", false)]
        public ParametriSuono onDeactivate;

        private bool IsEditingPress() => this.tipoSuonoSelezionato == TipoSuono.OnPress;
        private bool IsEditingTap() => this.tipoSuonoSelezionato == TipoSuono.OnTap;
        private bool IsEditingPressLongPress() => this.tipoSuonoSelezionato == TipoSuono.OnLongPress;
        private bool IsEditingCancel() => this.tipoSuonoSelezionato == TipoSuono.OnCancel;
        private bool IsEditingActivate() => this.tipoSuonoSelezionato == TipoSuono.OnActivate;
        private bool IsEditingDeactivate() => this.tipoSuonoSelezionato == TipoSuono.OnDeactivate;

        /// <summary>
        /// Maps a sound type to its slot, e.g. OnTap gives onTap; values outside the enum return
        /// null.
        /// </summary>
        public ParametriSuono PrendiParametriInBaseAlTipoSuono(TipoSuono tipoSuono) {
            switch (tipoSuono) {
                case TipoSuono.OnPress : return onPress;
                case TipoSuono.OnTap: return onTap;
                case TipoSuono.OnLongPress: return onLongPress;
                case TipoSuono.OnCancel: return onCancel;
                case TipoSuono.OnActivate: return onActivate;
                case TipoSuono.OnDeactivate: return onDeactivate;
            }
            return null;
        }
    }
    [System.Serializable] //dettagli suono: pitch alza o abbassa la tonalità, randomPitch aggiunge una variazione casuale al pitch
    public class ParametriSuono {
        /// <summary>
        /// A null clip makes Suona play nothing for that event.
        /// </summary>
        public UnityEngine.AudioClip suono;
        public float pitch;
        public float randomPitch;
        /// <summary>
        /// Passed to RiproduciSFX as volume; the inspector limits it to 0–2, and it defaults to 1.
        /// </summary>
        [Range(0f,2f)]
        public float volume = 1;
    }
}
