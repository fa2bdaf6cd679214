/*
 * Runs one animation step by step. Chained Set methods, each returning the same instance,
 * configure the target, delay, curve, time source and callbacks. Each Update call initializes once
 * per cycle, counts down the delay and fires the start event once. For most kinds it then gets the
 * current value from TweeningManager.instance.MetodoTweening and writes it to a transform, to
 * materials or to valoreFloatTweening before raising the update callbacks. Progress of 1 is acted
 * on by the next Update, which calls Completato to either rewind for another pass or raise the
 * complete event and flag the tween, and then clears its slots in
 * TweeningManager.instance.listaTween.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorraria;

[Serializable]
public partial class Tween
{

    /// <summary>
    /// A member without an initializer takes the previous value plus one. Default through Audio are
    /// 0 to 12, and POSIZIONEX through POSIZIONELOCALESHAKE continue from 13 to 22. Each alias
    /// written with = shares its target's value: POSIZIONE, BEZIER and Muovi are all 1. Comparisons
    /// on tipoTween therefore cannot tell aliases apart, and a switch cannot list two of them as
    /// separate cases.
    /// </summary>
    public enum TipoTween
    {
        Default,
        Muovi,
        Scala,
        Ruota,
        ValoreFloat,
        Alfa,
        DelayedCall,
        Punch,
        Colore,
        ValoreVector3,
        ValoreVector2,
        Salto,
        Audio,

        // The names LorrariaTween gives them, and the kinds it adds
        NONE = Default,
        POSIZIONE = Muovi,
        BEZIER = Muovi,
        SCALA = Scala,
        ROTAZIONE = Ruota,
        ROTQUATERNION = Ruota,
        ALPHA = Alfa,
        SCALAPUNCH = Punch,
        COLORE = Colore,
        SALTA = Salto,
        VOLUME = Audio,
        POSIZIONEX,
        POSIZIONEY,
        POSIZIONEZ,
        SCALAX,
        SCALAY,
        SCALAZ,
        ROTAZIONEX,
        ROTAZIONEY,
        ROTAZIONEZ,
        POSIZIONELOCALESHAKE
    }



    /// <summary>
    /// Leaves every field at its initializer; configuration happens through the Set methods.
    /// </summary>
    public Tween()
    {

    }

    //================== PROPERTY ==================
    public bool isPlaying
    {
        // Once the tween is flagged for deletion this reports false. Otherwise any tween with
        // hasSetFrom counts as playing even after completato is set. hasSetFrom comes from
        // SetFrom, SetLocalCoordinate or additive initialization. Every other tween plays until
        // Completato sets completato.
        get
        {
            if (prontoPerEssereEliminato)
                return false;

            if (hasSetFrom)
                return true;
            else
                return !completato;
        }
    }


    /// <summary>
    /// Rewinds for a fresh run: progress goes back to 0 and the delay countdown restarts from the
    /// configured delay. inizializzato is cleared, so the next Update runs Inizializza again.
    /// eventoOnStartInvocato and hasSetFrom are left as they are, so the start event does not fire
    /// a second time after a Reset.
    /// </summary>
    public void Reset()
    {
        percentualeProgresso = 0;
        delayTrascorso = delay;
        completato = false;
        inizializzato = false;
        prontoPerEssereEliminato = false;
        inPausa = false;
    }



    //Input del metodo
    [NonSerialized] public int id;
    /// <summary>
    /// RimuoviTweenUguali compares tipoTween, and Cancella branches on it. The id field above is
    /// matched in Update to clear this tween's slots in listaTween, and in RimuoviTweenUguali to
    /// keep a tween from cancelling itself.
    /// </summary>
    [NonSerialized] public TipoTween tipoTween = TipoTween.Default;
    public GameObject gameObject;
    public Transform transform;
    public float tempo;
    [NonSerialized] public float tempoCreazione;
    public CurvaBezier curvaBezierMovimento;
    /// <summary>
    /// The three axis flags shape the vectors passed to the Vector3 and Vector2 update callbacks.
    /// muoviY also adds the y step in Inizializza and picks the y axis when an additive Translate
    /// snaps to its target.
    /// </summary>
    public bool muoviX;
    public bool muoviY;
    public bool muoviZ;

    /// <summary>
    /// Float state: the start value set by SetFrom, the value currently produced and passed to
    /// eventoOnUpdateFloat, and the target that snapping and Cancella copy into the current value.
    /// </summary>
    public float valoreFloatIniziale;
    public float valoreFloatTweening;
    public float valoreFloatDaRaggiungere;

    public float[] listaValoriFloatIniziali;
    public float[] listaValoriFloatTweening;
    public float[][] listaValoriFloatInizialiChildren;
    public float[][] listaValoriFloatTweeningChildren;

    /// <summary>
    /// Rotation start, current and target. Update and Cancella write the target into rotation or
    /// localRotation, and Cancella on a Scala tween also reads its x, y and z as the final scale.
    /// </summary>
    public Quaternion valoreQuaternioneIniziale;
    public Quaternion valoreQuaternioneTweening;
    public Quaternion valoreQuaternioneDaRaggiungere;

    /// <summary>
    /// Color start, current and target. eventoOnUpdateColor receives valoreColoreTweening, while
    /// the Color branch of Update writes the value MetodoTweening returns into the materials.
    /// </summary>
    public Color valoreColoreIniziale;
    public Color valoreColoreTweening;
    public Color valoreColoreDaRaggiungere;

    public Color[] listaValoriColoriIniziali;
    public Color[] listaValoriColoriTweening;
    public Color[][] listaValoriColoriInizialiChildren;
    public Color[][] listaValoriColoriTweeningChildren;

    public ElementoGrafico elementoGrafico;
    public Material myMaterial;

    /// <summary>
    /// Name of an extra shader color property. In the Color branch, each material that has this
    /// property gets the same value or increment as _Color.
    /// </summary>
    public string nomeProprietaColore;


    /// <summary>
    /// Per-renderer materials walked by the Color branch and by Cancella. The children array is
    /// indexed first by the same material index i, then by child j.
    /// </summary>
    private Material[] listaMaterialiSulRenderer;
    private Material[][] listaMaterialiSulRendererChildren;
    private int numeroMaterialiPresentiSulRenderer;
    public ElementoGrafico[] listaElementiGraficiChildren;

    public AudioSource audioSource;
    public System.Action delayedCall;

    //Informazioni
    [NonSerialized] private bool hasSetFrom = false;

    /// <summary>
    /// Remaining delay in seconds. While it is above zero, most kinds return from Update without
    /// animating; SetDelay and Reset refill it from delay.
    /// </summary>
    private float delayTrascorso;

    /// <summary>
    /// Progress through the tween, treated as finished at 1 or more. Completato leaves it at 1 for
    /// a tween that ends and at 0 for one that runs again.
    /// </summary>
    public float percentualeProgresso;

    /// <summary>
    /// Once this is set, by Cancella or after the complete event, Update returns at once and
    /// isPlaying reports false.
    /// </summary>
    public bool prontoPerEssereEliminato;

    //Informazioni sulle opzioni

    public bool nonCancellabile = false;
    /// <summary>
    /// When true, reaching the end fires eventoOnComplete and flags the tween for deletion. When
    /// false, Completato rewinds the tween to 0 for another pass without that event.
    /// nonCancellabile above makes RimuoviTweenUguali skip this tween.
    /// </summary>
    public bool eliminaOnComplete = true;

    public float delay = 0f;

    //Tipo di movimento
    public AnimationCurve curvaAnimazione;
    /// <summary>
    /// usaUnscaledTimeScale and runOnFixedUpdate together pick which of Unity's four delta times
    /// GetDeltaTime returns.
    /// </summary>
    public bool usaUnscaledTimeScale;
    public bool runOnFixedUpdate = false;
    /// <summary>
    /// Read by RimuoviTweenUguali on the tween that calls it. Only when it is set are other tweens
    /// of the same tipoTween on the same target cancelled.
    /// </summary>
    public bool cancellaTweenDelloStessoTipo;
    public bool localCoordinate = false;
    /// <summary>
    /// Additive tweens add each returned step to the current position, scale, color or float
    /// instead of assigning it, so other changes made to that value are kept.
    /// </summary>
    public bool isAdditivo = false;
    public bool ignoraSeIsTweening = false;
    public TipoTween tipoTweenDaControllare = TipoTween.Default;
    /// <summary>
    /// Selects the single material myMaterial instead of the per-renderer list in the Color branch
    /// and in Cancella. It also picks material matching over gameObject matching in
    /// RimuoviTweenUguali.
    /// </summary>
    public bool usaSharedMaterial = false;
    public bool agisceSuiChildren = false;

    private float fixedDeltaTime;
    private float deltaTime;

    //Eventi
    public System.Action eventoOnStart = delegate { };
    /// <summary>
    /// Events start as empty delegates so they can be invoked without checks. Update tests them for
    /// null, but Cancella and Cancellato call eventoOnCancel and eventoOnComplete directly, so a
    /// null passed to SetOnCancel or SetOnComplete throws when that event is raised.
    /// </summary>
    public System.Action eventoOnComplete = delegate { };
    public System.Action eventoOnUpdate = delegate { };
    public System.Action<float> eventoOnUpdateFloat = delegate { };
    public System.Action<Color> eventoOnUpdateColor = delegate { };
    public System.Action eventoOnCancel = delegate { };

    /// <summary>
    /// Makes eventoOnStart fire only on the first Update past the delay. Reset does not clear it.
    /// </summary>
    private bool eventoOnStartInvocato = false;

    /// <summary>
    /// Selects which branch of Update and Inizializza runs. Cancella and RimuoviTweenUguali use it
    /// to handle Animation tweens on their own.
    /// </summary>
    private LorrariaTween.Animazione lorrariaTween;


    private bool isChildren = false;

    //================== VARIABILI ==================
    public bool inizializzato = false;
    /// <summary>
    /// While true, Update returns before applying values. At progress 1, a paused tween is unpaused
    /// instead of completed, so completion waits one more Update.
    /// </summary>
    public bool inPausa = false;
    /// <summary>
    /// Set only when a tween with eliminaOnComplete finishes; isPlaying reads it.
    /// </summary>
    public bool completato = false;


    //================== FUNZIONI PER SETTARE LE TWEEN ==================
    public Tween SetCurvaAnimazione(AnimationCurve curvaAnimazione)
    {
        this.curvaAnimazione = curvaAnimazione;

        return this;
    }

    /// <summary>
    /// Maps a preset to one of the curves held by TweeningManager.instance, so tweens using the
    /// same preset share one AnimationCurve object. A value with no case leaves the current curve
    /// unchanged.
    /// </summary>
    public Tween SetCurvaAnimazione(TipoCurvaAnimazione tipoCurvaAnimazione)
    {
        switch(tipoCurvaAnimazione)
        {
            case TipoCurvaAnimazione.Lineare: curvaAnimazione = TweeningManager.instance.curvaLineare; break;
            case TipoCurvaAnimazione.Dritta: curvaAnimazione = TweeningManager.instance.curvaDritta; break;
            case TipoCurvaAnimazione.ConEntrata: curvaAnimazione = TweeningManager.instance.curvaConEntrata; break;
            case TipoCurvaAnimazione.ConUscita: curvaAnimazione = TweeningManager.instance.curvaConUscita; break;
            case TipoCurvaAnimazione.ConEntrataEdUscita: curvaAnimazione = TweeningManager.instance.curvaConEntrataEdUscita; break;
            case TipoCurvaAnimazione.ConEntrataFineMolto: curvaAnimazione = TweeningManager.instance.curvaConEntrataFineMolto; break;
            case TipoCurvaAnimazione.SpecialeZoomImmagine: curvaAnimazione = TweeningManager.instance.curvaSpecialeZoomImmagine; break;
        }

        return this;
    }

    public Tween SetRunOnFixedUpdate(bool valore = true)
    {
        runOnFixedUpdate = valore;

        return this;
    }

    public Tween SetOnStart(System.Action eventoOnStart)
    {
        this.eventoOnStart = eventoOnStart;

        return this;
    }

    public Tween SetOnComplete(System.Action eventoOnComplete)
    {
        this.eventoOnComplete = eventoOnComplete;

        return this;
    }

    public Tween SetOnCancel(System.Action eventoOnCancel)
    {
        this.eventoOnCancel = eventoOnCancel;

        return this;
    }

    /// <summary>
    /// Sets both the configured delay, which Reset reuses, and the remaining countdown, so the new
    /// delay applies from the next Update.
    /// </summary>
    public Tween SetDelay(float delay)
    {
        this.delayTrascorso = delay;
        this.delay = delay;

        return this;
    }



    //================== UPDATE ==================
    public Tween SetIgnoreTimeScale(bool ignoraTimeScale = true)
    {
        this.usaUnscaledTimeScale = ignoraTimeScale;
        return this;
    }

    /// <summary>
    /// One callback is kept per signature; each call replaces the previous one of the same type.
    /// </summary>
    public Tween SetOnUpdate(System.Action eventoOnUpdate)
    {
        this.eventoOnUpdate = eventoOnUpdate;

        return this;
    }

    public Tween SetOnUpdate(System.Action<float> eventoOnUpdate)
    {
        this.eventoOnUpdateFloat = eventoOnUpdate;
        return this;
    }

    public Tween SetOnUpdate(System.Action<Vector3> eventoOnUpdate)
    {
        this.eventoOnUpdateVector3 = eventoOnUpdate;
        return this;
    }

    public Tween SetOnUpdate(System.Action<Vector2> eventoOnUpdate)
    {
        this.eventoOnUpdateVector2 = eventoOnUpdate;
        return this;
    }

    public Tween SetOnUpdate(System.Action<Color> eventoOnUpdate)
    {
        this.eventoOnUpdateColor = eventoOnUpdate;

        return this;
    }

    /// <summary>
    /// Cancellation runs now, against the tweens currently in listaTween. The target, tipoTween,
    /// material and SetIgnoraSeIsTweening must already be set, and tweens added later are not
    /// checked by this call.
    /// </summary>
    public Tween SetCancellaTweenSimili(bool cancella = true)
    {
        cancellaTweenDelloStessoTipo = cancella;

        RimuoviTweenUguali();

        return this;
    }







    /// <summary>
    /// Every SetFrom overload marks hasSetFrom. This keeps isPlaying true after completion and
    /// enables the local-coordinate correction in Inizializza.
    /// </summary>
    public Tween SetFrom(float valoreFloatIniziale)
    {
        hasSetFrom = true;
        this.valoreFloatIniziale = valoreFloatIniziale;

        return this;
    }

    public Tween SetFrom(Vector3 valoreVector3Iniziale)
    {
        // Forwards the x, y and z components to the three-float overload.
        return SetFrom(valoreVector3Iniziale.x, valoreVector3Iniziale.y, valoreVector3Iniziale.z);
    }

    public Tween SetFrom(Quaternion valoreQuaternioneIniziale)
    {
        hasSetFrom = true;
        this.valoreQuaternioneIniziale = valoreQuaternioneIniziale;

        return this;
    }

    public Tween SetFrom(Color valoreColoreIniziale)
    {
        hasSetFrom = true;
        this.valoreColoreIniziale = valoreColoreIniziale;

        return this;
    }


    public Tween SetLocalCoordinate(bool localCoordinate = true)
    {
        // This setter also marks hasSetFrom, so a local-coordinate tween is corrected in
        // Inizializza and counts as playing after completion.
        hasSetFrom = true;
        this.localCoordinate = localCoordinate;

        CorreggiCoordinateLocali();

        return this;
    }

    public Tween SetAdditivo(bool isAdditivo = true)
    {
        this.isAdditivo = isAdditivo;

        return this;
    }


    /// <summary>
    /// With ignora true, RimuoviTweenUguali returns at once, so a later SetCancellaTweenSimili
    /// cancels nothing.
    /// </summary>
    public Tween SetIgnoraSeIsTweening(Tween.TipoTween tipoTweenDaControllare = Tween.TipoTween.Default, bool ignora = true)
    {
        this.tipoTweenDaControllare = tipoTweenDaControllare;
        ignoraSeIsTweening = ignora;

        return this;
    }

    public Tween SetNonCancellabile(bool nonCancellabile = true)
    {
        this.nonCancellabile = nonCancellabile;


        return this;
    }

    public Tween SetSharedMaterial(bool cambiaShaderMaterial = true)
    {
        usaSharedMaterial = cambiaShaderMaterial;

        return this;
    }

    public Tween SetAgisceSuiChildren(bool agisceSuiChildren = true)
    {
        this.agisceSuiChildren = agisceSuiChildren;

        return this;
    }

    /// <summary>
    /// The delay countdown and the start event happen before the pause check in Update. A tween
    /// started paused still uses up its delay and fires eventoOnStart, then waits for PlayTween or
    /// Riprendi.
    /// </summary>
    public Tween SetIniziaInPausa(bool inPausa = true)
    {
        this.inPausa = inPausa;

        return this;
    }

    /// <summary>
    /// Passing false makes the tween rewind and run again each time it completes, instead of being
    /// flagged for deletion.
    /// </summary>
    public Tween SetNonEliminareOnComplete(bool eliminaOnComplete = false)
    {
        this.eliminaOnComplete = eliminaOnComplete;

        return this;
    }


    /// <summary>
    /// Picks a fixed or per-frame step, scaled or unscaled. With a time scale of 0, only the
    /// unscaled choices advance the tween and its delay.
    /// </summary>
    private float GetDeltaTime()
    {
        if (runOnFixedUpdate)
            return usaUnscaledTimeScale ? Time.fixedUnscaledDeltaTime : Time.fixedDeltaTime;
        else
            return usaUnscaledTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
    }


    private void Inizializza()
    {
        // Runs once per cycle, since Reset and Completato clear inizializzato. For the transform
        // kinds, the start and target are shifted by the current offset when local coordinates and
        // hasSetFrom are both set, and an additive tween takes its current value as its start. A
        // non-additive Animation tween also starts from its current value.
        if (lorrariaTween == LorrariaTween.Translate
            || lorrariaTween == LorrariaTween.Scale
            || lorrariaTween == LorrariaTween.RectTransformSize
            || lorrariaTween == LorrariaTween.RectTransformAnchored)
        {


            if (localCoordinate && hasSetFrom)
            {
                // The gap between the current value and the target along x is rotated by
                // localRotation, and its x part is added to both ends. Example: current 5, target
                // 3 and identity rotation give (2,0,0), so target and start each grow by 2. With a
                // 90 degree turn about z the gap becomes (0,2,0), and x is left unchanged.
                Vector3 distanzaDaAggiungereDaValoriTemporanei = new Vector3(valoreFloatTweening - valoreFloatDaRaggiungere, 0, 0);

                distanzaDaAggiungereDaValoriTemporanei = transform.localRotation * distanzaDaAggiungereDaValoriTemporanei;

                valoreFloatDaRaggiungere += distanzaDaAggiungereDaValoriTemporanei.x;
                valoreFloatIniziale += distanzaDaAggiungereDaValoriTemporanei.x;

                if (muoviY)
                {
                    // The y step uses the target already moved by the x step. In the identity
                    // example above, the target is now 5, equal to the current value, so the y gap
                    // is 0.
                    distanzaDaAggiungereDaValoriTemporanei = new Vector3(0, valoreFloatTweening - valoreFloatDaRaggiungere, 0);

                    distanzaDaAggiungereDaValoriTemporanei = transform.localRotation * distanzaDaAggiungereDaValoriTemporanei;

                    valoreFloatDaRaggiungere += distanzaDaAggiungereDaValoriTemporanei.y;
                    valoreFloatIniziale += distanzaDaAggiungereDaValoriTemporanei.y;

                }
            }

            // SetFrom also sets hasSetFrom, so from here on isPlaying stays true for this tween.
            if (isAdditivo)
                SetFrom(valoreFloatTweening);

        }
        else if(lorrariaTween == LorrariaTween.Animation)
        {
            if(!isAdditivo)
                SetFrom(valoreFloatTweening);
        }

        inizializzato = true;
    }






    public float GetPercentualeProgresso()
    {
        return percentualeProgresso;
    }


    public void Update()
    {
        if (prontoPerEssereEliminato)
            return;

        if (!inizializzato)
            Inizializza();

        // Delay and DelayedCall count down without returning, so they go straight on to the start
        // event and the rest of Update. Every other kind spends whole Updates on the delay and
        // returns while any of it remains.
        if (lorrariaTween == LorrariaTween.Delay || lorrariaTween == LorrariaTween.Animazione.DelayedCall)
        {
            delayTrascorso -= deltaTime;
        }
        else
        {
            if (this.delayTrascorso > 0)
            {
                delayTrascorso -= GetDeltaTime();
                return;
            }
        }


        if (!eventoOnStartInvocato)
        {
            if (eventoOnStart != null)
                eventoOnStart.Invoke();

            eventoOnStartInvocato = true;
        }


        // Completion is handled on the Update after progress reaches 1. A paused tween is unpaused
        // here and completes on the following call. Otherwise Completato runs, and every
        // listaTween slot holding this id is set to null, whichever way Completato left the tween.
        if (percentualeProgresso >= 1f)
        {
            if (inPausa == true)
            {
                inPausa = false;
            }
            else
            {
                Completato();

                for (int i = 0; i < TweeningManager.instance.listaTween.Count; i++)
                {
                    if (TweeningManager.instance.listaTween[i] != null && TweeningManager.instance.listaTween[i].id == this.id)
                        TweeningManager.instance.listaTween[i] = null;
                }
            }

            return;
        }
        else if (inPausa)
        {
            return;
        }


        // deltaTime is refreshed only after the delay countdown above, so the Delay and DelayedCall
        // countdown uses the value from the previous Update; on the first call it is zero.
        deltaTime = GetDeltaTime();

        // The transform kinds run only while gameObject is set; the Color, ValoreFloat and
        // PositionBezier cases of the next switch run without this check.
        if (gameObject != null)
        {
            switch (lorrariaTween)
            {
                case LorrariaTween.Translate:
                    Vector3 distanzaDaAggiungere = TweeningManager.instance.MetodoTweening(this);

                    // Additive moves add the returned offset each frame, through Translate in
                    // local space or onto position in world space.
                    if(isAdditivo)
                    {
                        // The snap to the exact target below runs only when three things hold:
                        // localPosition.x, read before this frame's move, equals
                        // Layout.layoutUmano.risoluzione.x, the delay is over, and progress is at
                        // least 1.
                        bool spostaTempoPrecedente = transform.localPosition.x == Layout.layoutUmano.risoluzione.x;

                        if (localCoordinate)
                        {
                            transform.Translate(distanzaDaAggiungere);
                        }
                        else
                        {
                            transform.position += distanzaDaAggiungere;
                        }

                        if (delayTrascorso <= 0 && spostaTempoPrecedente)
                        {
                            if (percentualeProgresso >= 1f)
                            {
                                // After the snap, Punch, local and y tweens stop being additive,
                                // while world x tweens stay additive.
                                if(tipoTween == TipoTween.Punch || localCoordinate || muoviY)
                                    SetAdditivo(false);

                                SetFrom(valoreFloatDaRaggiungere);
                                valoreFloatTweening = valoreFloatDaRaggiungere;

                                if (gameObject != null)
                                {
                                    // The snap writes one axis only: x for Punch, y when muoviY is
                                    // set, and x otherwise, in local or world space to match
                                    // localCoordinate.
                                    if (tipoTween == TipoTween.Punch)
                                    {
                                        if (localCoordinate)
                                            transform.localPosition = new Vector3(valoreFloatDaRaggiungere, transform.localPosition.y, transform.localPosition.z);
                                        else
                                            transform.position = new Vector3(valoreFloatDaRaggiungere, transform.position.y, transform.position.z);
                                    }
                                    else if (localCoordinate)
                                    {
                                        if (muoviY)
                                            transform.localPosition = new Vector3(transform.localPosition.x, valoreFloatDaRaggiungere, transform.localPosition.z);
                                        else
                                            transform.localPosition = new Vector3(valoreFloatDaRaggiungere, transform.localPosition.y, transform.localPosition.z);
                                    }
                                    else
                                    {
                                        if (muoviY)
                                            transform.position = new Vector3(transform.position.x, valoreFloatDaRaggiungere, transform.position.z);
                                        else
                                            transform.position = new Vector3(valoreFloatDaRaggiungere, transform.position.y, transform.position.z);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A non-additive move assigns the returned vector as the absolute
                        // position.
                        if (localCoordinate)
                            transform.localPosition = distanzaDaAggiungere;
                        else
                            transform.position = distanzaDaAggiungere;
                    }
                    break;
                case LorrariaTween.Rotate:
                    Quaternion quaternioneDaAggiungere = TweeningManager.instance.MetodoTweening(this);

                    if (localCoordinate)
                        transform.localRotation = quaternioneDaAggiungere;
                    else
                        transform.rotation = quaternioneDaAggiungere;

                    // This test comes down to progress at least 1, whatever eliminaOnComplete is.
                    // When it holds, the exact target rotation replaces the interpolated one.
                    if ((eliminaOnComplete && percentualeProgresso >= 1f) || percentualeProgresso >= 1f)
                    {
                        if (localCoordinate)
                            transform.localRotation = valoreQuaternioneDaRaggiungere;
                        else
                            transform.rotation = valoreQuaternioneDaRaggiungere;
                    }
                    break;
                case LorrariaTween.Scale:
                    {
                        Vector3 scalaDaAggiungere = TweeningManager.instance.MetodoTweening(this);

                        // An additive scale snaps x to the target and stops being additive when
                        // three things hold: progress reaches 1, the delay is over, and
                        // localScale.x differs from Layout.layoutUmano.risoluzione.x. The y and z
                        // axes keep the accumulated scale.
                        if (isAdditivo)
                        {
                            transform.localScale += scalaDaAggiungere;
                            if (delayTrascorso <= 0 && transform.localScale.x != Layout.layoutUmano.risoluzione.x)
                            {
                                if (percentualeProgresso >= 1f)
                                {
                                    SetAdditivo(false);
                                    SetFrom(valoreFloatDaRaggiungere);
                                    transform.localScale = new Vector3(valoreFloatDaRaggiungere, transform.localScale.y, transform.localScale.z);
                                    valoreFloatTweening = valoreFloatDaRaggiungere;
                                }
                            }
                        }
                        else
                            transform.localScale = scalaDaAggiungere;
                    }
                    break;
                case LorrariaTween.Animation:
                    // Animation only samples the curve at the current progress into
                    // valoreFloatTweening and writes nothing to the transform. Without a curve,
                    // the value stays as it was.
                    if(curvaAnimazione != null)
                        valoreFloatTweening = curvaAnimazione.Evaluate(percentualeProgresso);
                    break;
                case LorrariaTween.PositionBezier:
                    // Each frame appends a point at the current local position, with all three of
                    // the point's vectors equal, to curvaBezierMovimento before the curve is
                    // sampled below.
                    curvaBezierMovimento.AddPunto(new CurvaBezier.Punto(gameObject.transform.localPosition, gameObject.transform.localPosition, gameObject.transform.localPosition));
                    break;
            }
        }

        switch (lorrariaTween)
        {
            case LorrariaTween.Color:
                Color coloreDaAggiungere = TweeningManager.instance.MetodoTweening(this);

                if (isAdditivo)
                {
                    if (usaSharedMaterial)
                    {
                        myMaterial.color += coloreDaAggiungere;
                    }
                    else
                    {
                        for (int i = 0; i < listaMaterialiSulRenderer.Length; i++)
                        {
                            // While delay remains, only materials at index
                            // TweeningManager.instance.numeroMaterialiAggiuntiInscena and above
                            // receive the increment; once the delay is over, every material does.
                            // A material with both _Color and nomeProprietaColore gets the step on
                            // each.
                            if (delayTrascorso <= 0 || i >= TweeningManager.instance.numeroMaterialiAggiuntiInscena)
                            {
                                if (listaMaterialiSulRenderer[i].HasProperty("_Color"))
                                    listaMaterialiSulRenderer[i].color += coloreDaAggiungere;
                                if (listaMaterialiSulRenderer[i].HasProperty(nomeProprietaColore))
                                    listaMaterialiSulRenderer[i].SetColor(nomeProprietaColore, listaMaterialiSulRenderer[i].GetColor(nomeProprietaColore) + coloreDaAggiungere);
                            }
                        }
                    }

                    // Because && binds before ||, this test comes down to progress at least 1.
                    // When it holds, the exact target color overwrites the accumulated one.
                    if (delayTrascorso <= 0 && (eliminaOnComplete && percentualeProgresso >= 1f) || percentualeProgresso >= 1f)
                    {
                        if (usaSharedMaterial)
                        {
                            myMaterial.color = valoreColoreDaRaggiungere;
                        }
                        else
                        {
                            for (int i = 0; i < listaMaterialiSulRenderer.Length; i++)
                            {
                                if (listaMaterialiSulRenderer[i].HasProperty("_Color"))
                                    listaMaterialiSulRenderer[i].color = valoreColoreDaRaggiungere;
                                if (listaMaterialiSulRenderer[i].HasProperty(nomeProprietaColore))
                                    listaMaterialiSulRenderer[i].SetColor(nomeProprietaColore, valoreColoreDaRaggiungere);
                            }
                        }
                    }
                }
                else
                {
                    if (usaSharedMaterial)
                    {
                        myMaterial.color = coloreDaAggiungere;
                    }
                    else
                    {
                        for (int i = 0; i < listaMaterialiSulRenderer.Length; i++)
                        {
                            if (listaMaterialiSulRenderer[i].HasProperty("_Color"))
                                listaMaterialiSulRenderer[i].color = coloreDaAggiungere;
                            if (listaMaterialiSulRenderer[i].HasProperty(nomeProprietaColore))
                                listaMaterialiSulRenderer[i].SetColor(nomeProprietaColore, coloreDaAggiungere);

                            // For renderer material i, the child materials in row i of
                            // listaMaterialiSulRendererChildren take the color through .color with
                            // no property check. The guard checks that the array and its first row
                            // are non-empty.
                            if (agisceSuiChildren && listaMaterialiSulRendererChildren.Length > 0 && listaMaterialiSulRendererChildren[0].Length > 0)
                            {
                                for (int j = 0; j < listaMaterialiSulRendererChildren[i].Length; j++)
                                {
                                    listaMaterialiSulRendererChildren[i][j].color = coloreDaAggiungere;
                                }
                            }
                        }
                    }
                }
                break;

            case LorrariaTween.ValoreFloat:
                float valoreFloatDaAggiungere = TweeningManager.instance.MetodoTweening(this);

                // Additive float tweens accumulate the returned step. Once the delay is over and
                // progress is at least 1, the value snaps to the target and the tween turns
                // non-additive, unless SetFrom was used and the step equals the running value.
                if (isAdditivo)
                {
                    valoreFloatTweening += valoreFloatDaAggiungere;
                    if (delayTrascorso <= 0)
                    {
                        if (!hasSetFrom || valoreFloatDaAggiungere != valoreFloatTweening)
                        {
                            if (percentualeProgresso >= 1f)
                            {
                                SetAdditivo(false);
                                SetFrom(valoreFloatDaRaggiungere);
                                valoreFloatTweening = valoreFloatDaRaggiungere;
                            }
                        }
                    }
                }
                else
                    valoreFloatTweening = valoreFloatDaAggiungere;
                break;
            case LorrariaTween.PositionBezier:
                // The position comes from the curve sampled at the current progress, in local or
                // world space.
                Vector3 posAttuale = curvaBezierMovimento.GetPosizioneAttuale(percentualeProgresso);
                if (localCoordinate)
                    gameObject.transform.localPosition = posAttuale;
                else
                    gameObject.transform.position = posAttuale;
                break;
        }

        // Callbacks run after the value is written, in a fixed order: float, Vector3, Vector2,
        // Color, then the one without parameters.
        if (eventoOnUpdateFloat != null)
        {
            eventoOnUpdateFloat(valoreFloatTweening);
        }

        if (eventoOnUpdateVector3 != null)
        {
            Vector3 tempV3;

            // Each axis flag picks valoreFloatTweening or 0 for that component; for example muoviX
            // true, muoviY false and value 4 give (4,0,0). Without muoviZ the Vector2 is widened,
            // so z is 0.
            if (muoviZ)
            {
                tempV3 = new Vector3(muoviX ? valoreFloatTweening : 0, muoviY ? valoreFloatTweening : 0, muoviZ ? valoreFloatTweening : 0);
            }
            else
            {
                tempV3 = new Vector2(muoviX ? valoreFloatTweening : 0, muoviY ? valoreFloatTweening : 0);
            }
            eventoOnUpdateVector3(tempV3);
        }

        if (eventoOnUpdateVector2 != null)
        {
            Vector3 tempV2;

            // The Vector3 built here loses its z when passed to the Vector2 callback.
            tempV2 = new Vector2(muoviX ? valoreFloatTweening : 0, muoviY ? valoreFloatTweening : 0);

            eventoOnUpdateVector2(tempV2);
        }

        if (eventoOnUpdateColor != null)
        {
            eventoOnUpdateColor(valoreColoreTweening);
        }

        if (eventoOnUpdate != null)
        {
            eventoOnUpdate();
        }

        // This second countdown skips Delay and DelayedCall, which already counted down near the
        // top.
        if (delayTrascorso > 0 && lorrariaTween != LorrariaTween.Delay && lorrariaTween != LorrariaTween.Animazione.DelayedCall)
            delayTrascorso -= deltaTime;

        ProcessaCurvaAnimazione();

        // While delay is still pending, a progress of exactly 1 is pushed back to 0, so the
        // completion branch is not entered during the delay.
        if (delayTrascorso > 0)
        {
            if (percentualeProgresso == 1f)
                percentualeProgresso = 0;
        }
    }






    /// <summary>
    /// Unpauses only a tween that is neither finished nor flagged for deletion. PlayTween below
    /// unpauses without these checks.
    /// </summary>
    private Tween Play()
    {
        if (percentualeProgresso < 1 && !prontoPerEssereEliminato)
            inPausa = false;
        return this;
    }

    /// <summary>
    /// Has no effect on a finished or flagged tween.
    /// </summary>
    public void Pausa()
    {
        if (prontoPerEssereEliminato || percentualeProgresso >= 1)
            return;
        inPausa = true;
    }

    /// <summary>
    /// Acts only on a paused tween that has neither finished nor been flagged.
    /// </summary>
    public void Riprendi()
    {
        if (prontoPerEssereEliminato || !inPausa || percentualeProgresso >= 1)
            return;
        inPausa = false;
    }

    public void PlayTween()
    {
        inPausa = false;
    }





    /// <summary>
    /// Flags the tween first so later Update calls return at once, then raises eventoOnCancel
    /// unless told not to; eventoOnComplete is not raised on this path. Scala, Ruota, ValoreFloat
    /// and non-additive Colore tweens are then set to their target. Animation, Muovi, Alfa and
    /// additive Colore tweens are left where they stopped.
    /// </summary>
    public void Cancella(bool chiamaEventoOnCancel = true)
    {
        prontoPerEssereEliminato = true;

        if (chiamaEventoOnCancel)
            eventoOnCancel();

        if(lorrariaTween == LorrariaTween.Animation)
        {

        }
        else
        {
            if (tipoTween == TipoTween.Muovi)
            {

            }
            else if (tipoTween == TipoTween.Scala)
            {
                // The final scale is read from the x, y and z of valoreQuaternioneDaRaggiungere.
                transform.localScale = new Vector3(valoreQuaternioneDaRaggiungere.x, valoreQuaternioneDaRaggiungere.y, valoreQuaternioneDaRaggiungere.z);
            }
            else if (tipoTween == TipoTween.Ruota)
            {
                if (localCoordinate)
                    transform.localRotation = valoreQuaternioneDaRaggiungere;
                else
                    transform.rotation = valoreQuaternioneDaRaggiungere;
            }
            else if (tipoTween == TipoTween.ValoreFloat)
            {
                valoreFloatTweening = valoreFloatDaRaggiungere;
            }
            else if (tipoTween == TipoTween.Alfa)
            {

            }
            else if (tipoTween == TipoTween.Colore)
            {
                if (isAdditivo)
                {

                }
                else if (usaSharedMaterial)
                {
                    myMaterial.color = valoreColoreDaRaggiungere;
                }
                else
                {
                    // Null materials are skipped. A material that does not have
                    // nomeProprietaColore falls through to the else branch, which colors row i of
                    // the children when agisceSuiChildren is set.
                    for (int i = 0; i < listaMaterialiSulRenderer.Length; i++)
                    {
                        if (listaMaterialiSulRenderer[i] != null && listaMaterialiSulRenderer[i].HasProperty("_Color"))
                        {
                            listaMaterialiSulRenderer[i].color = valoreColoreDaRaggiungere;
                        }
                        if (listaMaterialiSulRenderer[i] != null && listaMaterialiSulRenderer[i].HasProperty(nomeProprietaColore))
                        {
                            listaMaterialiSulRenderer[i].SetColor(nomeProprietaColore, valoreColoreDaRaggiungere);
                        }
                        else if (agisceSuiChildren && listaMaterialiSulRendererChildren.Length > 0 && listaMaterialiSulRendererChildren[0].Length > 0)
                        {
                            for (int j = 0; j < listaMaterialiSulRendererChildren[i].Length; j++)
                            {
                                listaMaterialiSulRendererChildren[i][j].color = valoreColoreDaRaggiungere;
                            }
                        }
                    }
                }
            }
        }
    }

    private void Completato()
    {
        if (tipoTween == TipoTween.DelayedCall)
            tipoTween = TipoTween.Default;

        if (eliminaOnComplete)
            percentualeProgresso = 1f;
        else
            percentualeProgresso = 0f;


        // Progress is forced to 1 before the branch, so the outcome depends only on
        // eliminaOnComplete. With false, the tween rewinds to 0, clears inizializzato and notifies
        // TweeningManager.instance, with no complete event. With true, it sets completato,
        // notifies, and, since progress is still 1, calls Cancellato.
        float valoreStranoPerDirePercentualeZero = 1f;
        percentualeProgresso = valoreStranoPerDirePercentualeZero;

        if (!eliminaOnComplete && percentualeProgresso > 0)
        {
            percentualeProgresso = 0;
            inizializzato = false;

            // A missing manager is reported through info.cyneTo.Jalsarex.Stampa, and the
            // notification is skipped.
            if(TweeningManager.instance == null)
                info.cyneTo.Jalsarex.Stampa("Error TweeningManager.instance in Tween.cs");

            if(TweeningManager.instance != null)
                TweeningManager.instance.NotificaTweenCompletato(this);
        }
        else
        {
            if (eliminaOnComplete)
                completato = true;
            else
                percentualeProgresso = 0;

            inizializzato = false;

            if (TweeningManager.instance == null)
                info.cyneTo.Jalsarex.Stampa("Error TweeningManager.instance in Tween.cs 2");

            if (TweeningManager.instance != null)
                TweeningManager.instance.NotificaTweenCompletato(this);


            // The complete event and the deletion flag are reached when progress is left at 1.
            if (percentualeProgresso == 1)
                Cancellato();
        }
    }

    /// <summary>
    /// Raises eventoOnComplete before setting the deletion flag, so the handler runs while the
    /// tween is not yet flagged. A null handler throws before the flag is set.
    /// </summary>
    private void Cancellato()
    {
        eventoOnComplete();

        prontoPerEssereEliminato = true;
    }



    //================== METODI PRIVATI ==================
    private void RimuoviTweenUguali()
    {
        // Scans listaTween and cancels each matching tween, raising its eventoOnCancel and
        // dropping its material references. Null slots, tweens without a gameObject and
        // nonCancellabile tweens are skipped.
        if (ignoraSeIsTweening)
            return;

        foreach (Tween tween in TweeningManager.instance.listaTween)
        {
            if (tween == null)
                continue;

            if (tween.gameObject == null)
                continue;

            if(tween.nonCancellabile)
                continue;

            // When both tweens use a shared material, a match needs the same material instance.
            // Otherwise a same-type match needs the same gameObject instance. A tween matches if
            // cancellaTweenDelloStessoTipo is set, tipoTween is equal and the id differs, or if it
            // is an Animation tween already flagged for deletion. In the non-shared branch, that
            // last clause matches such tweens whatever their target.
            if (tween.GetSharedMaterial() && GetSharedMaterial())
            {
                if (tween.GetMyMaterial().GetInstanceID() == GetMyMaterial().GetInstanceID())
                {
                    if ((cancellaTweenDelloStessoTipo && tween.tipoTween == this.tipoTween && tween.id != this.id) || (tween.lorrariaTween == LorrariaTween.Animation && tween.prontoPerEssereEliminato))
                    {
                        tween.Cancella();

                        tween.myMaterial = null;
                        tween.listaMaterialiSulRenderer = null;
                    }
                }
            }
            else if ((cancellaTweenDelloStessoTipo && gameObject != null && tween.gameObject.GetInstanceID() == gameObject.GetInstanceID() && tween.tipoTween == this.tipoTween && tween.id != this.id) || (tween.lorrariaTween == LorrariaTween.Animation && tween.prontoPerEssereEliminato))
            {
                tween.Cancella();

                tween.myMaterial = null;
                tween.listaMaterialiSulRenderer = null;
            }
        }
    }


    //================== DEBUG ==================
    public void Stampa()
    {
        // gameObject must be non-null, because its name is read directly.
        Debug.Log("Tween oggetto: " + gameObject.name + "\nPercentuale progresso: " + percentualeProgresso + "\nCurva animazione = " + curvaAnimazione);
    }




}
