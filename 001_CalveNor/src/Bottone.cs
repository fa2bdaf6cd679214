using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class Bottone : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerExitHandler, IPointerUpHandler {

    public enum TipoAnimazione {Premi, Rilascia, Cancella, Attiva, Disattiva};
	
    [OnValueChanged("ValoreAttivoCambiatoInspector")]
    [SerializeField] [ToggleBottone("ATTIVO")] private bool attivo;
    
    [Header("Interaction")]
    [Tooltip("Si può interagire? Selezionarlo se si vuole evitare di poter cliccare prima che l'animazione di comparsa sia finita")]
    [SerializeField] private bool interactable; //si può interagire 
    public bool lockButtonAfterInteraction = false;
    public float lockButtonDuration = 1f;
    [Tooltip("Stampa il log? Toglilo in produzione!")]
    public bool debug;
	
    [Header("References")]
    [SerializeField] private GameObject inactiveButtonState;

    [SerializeField][Tooltip("Imposta un touchable se vuoi usare il Bottone fuori dall'UI")] private Touchable touchable;
    [SerializeField][EnableIf("HasTouchable", false)][ButtonInspector("ImpostaTouchable", null, 0f, 1f, 1.25f, true, false, false)] bool inspector_bottone_280;
    [SerializeField][EnableIf("HasTouchable", false)][ButtonInspector("RimuoviTouchable", null, 0f, 1f, 1.25f, true, false, false)] bool inspector_bottone_281;


    [SerializeField][SpaceStackable(0)] bool inspector_spaceAttribute_266;

    [ToggleSinistra]
    public bool SUONO;
    [Colorato(/*—*/-1f, -1f, -1f, -1f, /*|*/ 1f, 0f, /*|*/ 0f, 20f, 10f)]
    [EnableIf("SUONO", false)]
    public Suono suono;

    [SerializeField][SpaceStackable(0)] bool inspector_spaceAttribute_261;
    [EnableIf("HasLongPress", false)]
    [Tooltip("Tempo prima di attivare il longpress")] public float sogliaLongPress; //tempo prima di attivare un longPress

    public Callback callback;

    [SerializeField][SpaceStackable(0)] bool inspector_spaceAttribute_2636;
    [Reordable][Colorato(/*—*/-1f, -1f, -1f, -1f, /*|*/ 1f, 0f, /*|*/ 0f, 0f, -20f)]
    public List<Elemento> elementi;
    [ButtonInspector("AggiungiElemento", "Aggiungi elemento", 0f, 1f, 1.25f, false, false, false)][SerializeField] bool inspector_bottone_196;

    private bool premuto;             //bottone premuto
    private float timerPremuto;       //timer per il premi

    private bool hasPressed;          //le due variabili servono per capire che abbiano usato il pulsante come bottone
    private bool hasTapped;           //usato per evitare un OnPress o OnTap se il pulsante non viene preso a dovere (tipo se apriamo un'altra app)

    private bool hasLongPressed;         //seleziona se il longpress è stato attivato (serve a far capire se si vuole fare un tap o un longtap)

    private bool hasExit;

    private ScrollRect scrollRect;       //trova se c'è uno scroll, usato dopo
    private bool isInsideScrollRect;         //serve a vedere se è dentro lo scrollreact, perchè in quel caso va cambiata la gestione degli eventi
    private bool hasDragged;                 //trova se si sta trascinando
    private bool hasCanceled;                //se cancelliamo un elemento
    private bool isApplicationQuitting;      //controlla la chiusura dell'applcazione
    public bool IsAttivo() => this.attivo;
    public bool IsInteractable() => this.interactable;   //Se si può interagire con il bottone

    private bool HasTouchable() => this.touchable != null;
    private bool HasLongPress() => this.callback.onLongPress != null;
    public bool HasDragged() => this.hasDragged;

    public void RimuoviTouchable(){
        AreaTocco x = touchable as AreaTocco;
        DestroyImmediate( x ); //Lo distruggo nell'inspector, infatti metto Immediate
        this.touchable = null;  //Dico che non c'è più
    }

    public void SetTouchable(Touchable touchable){
        this.touchable = touchable;
    }
    public void ImpostaTouchable(){
        this.touchable = this.gameObject.GetComponent<Touchable>();
    }

    // metodi base (più start)

    private void Awake() { //prendo gli elementi iniziali
        if (SUONO){
            if (suono.onPress.suono != null) suono.tipoSuonoSelezionato = Suono.TipoSuono.OnPress;
            else if (suono.onTap.suono != null) suono.tipoSuonoSelezionato = Suono.TipoSuono.OnTap;
            else if (suono.onLongPress.suono != null) suono.tipoSuonoSelezionato = Suono.TipoSuono.OnLongPress;
            else if (suono.onCancel.suono != null) suono.tipoSuonoSelezionato = Suono.TipoSuono.OnCancel;
            else if (suono.onActivate.suono != null) suono.tipoSuonoSelezionato = Suono.TipoSuono.OnActivate;
            else if (suono.onDeactivate.suono != null) suono.tipoSuonoSelezionato = Suono.TipoSuono.OnDeactivate;
        }

        // Initial values are captured before ImpostaValoriIniziali, which reapplies the activate
        // scale from them.
        foreach (Elemento elemento in this.elementi)
            elemento.PrendiValoriIniziali(this.attivo);  //prende gli elementi iniziali di object

        this.ImpostaValoriIniziali();
        
        if (touchable == null)
            this.touchable = this.gameObject.GetComponent<Touchable>(); // così puofare il bottone dove vuoi e non solo nella ui

        // GetComponentInParent searches this object and its parents, so a ScrollRect must be on
        // the button or above it to be found.
        if (this.gameObject.GetComponentInParent<ScrollRect>() == null) //così fa vedere se il bottonr è o meno in  uno scroll
            this.isInsideScrollRect = false;
        else {
            this.scrollRect = this.gameObject.GetComponentInParent<ScrollRect>();
            this.isInsideScrollRect = true;
        }
    }

    private void Start() {
        this.premuto = false;
        this.hasPressed = false;
        this.hasLongPressed = false; //niente long press nel base
        this.hasExit = true;
        this.Anima(TipoAnimazione.Cancella, istantaneo: true); //cancellazione evento

        // Instant, so the button appears directly in its activated or deactivated state with no
        // tween on load.
        this.Anima(this.attivo ? TipoAnimazione.Attiva : TipoAnimazione.Disattiva, istantaneo: true);

    }

    private void AggiungiElemento() { //aggiungo animazioni da applicare
        if (this.elementi == null)
            this.elementi = new List<Elemento>();
        var elemento = new Elemento();
        this.elementi.Add(elemento);
    }
    /// <summary>
    /// The new element is snapped to the current Attiva or Disattiva state at once; elementi must
    /// already exist, because null is not handled here.
    /// </summary>
    public void AggiungiElementoRuntime(Elemento elemento) {
        this.elementi.Add(elemento);
        this.Anima(this.attivo ? TipoAnimazione.Attiva : TipoAnimazione.Disattiva, istantaneo: true);
    }

    /// <summary>
    /// Both event paths converge on the parameterless handlers; the EventSystem overloads ignore
    /// the PointerEventData they receive.
    /// </summary>
    public void OnPointerDown(PointerEventData pointer) {
        this.OnPointerDown();
    }
    public void OnPointerUp(PointerEventData pointer) {
        this.OnPointerUp();
    }
    public void OnBeginDrag(PointerEventData pointer) {
        this.OnBeginDrag();
    }

    public void OnDrag(PointerEventData pointer) {
        this.OnDrag();
    }

    public void OnEndDrag(PointerEventData pointer) {
        this.OnEndDrag();
    }

    public void OnPointerExit(PointerEventData pointer) {
        this.OnPointerExit();
    }

    public void OnPointerDown(Tocco tocco) {
        DebugPrint("OnPointerDown/Tocco:"+tocco);
    }

    public void OnPointerUp(Tocco tocco) {
        DebugPrint("OnPointerUp/Tocco:"+tocco);
    }

    public void OnBeginDrag(Tocco tocco) {
        DebugPrint("OnBeginDrag/Tocco:"+tocco);
    }

    public void OnDrag(Tocco tocco) {
        DebugPrint("OnDrag/Tocco:"+tocco);
    }

    public void OnEndDrag(Tocco tocco) {
        DebugPrint("OnEndDrag/Tocco:"+tocco);
    }

    public void OnPointerExit(Tocco tocco) {
        DebugPrint("OnPointerExit/Tocco:"+tocco);
    }

    /// <summary>
    /// Sets premuto and hasPressed only while attivo and interactable, so a disabled or locked
    /// button never reaches OnPress or OnTap in Update.
    /// </summary>
    public void OnPointerDown() {
        if (this.attivo && this.interactable) {
            if (this.debug)
                Debug.Log("<color=lime><b>OnPress</b></color> impostate");
        
            this.premuto = true;
            this.hasPressed = true;
            this.timerPremuto = 0f;
        } 
    }

    /// <summary>
    /// Clears premuto but fires nothing itself; Update sees premuto false while touching (in the UI,
    /// hasTapped set) and then decides between tap and long press.
    /// </summary>
    public void OnPointerUp() {
        if (this.attivo && this.interactable) {
            if (this.debug)
                Debug.Log("<color=lime><b>OnTap</b></color> impostate");

            this.premuto = false;

            // hasTapped stays true until Update consumes it, so several pointer-ups before the
            // next Update still produce a single tap.
            if (!this.hasTapped) {
                this.hasTapped = true;
            }
        } 
    }

    /// <summary>
    /// Inside a ScrollRect the drag is forwarded so the list scrolls even though this button took
    /// the pointer.
    /// </summary>
    public void OnBeginDrag() {
        if (this.isInsideScrollRect) //se è dentro lo scrollRect tolgo la modalità bottone dal bottone, scroll deve usare gli eventi così
            scrollRect.OnBeginDrag(Tocco.ultimoInput);
    }

    /// <summary>
    /// Outside a ScrollRect, hasDragged is set here and read only through HasDragged(); nothing in
    /// this class clears it again.
    /// </summary>
    public void OnDrag() {
        if (this.isInsideScrollRect) //come sopra
            scrollRect.OnDrag(Tocco.ultimoInput);
        else //disattiva gli effetti del bottone in caso di trascinamento
            this.hasDragged = true;
    }

    public void OnEndDrag() {
        if (this.isInsideScrollRect)
            scrollRect.OnEndDrag(Tocco.ultimoInput);
    }

    /// <summary>
    /// Runs regardless of attivo and interactable, so leaving the button always clears premuto and
    /// plays the Cancella animation.
    /// </summary>
    public void OnPointerExit() {
        if (debug) Debug.Log("<color=lime><b>OnPointerExit</b></color> impostate");

        this.premuto = false;
        this.Anima(TipoAnimazione.Cancella); //toglie le animazioni

        foreach (Elemento elemento in this.elementi) {
            switch (TipoAnimazione.Cancella) {
                case TipoAnimazione.Premi:
                    elemento.scala.onPress.ApplicaEffetto(elemento.scala);
                    break;
                case TipoAnimazione.Rilascia:
                    elemento.scala.onRelease.ApplicaEffetto(elemento.scala);
                    break;
                case TipoAnimazione.Cancella:
                    elemento.scala.onCancel.ApplicaEffetto(elemento.scala);
                    break;
                case TipoAnimazione.Attiva:
                    elemento.scala.onActivate.ApplicaEffetto(elemento.scala);
                    break;
                case TipoAnimazione.Disattiva:
                    elemento.scala.onDeactivate.ApplicaEffetto(elemento.scala);
                    break;
            }
        }
    }

    // update degli stati
    private void Update() {
        // In the UI, with no Touchable, the pointer events alone tell the hold (premuto) and the release (hasTapped).
        bool isHolding = touchable != null ? touchable.isHolding : this.premuto;
        bool isTouching = touchable == null || touchable.isTouching;
        // OnPress is called on every frame while the touch is held and premuto is true, so the
        // press scale effect is reapplied each frame.
        if (this.premuto && isHolding) {
            if (hasPressed)
                    this.OnPress();
        } else if (!this.premuto && isTouching) { //quando mi sono alzato dal bottone, o sono uscito dalla grafica di esso
            if (hasTapped) { //se non è premuto ma è touchable mentre hopremuto allora sto sollevando il dito e ho fatto un tap
                // When an onLongPress callback exists and the hold passed the threshold,
                // OnLongPress runs on release, before the tap check.
                if(hasLongPressed && this.HasLongPress())
                    this.OnLongPress();

                // hasLongPressed is set by the block below once the touch has been held with
                // premuto true for at least sogliaLongPress, so such a press suppresses OnTap.
                if (!hasLongPressed) { 
                    this.OnTap(); //tolgo la possibilità di OnTap se vado nel longpress
                }
                // All three flags are reset together, so the next press starts with no tap or
                // long press pending.
                hasLongPressed = false; //tolgo l'abilitazione al longpress
                this.hasTapped = false; //tolgo hasTap visto che mi sono rialzato
                this.hasPressed = false; //disabilito il primo click iniziale perchè mi sono rialzato

            } else if(hasExit) {  //questo serve se trascino verso un altro bottone che usano il Touchable (ad esempio ImageTweened e non Bottone)
                this.premuto = false;   //reset dopo il pointerExit

                // Passed as the completion callback of each element's cancel effect, so
                // hasExit drops only after the reset animation has been applied.
                void cb(){
                    this.hasExit = false;
                }

                foreach (Elemento elemento in elementi) {
                    switch (TipoAnimazione.Cancella) { //reset dopo il pointerExit
                        case TipoAnimazione.Premi:
                            elemento.scala.onPress.ApplicaEffetto(elemento.scala, cb);
                            break;
                        case TipoAnimazione.Rilascia:
                            elemento.scala.onRelease.ApplicaEffetto(elemento.scala, cb);
                            break;
                        case TipoAnimazione.Cancella:
                            elemento.scala.onCancel.ApplicaEffetto(elemento.scala, cb);
                            break;
                        case TipoAnimazione.Attiva:
                            elemento.scala.onActivate.ApplicaEffetto(elemento.scala, cb);
                            break;
                        case TipoAnimazione.Disattiva:
                            elemento.scala.onDeactivate.ApplicaEffetto(elemento.scala, cb);
                            break;
                    }
                }
            }
        }

        // Checked after the release branch, so a release and a new hold seen in the same frame
        // already time the new hold toward a long press.
        if (isHolding) {
            if (this.premuto && this.HasLongPress()) {
                this.timerPremuto += Time.deltaTime;
                if (this.timerPremuto >= this.sogliaLongPress)
                    hasLongPressed = true;
            }
        }
    }

    // metodi che controllano i singoli casi

    private void OnPress() { //quando ho premuto

        foreach (Elemento elemento in this.elementi)
            switch (TipoAnimazione.Premi) {
                case TipoAnimazione.Premi:
                    elemento.scala.onPress.ApplicaEffetto(elemento.scala);
                    break;
                case TipoAnimazione.Rilascia:
                    elemento.scala.onRelease.ApplicaEffetto(elemento.scala);
                    break;
                case TipoAnimazione.Cancella:
                    elemento.scala.onCancel.ApplicaEffetto(elemento.scala);
                    break;
                case TipoAnimazione.Attiva:
                    elemento.scala.onActivate.ApplicaEffetto(elemento.scala);
                    break;
                case TipoAnimazione.Disattiva:
                    elemento.scala.onDeactivate.ApplicaEffetto(elemento.scala);
                    break;
            }

        if (debug)
            Debug.Log("<color=lime><b>OnPress()</b></color>");

        if (this.SUONO) Suona(Suono.TipoSuono.OnPress);
    }

    /// <summary>
    /// Anima covers every enabled channel, then the scale onRelease effect is applied a second time
    /// without checking the SCALA flag.
    /// </summary>
    private void OnTap() { //rilascio

        this.Anima(TipoAnimazione.Rilascia);

        foreach (Elemento elemento in this.elementi) {
                switch (TipoAnimazione.Rilascia) {
                    case TipoAnimazione.Premi:
                        elemento.scala.onPress.ApplicaEffetto(elemento.scala);
                        break;
                    case TipoAnimazione.Rilascia:
                        elemento.scala.onRelease.ApplicaEffetto(elemento.scala);
                        break;
                    case TipoAnimazione.Cancella:
                        elemento.scala.onCancel.ApplicaEffetto(elemento.scala);
                        break;
                    case TipoAnimazione.Attiva:
                        elemento.scala.onActivate.ApplicaEffetto(elemento.scala);
                        break;
                    case TipoAnimazione.Disattiva:
                        elemento.scala.onDeactivate.ApplicaEffetto(elemento.scala);
                        break;
                }
            }

        if (this.debug)
            Debug.Log("<color=lime><b>OnTap()</b></color>");


        // An exception thrown by onTap is logged with the button and parent names and swallowed,
        // so the OnTap sound still plays.
        if (callback.onTap != null) 
            try{
                this.callback.onTap.Invoke();
            }catch(Exception e){
                Debug.LogError("Errore su bottone " + this.name +" figlio di "+(this.transform.parent != null ? this.transform.parent.name : "") );
                Debug.LogException(e);
            }
        if (SUONO) Suona(Suono.TipoSuono.OnTap);
    }

    /// <summary>
    /// The onLongPress callback is not wrapped in try/catch, unlike onTap; an exception skips the
    /// OnLongPress sound.
    /// </summary>
    private void OnLongPress() { //quando faccio un longpress

        foreach (Elemento elemento in this.elementi) {
                switch (TipoAnimazione.Rilascia) {
                    case TipoAnimazione.Premi:
                        elemento.scala.onPress.ApplicaEffetto(elemento.scala);
                        break;
                    case TipoAnimazione.Rilascia:
                        elemento.scala.onRelease.ApplicaEffetto(elemento.scala);
                        break;
                    case TipoAnimazione.Cancella:
                        elemento.scala.onCancel.ApplicaEffetto(elemento.scala);
                        break;
                    case TipoAnimazione.Attiva:
                        elemento.scala.onActivate.ApplicaEffetto(elemento.scala);
                        break;
                    case TipoAnimazione.Disattiva:
                        elemento.scala.onDeactivate.ApplicaEffetto(elemento.scala);
                        break;
                }
            }

        if (this.debug)
            Debug.Log("<color=lime><b>OnLongPress()</b></color>");

        if (callback.onLongPress != null) 
            this.callback.onLongPress.Invoke();
        
        if (SUONO) Suona(Suono.TipoSuono.OnLongPress);
    }

    private void OnKeep() {

        if (this.debug)
            Debug.Log("<color=lime><b>OnKeep()</b></color>");

        if (callback.onKeep != null) callback.onKeep.Invoke();
    }

    /// <summary>
    /// Runs the onExit callback and plays the OnCancel sound if SUONO is on.
    /// </summary>
    private void OnCancel() { //se ho cancellato

        foreach (Elemento elemento in this.elementi) {
                switch (TipoAnimazione.Cancella) {
                    case TipoAnimazione.Premi:
                        elemento.scala.onPress.ApplicaEffetto(elemento.scala);
                        break;
                    case TipoAnimazione.Rilascia:
                        elemento.scala.onRelease.ApplicaEffetto(elemento.scala);
                        break;
                    case TipoAnimazione.Cancella:
                        elemento.scala.onCancel.ApplicaEffetto(elemento.scala);
                        break;
                    case TipoAnimazione.Attiva:
                        elemento.scala.onActivate.ApplicaEffetto(elemento.scala);
                        break;
                    case TipoAnimazione.Disattiva:
                        elemento.scala.onDeactivate.ApplicaEffetto(elemento.scala);
                        break;
                }
            }

        if (this.debug)
            Debug.Log("<color=lime><b>OnCancel()</b></color>");

        if (callback.onExit != null) callback.onExit.Invoke();

        if (SUONO) Suona(Suono.TipoSuono.OnCancel);
    }

    private void OnRelease() {

        foreach (Elemento elemento in this.elementi) {
                switch (TipoAnimazione.Rilascia) {
                    case TipoAnimazione.Premi:
                        elemento.scala.onPress.ApplicaEffetto(elemento.scala);
                        break;
                    case TipoAnimazione.Rilascia:
                        elemento.scala.onRelease.ApplicaEffetto(elemento.scala);
                        break;
                    case TipoAnimazione.Cancella:
                        elemento.scala.onCancel.ApplicaEffetto(elemento.scala);
                        break;
                    case TipoAnimazione.Attiva:
                        elemento.scala.onActivate.ApplicaEffetto(elemento.scala);
                        break;
                    case TipoAnimazione.Disattiva:
                        elemento.scala.onDeactivate.ApplicaEffetto(elemento.scala);
                        break;
                }
            }

        if (debug)
            Debug.Log("<color=lime><b>OnRelease()</b></color>");

        if (callback.onRelease != null) callback.onRelease.Invoke();
    }

    /// <summary>
    /// Plays nothing when no clip is set for that event type; volume is limited to 0..2 by the
    /// inspector range.
    /// </summary>
    private void Suona(Suono.TipoSuono tipoSuono) {
        ParametriSuono parametri = this.suono.PrendiParametriInBaseAlTipoSuono(tipoSuono);
        if (parametri.suono != null) DiscoMaster.i.RiproduciSFX(parametri.suono, parametri.pitch, parametri.randomPitch, volume: parametri.volume); 
    }

    // metodo debug e altri generici
    public void DebugPrint(object mess) {
        if (this.debug)
            Debug.Log("<color=lime><b>DebugPrint</b></color>: "+mess);
    }

    #region Reset
    /// <summary>
    /// Unity calls this when the component is reset in the editor; it replaces each element's Scala
    /// with defaults before recapturing the initial values.
    /// </summary>
    private void Reset() {
        foreach (var elemento in elementi) {
            elemento.scala = new Elemento.Scala();
        }
        this.SalvaValoriIniziali();
    }
    #endregion

    /// <summary>
    /// Set before OnDisable runs during shutdown, so the cancel animation is not started on objects
    /// that are being torn down.
    /// </summary>
    private void OnApplicationQuit() {
        this.isApplicationQuitting = true;
    }

    private void OnDisable() { //se il bottone viene disattivato lo riporto allo stato non premuto
        if (!this.isApplicationQuitting)
            this.Anima(TipoAnimazione.Cancella);
    }

    /// <summary>
    /// Each channel runs only if its toggle is on; colour also needs a Graphic, which
    /// AggiornaGraphicElemento fills in. istantaneo applies the final state with no tween.
    /// </summary>
    private void Anima(TipoAnimazione tipoAnimazione, bool istantaneo = false) { //applico a ogni elemento i parametri dell'animazione richiesta
        foreach (Elemento elemento in this.elementi) {
            if (elemento.SCALA)
                elemento.scala.PrendiParametriInBaseAlTipoAnimazione(tipoAnimazione).ApplicaEffetto(elemento.scala, animazioneIstantanea: istantaneo);
            if (elemento.MOVIMENTO)
                elemento.movimento.PrendiParametriInBaseAlTipoAnimazione(tipoAnimazione).ApplicaEffetto(elemento.movimento, animazioneIstantanea: istantaneo);
            if (elemento.ROTAZIONE)
                elemento.rotazione.PrendiParametriInBaseAlTipoAnimazione(tipoAnimazione).ApplicaEffetto(elemento.rotazione, animazioneIstantanea: istantaneo);
            if (elemento.COLORE && elemento.graphic != null)
                elemento.colore.PrendiParametriInBaseAlTipoAnimazione(tipoAnimazione).ApplicaEffetto(elemento.colore, animazioneIstantanea: istantaneo);
        }
    }

    /// <summary>
    /// Animation only: neither Attiva nor Disattiva changes the attivo flag that gates input.
    /// </summary>
    public void Attiva(bool animazioneIstantantea = false) { //animazione per spawnare il bottoni, parametri settabili
        this.Anima(TipoAnimazione.Attiva, animazioneIstantantea);
    }
    public void Attiva() { //animazione per spawnare il bottoni
        this.Attiva(false);
    }

    public void Disattiva(bool animazioneIstantantea = false) { //animazione per la scomparsa del bottone
        this.Anima(TipoAnimazione.Disattiva, animazioneIstantantea);
    }

    public void Disattiva() { //animazione per la scomparsa del bottone
        this.Disattiva(false);
    }


    /// <summary>
    /// interactable gates only pointer down and up; exit and drag handling still run when it is
    /// false.
    /// </summary>
    public bool disabled => !this.attivo;

    /// <summary>
    /// Switches the button off (or on) at once, animated or not.
    /// </summary>
    public void SetDisabledDirectly(bool disabled, bool animated) {
        this.attivo = !disabled;
        this.Anima(this.attivo ? TipoAnimazione.Attiva : TipoAnimazione.Disattiva, !animated);
    }

    public void AttivaInterazione() {
        this.interactable = true;
    }
    public void DisattivaInterazione() {
        this.interactable = false;
    }

    /// <summary>
    /// Called by the inspector when attivo changes; outside play mode it previews the Attiva or
    /// Disattiva state immediately.
    /// </summary>
    private void ValoreAttivoCambiatoInspector() { //così se cambio vaklore di un bool nell'inspector viene fatto
        if (!Application.isPlaying) //se non sto nel gioco in esecuzione allora
            this.Anima(this.attivo ? TipoAnimazione.Attiva : TipoAnimazione.Disattiva, istantaneo: true);
    }
    private void SalvaValoriIniziali() {
        this.ImpostaValoriIniziali();
    }

    /// <summary>
    /// In edit mode the size callback replays the activate scale from the deactivate state over 0.3
    /// seconds; during play only the plain activate scale effect runs.
    /// </summary>
    private void ImpostaValoriIniziali() {
        foreach (Elemento elemento in elementi){
            void funzioneCallBackAttiva(Vector2 dimensione){
                if(!Application.isPlaying){
                    elemento.scala.onActivate.ApplicaEffetto
                    (
                        scala: elemento.scala, 
                        statoIniziale: elemento.scala.onDeactivate, 
                        duration: 0.3f
                    );
                }
            }
            elemento.scala.onActivate.ApplicaEffetto(scala: elemento.scala, callbackDimensione: funzioneCallBackAttiva);
        }
        
    }
}
