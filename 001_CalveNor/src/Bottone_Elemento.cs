/*
 * Describes one target of a Bottone's animations: a GameObject plus four optional channels (scale,
 * movement, rotation, colour), each an Animazione holding one ParametriAnimazione per
 * TipoAnimazione. Bottone.Awake calls PrendiValoriIniziali on every Elemento. That call links each
 * channel back to its Elemento, works out HaParametriImpostati for each slot from its impostato
 * flags and applies the slots of every enabled channel instantly; colour also needs a graphic.
 * Later, Bottone.Anima picks the slot for an animation type through
 * PrendiParametriInBaseAlTipoAnimazione, and the cached graphic is refreshed by
 * AggiornaGraphicElemento.
 */
using NaughtyAttributes;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public partial class Bottone : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerExitHandler, IPointerUpHandler {
    /// <summary>
    /// Each channel acts only when its flag (SCALA, MOVIMENTO, ROTAZIONE, COLORE) is on;
    /// Bottone.Anima and PrendiValoriIniziali both check these flags, and colour additionally needs
    /// graphic to be non-null.
    /// </summary>
    [System.Serializable]
    public class Elemento {

        [HideInInspector] public string nome;

        /// <summary>
        /// Changing this field in the inspector runs AggiornaGraphicElemento through
        /// OnValueChanged, so graphic follows the newly assigned object.
        /// </summary>
        [NoLabel][OnValueChanged("AggiornaGraphicElemento")][Header("Trascina qui il componente da animare!")] 
        public GameObject gameObject;
        /// <summary>
        /// Inspector-only field: its bool value is never read; it exists to carry a header enabled
        /// through ComponenteGameObjectMancante.
        /// </summary>
        [HeaderStackable("<color=yellow>▲ Aggiungi un elemento qui!</color>", 11, false)][EnableIf("ComponenteGameObjectMancante", false)][SerializeField] private bool inspector_header_61;
        /// <summary>
        /// Cached Graphic of gameObject, written only by AggiornaGraphicElemento; when it is null
        /// the colour channel is skipped in PrendiValoriIniziali and in Bottone.Anima, even if
        /// COLORE is on.
        /// </summary>
        [HideInInspector]public UnityEngine.UI.Graphic graphic;

        [HeaderStackable("<color=yellow>▲ L'elemento non ha un componente grafico. Ignorerò l'animazione del colore.</color>", 11, false)]
        [EnableIf("ComponenteGraficoMancante && !ComponenteGameObjectMancante", false)][SerializeField] private bool inspector_header_11;
        /// <summary>
        /// The Ricontrolla button calls AggiornaGraphicElemento again, for example after a Graphic
        /// has been added to the object, since graphic is otherwise refreshed only when gameObject
        /// changes.
        /// </summary>
        [ButtonInspector("AggiornaGraphicElemento", "Ricontrolla", 0f, 1f, 1.25f, false, false, false)]
        [EnableIf("ComponenteGraficoMancante && !ComponenteGameObjectMancante", false)][SerializeField] private bool inspector_header_13;

        /// <summary>
        /// Bottone.Anima and PrendiValoriIniziali read this flag before using scala.
        /// </summary>
        [ToggleSinistra][Space(10)]
        public bool SCALA;
        [Colorato(/*—*/-1f, -1f, -1f, -1f, /*|*/ 1f, 0f, /*|*/ -10f, 20f, 10f)]
        [EnableIf("SCALA", false)]
        public Scala scala;

        [ToggleSinistra][Space(20)]
        public bool MOVIMENTO; //se abilitare o meno i movimenti (per motivi di compatibilità)
        [Colorato(/*—*/-1f, -1f, -1f, -1f, /*|*/ 1f, 0f, /*|*/ -10f, 20f, 10f)]
        [EnableIf("MOVIMENTO", false)]
        public Movimento movimento;

        [ToggleSinistra][Space(20)]
        public bool ROTAZIONE;
        [Colorato(/*—*/-1f, -1f, -1f, -1f, /*|*/ 1f, 0f, /*|*/ -10f, 20f, 10f)]
        [EnableIf("ROTAZIONE", false)]
        public Rotazione rotazione;

        /// <summary>
        /// Takes effect only together with a non-null graphic.
        /// </summary>
        [ToggleSinistra][Space(20)]
        public bool COLORE;
        [Colorato(/*—*/-1f, -1f, -1f, -1f, /*|*/ 1f, 0f, /*|*/ -10f, 20f, 10f)]
        [EnableIf("COLORE", false)]
        public Colore colore;

        [SerializeField] [Space(25)] [SpaceStackable(0)]
        private bool inspector_spaceAttribute_103;

        /// <summary>
        /// Queries the component live rather than reading the cached graphic, so the warning header
        /// reflects the object's current state even before Ricontrolla is pressed.
        /// </summary>
        private bool ComponenteGraficoMancante() => this.gameObject.GetComponent<Graphic>() == null;
        /// <summary>
        /// Uses Unity's overloaded equality, so a destroyed object also counts as missing.
        /// </summary>
        private bool ComponenteGameObjectMancante() => this.gameObject == null;
        
        /// <summary>
        /// Shared base of the four channels: five parameter slots, one per TipoAnimazione, plus
        /// animazioneDaModificare, which only chooses which slot the inspector lets you edit
        /// through the IsEditing predicates.
        /// </summary>
        [System.Serializable]
        public class Animazione {
            /// <summary>
            /// Back-reference set by PrendiValoriIniziali; being NonSerialized, it stays null until
            /// Bottone.Awake has run that method.
            /// </summary>
            [System.NonSerialized] public Elemento elemento; //l'elemento che anima
            [NoLabel]
            public TipoAnimazione animazioneDaModificare;
            [Tooltip("Press: tocco sul bottone")][Unfold][EnableIf("IsEditingPress", false)]
            public ParametriAnimazione onPress;
            [Tooltip("Press: tocco preme correttamente il bottone")][Unfold][EnableIf("IsEditingRelease", false)]
            public ParametriAnimazione onRelease;
            [Tooltip("Cancel: tocco esce dal bottone")][Unfold][EnableIf("IsEditingCancel", false)]
            public ParametriAnimazione onCancel;
            [Tooltip("Activate: bottone viene attivato")][Unfold][EnableIf("IsEditingActivate", false)]
            public ParametriAnimazione onActivate;
            [Tooltip("Deactivate: bottone viene disattivato")][Unfold][EnableIf("IsEditingDeactivate", false)]
            public ParametriAnimazione onDeactivate;

            [SerializeField] [SpaceStackable(0)]
            private bool inspector_spaceAttribute_203;

            /// <summary>
            /// Used by the EnableIf conditions of the subclasses to switch hints depending on play
            /// mode.
            /// </summary>
            bool IsPlaying() => Application.isPlaying;
            private bool IsEditingPress() => this.animazioneDaModificare == TipoAnimazione.Premi;
            private bool IsEditingRelease() => this.animazioneDaModificare == TipoAnimazione.Rilascia;
            private bool IsEditingCancel() => this.animazioneDaModificare == TipoAnimazione.Cancella;
            private bool IsEditingActivate() => this.animazioneDaModificare == TipoAnimazione.Attiva;
            private bool IsEditingDeactivate() => this.animazioneDaModificare == TipoAnimazione.Disattiva;
            /// <summary>
            /// Maps an animation type to its slot, e.g. Cancella gives onCancel; any value outside
            /// the five members, such as a cast integer, returns null.
            /// </summary>
            public ParametriAnimazione PrendiParametriInBaseAlTipoAnimazione(TipoAnimazione tipoAnimazione) {
                switch (tipoAnimazione) {
                    case TipoAnimazione.Premi            : return onPress;
                    case TipoAnimazione.Rilascia         : return onRelease;
                    case TipoAnimazione.Cancella         : return onCancel;
                    case TipoAnimazione.Attiva           : return onActivate;
                    case TipoAnimazione.Disattiva        : return onDeactivate;
                }
                return null;
            }

        }

        #region Scala
        [System.Serializable] //estensione di animazione, anzichè 5 righe ho una riga e le altre cose partono di conseguenza
        public class Scala : Animazione {
            
            /// <summary>
            /// Also decides, in PrendiValoriIniziali, which fields make a slot count as set:
            /// larghezza or altezza when true, scala when false.
            /// </summary>
            [Tooltip("Se TRUE non modifica la scala ma la width e la height, utile per non deformare gli angoli. Usare SOLO su RectTransform!")]
            public bool usaRectTransform;

            /// <summary>
            /// Inspector-only hint whose header is enabled outside play mode when the slot being
            /// edited is neither Deactivate nor Press; the bool is not read.
            /// </summary>
            [SerializeField][HeaderStackable("L'elemento tornerà alla scala iniziale.", 11, true)]
            [Colorato(/*—*/-1f, -1f, -1f, -1f, /*|*/ 1f, 0f, /*|*/ -25f, 5f, 5f)][EnableIf("!IsPlaying && !IsEditingDeactivate && !IsEditingPress", false)]
            private bool inspector_header_225;
        }
        #endregion

        #region Movimento
        /// <summary>
        /// A movement slot counts as set when posizione or either axis of posizioneInterna is set.
        /// </summary>
        [System.Serializable]
        public class Movimento : Animazione {
             [SerializeField][HeaderStackable("L'elemento tornerà alla posizione iniziale.", 11, true)]
            [Colorato(/*—*/-1f, -1f, -1f, -1f, /*|*/ 1f, 0f, /*|*/ -25f, 5f, 5f)][EnableIf("!IsPlaying && !IsEditingDeactivate && !IsEditingPress", false)]
            private bool inspector_header_225;
        }
        #endregion

        #region Rotazione
        /// <summary>
        /// A rotation slot counts as set only through its angolo field.
        /// </summary>
        [System.Serializable]
        public class Rotazione : Animazione {
            [SerializeField][HeaderStackable("L'elemento tornerà alla rotazione iniziale.", 11, true)]
            [Colorato(/*—*/-1f, -1f, -1f, -1f, /*|*/ 1f, 0f, /*|*/ -25f, 5f, 5f)][EnableIf("!IsPlaying && !IsEditingDeactivate && !IsEditingPress", false)]
            private bool inspector_header_225;
        }
        #endregion

        #region Colore
        /// <summary>
        /// Keeps the press and disabled colours as plain fields next to the five slots;
        /// valoreIniziale is filled at runtime from graphic.color.
        /// </summary>
        [System.Serializable]
        public class Colore : Animazione {
            [Tooltip("Colore quando si preme il bottone")]
            [Colorato(/*—*/-1f, -1f, -1f, -1f, /*|*/ 1f, 0f, /*|*/ -25f, 5f, 5f)][EnableIf("IsEditingPress", false)]
            public UnityEngine.Color valorePremuto; //colore quando premo il tasto
            [Tooltip("Colore quando il bottone è disattivato")]
            [Colorato(/*—*/-1f, -1f, -1f, -1f, /*|*/ 1f, 0f, /*|*/ -25f, 5f, 5f)][EnableIf("IsEditingDeactivate", false)]
            public UnityEngine.Color valoreDisattivato; //colore quando disattivo il bottone
            /// <summary>
            /// ReadOnly in the inspector because PrendiValoriIniziali overwrites it with the
            /// graphic's colour whenever COLORE is on and graphic exists.
            /// </summary>
            [Tooltip("Colore iniziale")]
            [Colorato(/*—*/-1f, -1f, -1f, -1f, /*|*/ 1f, 0f, /*|*/ -25f, 5f, 5f)][ReadOnly]
            [EnableIf("IsPlaying && !IsEditingDeactivate && !IsEditingPress", false)]
            public UnityEngine.Color valoreIniziale; //tengo traccia del colore iniziale del bottone

            [SerializeField][HeaderStackable("L'elemento tornerà al colore iniziale.", 11, true)]
            [Colorato(/*—*/-1f, -1f, -1f, -1f, /*|*/ 1f, 0f, /*|*/ -25f, 5f, 5f)][EnableIf("!IsPlaying && !IsEditingDeactivate && !IsEditingPress", false)]
            bool inspector_header_225;
        }
        #endregion
        #region Funzioni

        /// <summary>
        /// When gameObject has no Graphic, graphic becomes null and the colour channel is
        /// effectively off, whatever COLORE says.
        /// </summary>
        public void AggiornaGraphicElemento() =>
            this.graphic = this.gameObject.GetComponent<UnityEngine.UI.Graphic>();
        #endregion
        #region Switch data

        /// <summary>
        /// Called by Bottone.Awake for each Elemento before ImpostaValoriIniziali; the steps below
        /// run once per enabled channel.
        /// </summary>
        public void PrendiValoriIniziali(bool isAttivo = false) { //All'inizio prendo i valori degli elementi attaccati al bottone (scala, movimento, rotazione, colore)
            // The chained assignment links all four channels to this Elemento whatever their
            // flags, before any slot is applied below.
            this.scala.elemento = this.movimento.elemento = this.rotazione.elemento = this.colore.elemento = this;
            if (this.SCALA) {
                
                // With usaRectTransform on, a slot counts as set if width or height is set:
                // larghezza set and altezza not gives true, and scala.impostato is then ignored.
                this.scala.onPress.HaParametriImpostati = this.scala.usaRectTransform ? this.scala.onPress.larghezza.impostato || this.scala.onPress.altezza.impostato : this.scala.onPress.scala.impostato;
                this.scala.onRelease.HaParametriImpostati = this.scala.usaRectTransform ? this.scala.onRelease.larghezza.impostato || this.scala.onRelease.altezza.impostato : this.scala.onRelease.scala.impostato;
                this.scala.onCancel.HaParametriImpostati = this.scala.usaRectTransform ? this.scala.onCancel.larghezza.impostato || this.scala.onCancel.altezza.impostato : this.scala.onCancel.scala.impostato;
                this.scala.onActivate.HaParametriImpostati = this.scala.usaRectTransform ? this.scala.onActivate.larghezza.impostato || this.scala.onActivate.altezza.impostato : this.scala.onActivate.scala.impostato;
                this.scala.onDeactivate.HaParametriImpostati = this.scala.usaRectTransform ? this.scala.onDeactivate.larghezza.impostato || this.scala.onDeactivate.altezza.impostato : this.scala.onDeactivate.scala.impostato;

                    // Each slot is applied instantly in a fixed order from onPress to
                    // onDeactivate; Bottone.Start later applies Cancella and then Attiva or
                    // Disattiva instantly.
                    this.scala.onPress.ApplicaEffetto(this.scala, animazioneIstantanea:true);
                    this.scala.onRelease.ApplicaEffetto(this.scala, animazioneIstantanea:true);
                    this.scala.onCancel.ApplicaEffetto(this.scala, animazioneIstantanea:true);
                    this.scala.onActivate.ApplicaEffetto(this.scala, animazioneIstantanea:true);
                    this.scala.onDeactivate.ApplicaEffetto(this.scala, animazioneIstantanea:true);
            }   

            if (this.MOVIMENTO) {
                // Example: only posizioneInterna.x set gives true, because the three flags are
                // joined with OR.
                this.movimento.onPress.HaParametriImpostati = 
                    this.movimento.onPress.posizione.impostato ||
                    this.movimento.onPress.posizioneInterna.x.impostato ||
                    this.movimento.onPress.posizioneInterna.y.impostato;
                this.movimento.onRelease.HaParametriImpostati = 
                    this.movimento.onRelease.posizione.impostato ||
                    this.movimento.onRelease.posizioneInterna.x.impostato ||
                    this.movimento.onRelease.posizioneInterna.y.impostato;
                this.movimento.onCancel.HaParametriImpostati = 
                    this.movimento.onCancel.posizione.impostato ||
                    this.movimento.onCancel.posizioneInterna.x.impostato ||
                    this.movimento.onCancel.posizioneInterna.y.impostato;
                this.movimento.onActivate.HaParametriImpostati = 
                    this.movimento.onActivate.posizione.impostato ||
                    this.movimento.onActivate.posizioneInterna.x.impostato ||
                    this.movimento.onActivate.posizioneInterna.y.impostato;
                this.movimento.onDeactivate.HaParametriImpostati = 
                    this.movimento.onDeactivate.posizione.impostato ||
                    this.movimento.onDeactivate.posizioneInterna.x.impostato ||
                    this.movimento.onDeactivate.posizioneInterna.y.impostato;

                this.movimento.onPress.ApplicaEffetto(this.movimento, animazioneIstantanea:true);
                this.movimento.onRelease.ApplicaEffetto(this.movimento, animazioneIstantanea:true);
                this.movimento.onCancel.ApplicaEffetto(this.movimento, animazioneIstantanea:true);
                this.movimento.onActivate.ApplicaEffetto(this.movimento, animazioneIstantanea:true);
                this.movimento.onDeactivate.ApplicaEffetto(this.movimento, animazioneIstantanea:true);
                
            }
            if (this.ROTAZIONE) {
                this.rotazione.onPress.HaParametriImpostati = this.rotazione.onPress.angolo.impostato;
                this.rotazione.onRelease.HaParametriImpostati = this.rotazione.onRelease.angolo.impostato;
                this.rotazione.onCancel.HaParametriImpostati = this.rotazione.onCancel.angolo.impostato;
                this.rotazione.onActivate.HaParametriImpostati = this.rotazione.onActivate.angolo.impostato;
                this.rotazione.onDeactivate.HaParametriImpostati = this.rotazione.onDeactivate.angolo.impostato;

                this.rotazione.onPress.ApplicaEffetto(this.rotazione, animazioneIstantanea:true);
                this.rotazione.onRelease.ApplicaEffetto(this.rotazione, animazioneIstantanea:true);
                this.rotazione.onCancel.ApplicaEffetto(this.rotazione, animazioneIstantanea:true);
                this.rotazione.onActivate.ApplicaEffetto(this.rotazione, animazioneIstantanea:true);
                this.rotazione.onDeactivate.ApplicaEffetto(this.rotazione, animazioneIstantanea:true);
                
            }
            // Only press, release and cancel get HaParametriImpostati computed here; onActivate
            // and onDeactivate keep whatever value they already had.
            if (this.COLORE && this.graphic != null) {
                this.colore.onPress.HaParametriImpostati = this.colore.onPress.colore.impostato;
                this.colore.onRelease.HaParametriImpostati = this.colore.onRelease.colore.impostato;
                this.colore.onCancel.HaParametriImpostati = this.colore.onCancel.colore.impostato;

                // Captured before the instant effects below, so valoreIniziale records the colour
                // the Graphic had before any colour slot was applied.
                this.colore.valoreIniziale = this.graphic.color;

                this.colore.onPress.ApplicaEffetto(this.colore, animazioneIstantanea:true);
                this.colore.onRelease.ApplicaEffetto(this.colore, animazioneIstantanea:true);
                this.colore.onCancel.ApplicaEffetto(this.colore, animazioneIstantanea:true);
                this.colore.onActivate.ApplicaEffetto(this.colore, animazioneIstantanea:true);
                this.colore.onDeactivate.ApplicaEffetto(this.colore, animazioneIstantanea:true);
                
            }
        }
        #endregion
    }
}
