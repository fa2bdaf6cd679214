/*
 * A screen joystick for touch input. The pointer handlers set the pressed state and, in dynamic
 * mode, move the stick under the finger and show it. Each Update, or each FixedUpdate when
 * onFixedUpdate is set, checks the knob against the deadzone and then rescales its offset through
 * the sensitivity curve. The knob's anchoredPosition is the state that touch, keyboard axes and
 * the SetDirezione methods all act on, and CalcolaDirezione picks which source sets its direction.
 * Start caches the RectTransforms and PointerEventData that the positioning methods use, and
 * Appari/Scompari with the interaction switches decide whether touches are shown and accepted.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Gets press and release from the Unity EventSystem through the two pointer interfaces; no drag
/// interface is implemented here.
/// </summary>
public class JoystickMobile : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// SetJoystickActive only acts in Statico mode, and only Dinamico hides the graphic in Start
    /// and on release.
    /// </summary>
    public enum TipoJoystick { Statico, Dinamico }
    /// <summary>
    /// The inspector_header bool fields only carry inspector header attributes; the code writes one
    /// of them in Reset and reads none.
    /// </summary>
    [SerializeField]
    [HeaderStackable("Opzioni", 11, true)]
    bool inspector_header_12;
    [Tooltip("STATICO: il joystick è sempre presente e non si muove dalla sua posizione\nDINAMICO: il joystick compare OnPress nella posizione del dito")]
    public TipoJoystick tipoJoystick;
    [Tooltip("Se TRUE il codice va sulla FixedUpdate")]
    public bool onFixedUpdate;
    [Tooltip("Se TRUE non reagisce al tocco ma solo a WASD (usa per sviluppo)")]
    public bool muoviDaTastiera;
    [SerializeField, OnValueChanged("CambiaValoreInteractable"), Tooltip("Disattiva se controllato da CPU o non vuoi far interagire")]
    bool interactable;
    [Tooltip("La distanza massima della manopola dal centro")]
    public float distanzaMassima;
    [Tooltip("La velocita con cui la manopola segue il tocco")]
    public float velocitaLerp;
    [Tooltip("La velocita con cui la manopola torna al centro")]
    public float velocitaRitorno;

    [SerializeField]
    [HeaderStackable("Regolazioni", 11, true)]
    [Space(10)]
    bool inspector_header_123;
    [Tooltip("I valori sotto questo numero vengono portati a zero"), Range(0, 1)]
    public float deadzone;
    [Tooltip("Curva che trasforma da lineare alla sensibilità voluta")]
    public AnimationCurve curvaSensibilita;

    [SerializeField]
    [HeaderStackable("Controllo", 11, true)]
    [Space(20)]
    bool inspector_header_121;
    [ReadOnly]
    public bool isPremuto;
    [ReadOnly]
    public float tempoPressione;
    [ReadOnly]
    public bool isVisibile;
    [ReadOnly]
    public bool isInDeadzone;
    [ReadOnly]
    public bool hasDragged;

    [Space(20)]
    [SerializeField]
    [HeaderStackable("References", 11, true)]
    bool inspector_header_27;
    public Canvas canvas;
    public GameObject triggerJoystick;
    public GameObject graficaJoystick;
    public GameObject inactiveJoystick;
    public RectTransform limitatoreDistanzaMassima;
    /// <summary>
    /// The knob whose anchoredPosition, relative to its anchor, holds the current stick offset.
    /// </summary>
    public RectTransform manopola;

    [Space(20)]
    public bool debug;

    [SerializeField]
    [HeaderStackable("Eventi", 11, true)]
    bool inspector_header_29;
    /// <summary>
    /// eventoOnPress fires only for presses accepted while interactable, whereas eventoOnRelease
    /// fires on every pointer up.
    /// </summary>
    public UnityEvent eventoOnPress;

    public UnityEvent eventoOnRelease; //OnRelease dell'evento Joystick

    // Player one's direction handlers, copied between joysticks by GameJoystickView.
    public ButtonDelegates.EventSimpleDelegate onDirectionUpP1;
    public ButtonDelegates.EventSimpleDelegate onDirectionDownP1;
    public ButtonDelegates.EventSimpleDelegate onDirectionLeftP1;
    public ButtonDelegates.EventSimpleDelegate onDirectionRightP1;
    public ButtonDelegates.EventSimpleDelegate onDirectionUpDownReleaseP1;
    public ButtonDelegates.EventSimpleDelegate onDirectionLeftRightReleaseP1;

    [SerializeField, ButtonInspector("AttivaCompletamente"), EnableIf(nameof(IsPlaying), false)] bool inspector_bottone_584;
    [SerializeField, ButtonInspector("DisattivaCompletamente"), EnableIf(nameof(IsPlaying), false)] bool inspector_bottone_583;

    /// <summary>
    /// Recomputed on every CalcolaDirezione call from the Horizontal and Vertical axes.
    /// </summary>
    bool isPressingTastiera;
    bool wasPressingTastiera;
    float distanzaMassimaWorld;
    RectTransform rectTransformGraficaJoystick;
    RectTransform triggerJoystickRectTransform;
    /// <summary>
    /// Created in Start and read by PosizionaManopolaPointer; the handlers' parameters share this
    /// name and hide it, so they do not update it.
    /// </summary>
    PointerEventData pointer;

    bool IsStatico() { return tipoJoystick == TipoJoystick.Statico; }
    bool IsDinamico() { return tipoJoystick == TipoJoystick.Dinamico; }
    bool IsPlaying() { return Application.isPlaying; }


    /// <summary>
    /// The canvas must be known before CalcolaDistanzaMassimaWorld, which reads its scale.
    /// </summary>
    void Start()
    {
        if (canvas == null)
            PrendiCanvas();
        triggerJoystickRectTransform = triggerJoystick.GetComponent<RectTransform>();
        rectTransformGraficaJoystick = graficaJoystick.GetComponent<RectTransform>();
        pointer = new PointerEventData(EventSystem.current);
        CalcolaRisoluzione();
        CalcolaDistanzaMassimaWorld();
        // A dynamic joystick shows only while touched.
        if (IsDinamico())
            graficaJoystick.SetActive(false);
        // A dynamic stick starts hidden, while a static one keeps the active state it has in the
        // scene.
        isVisibile = graficaJoystick.activeSelf;
    }

    /// <summary>
    /// Searches this object and its parents; if none is found, the world reach falls back to a
    /// scale of 1.
    /// </summary>
    public void PrendiCanvas()
    {
        canvas = gameObject.GetComponentInParent<Canvas>();
    }


    void CalcolaRisoluzione()
    {
        // A fixed factor of 1.5 on the graphic, whatever the actual screen size.
        graficaJoystick.transform.localScale = Vector3.one * (1080f / 720f);
    }
    void CalcolaDistanzaMassimaWorld()
    {
        // The knob's reach in world units: the canvas scales UI units to the world.
        distanzaMassimaWorld = distanzaMassima * (canvas != null ? canvas.transform.lossyScale.x : 1f);
    }

    /// <summary>
    /// Sets the pressed state first, so the next update loop reads the knob as touch input.
    /// </summary>
    public void OnPointerDown(PointerEventData pointer)
    {
        if (!interactable) return;

        isPremuto = true; // stato di controllo se premuto

        if (IsDinamico())
        {
            triggerJoystickRectTransform.position = pointer.pressPosition; // se dinamico sposto il joystick nella posizione premuta, dove pressPosition è la posizione sotto il dito
            graficaJoystick.SetActive(true); // mostro graficamente il joystick
        }
        eventoOnPress?.Invoke();
    }

    public void OnPointerUp(PointerEventData pointer)
    {
        // The touch is cleared before the release listeners run, so they see isPremuto as false.
        CancellaTocco();
        eventoOnRelease?.Invoke();
    }
    /// <summary>
    /// Shared by pointer up and OnDisable, so disabling the object mid-touch leaves no press held.
    /// </summary>
    void CancellaTocco()
    {
        isPremuto = false; // mi dice subito che non sono premuto xD
        tempoPressione = 0;
        hasDragged = false;
        if (IsDinamico())
        {
            graficaJoystick.SetActive(false);
        }
    }

    private void OnDisable()
    {
        CancellaTocco();
    }

    /// <summary>
    /// The deadzone must run first: CalcolaDirezione, called from the curve step, reads the
    /// isInDeadzone value it just set.
    /// </summary>
    private void UpdateLoop()
    {
        ApplicaDeadzone();  //elimina movimento se dentro zona deadzone
        ApplicaCurvaSensibilita(); // muove in base alla curva di accelerazione
    }

    private void Update()
    {
        // Exactly one of Update and FixedUpdate runs the loop, chosen by onFixedUpdate.
        if (onFixedUpdate) return;
        UpdateLoop();
    }

    private void FixedUpdate()
    {
        if (!onFixedUpdate) return;
        UpdateLoop();
    }



    void ApplicaDeadzone()
    {
        // The knob's offset as a share of its reach, as the 0-1 deadzone is.
        float lunghezza = manopola.anchoredPosition.magnitude / distanzaMassima;
        // With reach 50 and deadzone 0.1, a knob at 30 gives 0.6 and leaves the deadzone, while a
        // knob at 4 gives 0.08 and stays in it.
        if (lunghezza > deadzone && lunghezza < 2)
        {
            isInDeadzone = false;
            // hasDragged is set once the knob leaves the deadzone. It stays true until
            // CancellaTocco clears it.
            hasDragged = true;
        }
        else
        {
            isInDeadzone = true;
        }
    }

    /// <summary>
    /// Combines the knob's current share, passed through the curve when one is set, with the
    /// direction from CalcolaDirezione.
    /// </summary>
    void ApplicaCurvaSensibilita()
    {
        float forzaLampeggiante = 0;
        if (curvaSensibilita != null)
        {
            // leggo il valore di X di un grafico, usando la posizione come riferimento
            forzaLampeggiante = curvaSensibilita.Evaluate(manopola.anchoredPosition.magnitude / distanzaMassima);
        }
        else
        {
            // se non c'è uso la normale formula
            forzaLampeggiante = manopola.anchoredPosition.magnitude / distanzaMassima;
        }
        // Untouched knob at (30,40), reach 50, no curve: the share is 1, the direction is
        // (0.6,0.8) and the knob is rewritten to (30,40), so it stays put.
        manopola.anchoredPosition = CalcolaDirezione().normalized * forzaLampeggiante * distanzaMassima;
    }

    Vector2 CalcolaDirezione()
    {
        // Keyboard input counts only when muoviDaTastiera is on and either axis is non-zero.
        isPressingTastiera = muoviDaTastiera && (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0);
        // The last input pressed, the keyboard or a touch.
        if (isPressingTastiera || isPremuto) wasPressingTastiera = isPressingTastiera;
        if (isPressingTastiera)
            return new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        // After keyboard input ends with no touch, a zero direction sets the knob straight to the
        // centre.
        if (!isPremuto && wasPressingTastiera)
            return new Vector2(0, 0);
        else if (!isPremuto)
            return manopola.anchoredPosition / distanzaMassima;
        // While pressed inside the deadzone the direction is zero, which puts the knob at the
        // centre.
        if (isInDeadzone)
            return new Vector2(0, 0);

        return (manopola.anchoredPosition.ToNeg()).normalized;
    }


    /// <summary>
    /// Moves the knob a fraction of the gap to the target on each call; -1 for lerpAlternativo
    /// means velocitaLerp is used.
    /// </summary>
    void PosizionaManopolaAnchored(Vector2 posizioneAnchored, float lerpAlternativo = -1)
    {
        float velocitaSenzaDeltaTime = lerpAlternativo != -1 ? lerpAlternativo : velocitaLerp;
        float velocitaConDeltaTime = (onFixedUpdate ? 1 : Time.deltaTime) * velocitaSenzaDeltaTime;
        Vector2 direzione = posizioneAnchored - manopola.anchoredPosition;
        Vector2 spostamenta = direzione * velocitaConDeltaTime;
        Debug.Log("Dentro PosizioneAnchored Direzione: " + direzione);
        Debug.Log("Dentro PosizioneAnchored Spostamenta: " + spostamenta);
        SetPosizioneRectTransform(manopola, manopola.anchoredPosition + spostamenta);
    }

    /// <summary>
    /// Converts the cached pointer's screen position to a local point in the trigger rect; Unity
    /// expects a null camera for overlay canvases.
    /// </summary>
    void PosizionaManopolaPointer(Vector2 posizioneDoveMettereLaManopola, float lerpAlternativo = -1)
    {
        Vector2 posizionePointer = pointer.position; // prende la posizione attuale del pointer

        Vector2 localPoint;
        // prende la posizione in coordinate UI convertita in locale con Anchored
        RectTransformUtility.ScreenPointToLocalPointInRectangle(triggerJoystickRectTransform, posizionePointer, canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera, out localPoint);
        Vector2 posizioneFalsata = new Vector2(defaultWidhtInverseScale * localPoint.x, defaultHeigthInverseScale * localPoint.y); // è la posizione di Pointer che è falsata perchè usa distanze differenti da quelle visive

        PosizionaManopolaAnchored(posizioneFalsata, lerpAlternativo);
    }


    void SetPosizioneRectTransform(RectTransform rect, Vector2 posizioneOggetto)
    {
        rect.anchoredPosition = posizioneOggetto;
    }
    float defaultWidth = 1280;
    float defaultHeigth = 720;
    float defaultWidhtInverseScale = 1280 / 1080;
    float defaultHeigthInverseScale = 720 / 720;


    /// <summary>
    /// Maps a screen point to a 1280x720 reference: (960,540) on a 1920x1080 screen gives
    /// (640,360).
    /// </summary>
    Vector2 GetPosizioneInCoordinateUI(Vector2 posizionePointer)
    {
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        float normX = posizionePointer.x / screenWidth;
        float normY = posizionePointer.y / screenHeight;

        return new Vector2(normX * defaultWidth, normY * defaultHeigth);
    }

    #region Interactable stuff

    void SetInteractable(bool valore)
    {
        interactable = valore;
    }
    void CambiaValoreInteractable()
    {
        SetInteractable(interactable);
    }
    #endregion

    #region AppariScompari
    /// <summary>
    /// Returns early when the requested state already holds; in dynamic mode nothing happens.
    /// </summary>
    public void SetJoystickActive(bool isActive)
    {
        if (IsStatico())
        {
            if (!isActive && !isVisibile)
                return;
            if (isActive && isVisibile)
                return;
            isVisibile = isActive;
            graficaJoystick.SetActive(isActive);
            return;
        }
    }

    /// <summary>
    /// Refuses scripted directions during a touch; the direction is scaled by the reach, so (1,0)
    /// with reach 50 targets (50,0), and z is dropped.
    /// </summary>
    public void SetDirezione(Vector3 direzione)
    {
        if (isPremuto)
            throw new Exception("OPSI, non puoi impostare la direzione se è premuto");
        PosizionaManopolaAnchored((Vector2)direzione * distanzaMassima, 0);
    }
    public void SetDirezione(Vector2 direzione)
    {
        if (isPremuto)
            throw new Exception("OPSI, non puoi impostare la direzione se è premuto");
        PosizionaManopolaAnchored(direzione * distanzaMassima, 0);
    }
    /// <summary>
    /// These overloads skip the pressed check that SetDirezione makes.
    /// </summary>
    public void SetDirezioneRaw(Vector3 direzioneRaw) { PosizionaManopolaAnchored((Vector2)direzioneRaw * distanzaMassima, 0); }
    public void SetDirezioneRaw(Vector2 direzioneRaw) { PosizionaManopolaAnchored(direzioneRaw * distanzaMassima, 0); }

    public void Appari() { Appari(null); }

    /// <summary>
    /// Swaps the inactive graphic for the trigger, then runs the callback at once if one is given.
    /// </summary>
    public void Appari([Optional] Action callbackAppari)
    {
        inactiveJoystick.SetActive(false);
        triggerJoystick.SetActive(true);
        if (callbackAppari != null) callbackAppari();
    }
    public void Scompari()
    { Scompari(null); }

    public void Scompari([Optional] Action callbackScompari)
    {
        inactiveJoystick.SetActive(true);
        triggerJoystick.SetActive(false);
        if (callbackScompari != null) callbackScompari();
    }

    public void DisattivaInterazione()
    {
        interactable = false;
    }
    public void AttivaInterazione()
    {
        interactable = true;
    }

    /// <summary>
    /// Shows the trigger and accepts touches; DisattivaCompletamente below does the reverse.
    /// </summary>
    public void AttivaCompletamente() { Appari(null); AttivaInterazione(); }



    public void DisattivaCompletamente() { Scompari(null); DisattivaInterazione(); }
    public bool IsInteractable() { return interactable; }

    public bool IsVisibile() { return isVisibile; }
    #endregion

    /// <summary>
    /// Editor defaults, which Unity applies when the component is added or reset.
    /// </summary>
    private void Reset()
    {
        inspector_header_27 = true;
        triggerJoystick = triggerJoystick ? triggerJoystick : gameObject;
        onFixedUpdate = false;
        muoviDaTastiera = false;
        interactable = true;
        distanzaMassima = 50;
        velocitaLerp = 10;
        velocitaRitorno = 50;
        deadzone = 0.1f;
        isVisibile = true;
        eventoOnPress = new UnityEvent();
        eventoOnRelease = new UnityEvent();

        if (triggerJoystick == gameObject)
            return;

        Debug.Log("Dentro Reset"); triggerJoystick = this.gameObject;

        triggerJoystickRectTransform = triggerJoystick.GetComponent<RectTransform>();

        rectTransformGraficaJoystick = graficaJoystick?.GetComponent<RectTransform>();

        pointer = new PointerEventData(EventSystem.current);
    }
    /// <summary>
    /// Keeps the reach and both speeds non-negative as they are edited in the inspector.
    /// </summary>
    private void OnValidate()
    {
        if (distanzaMassima < 0)
            distanzaMassima = 0;
        if (velocitaLerp < 0)
            velocitaLerp = 0;
        if (velocitaRitorno < 0)
            velocitaRitorno = 0;
    }

    private void OnDrawGizmos()
    {
    }
}
