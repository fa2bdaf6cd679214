using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class Transizione : MonoBehaviour
{
    #region GENERALE
    [Header("Opzioni")]
    [Tooltip("Indipendente da Time.timeScale")]
    public bool timeIndipendent = false;
    [Tooltip("Se non deve muoversi (come la UI) lascialo statico. Questo permette di avere animazioni che partono sempre dallo stesso punto.")]
    public bool statico = false;

    [SpaceStackableAttribute]
    [SerializeField]
    bool inspector_spaceAttribute_37;

    [ToggleBottone(null, 0f, 1f, 2f)] public bool ENTRATA = false;

    [SerializeField]
    [EnableIf("ENTRATA", false)]
    [HeaderStackable("Opzioni", 11, true)]
    bool inspector_header_36;

    [Tooltip("Si anima ogni volta che il GameObject si attiva")]
    [EnableIf("ENTRATA", false)]
    [ToggleSinistra] public bool onEnable = false;

    [EnableIf("ENTRATA", false)]
    [Tooltip("Si anima una volta sola quando si attiva")]
    [ToggleSinistra] public bool onStart = false;

    [EnableIf("ENTRATA", false)]
    [LineHorizontalStackable]
    [SerializeField]
    bool inspector_lineaOrizzontale_44;


    [EnableIf("ENTRATA", false)]
    [Colorato(-1f, 1f, 0.5f, 0.2f, 0.1f, 0.0f, 20.0f, 110.0f, 0.0f)]
    public AnimazioneCompleta animazioneEntrata;

    [Colorato(-1f, 1f, 0.5f, 0.2f, 0.1f, 0.0f, 20.0f, 2.0f, 20.0f)]
    [EnableIf("ENTRATA && IsPlaying", false)]
    [SerializeField]
    [ButtonInspector("BottoneAppari", "APPARI", 0f, 1f, 1.6f, false, false, true)]
    bool inspector_bottone_81;

    [EnableIf("ENTRATA && IsPlaying", false)]
    [SpaceStackableAttribute]
    [SerializeField]
    bool inspector_spaceAttribute_50;

    [SpaceStackableAttribute(20)]
    [SerializeField] bool inspector_spaceAttribute_42;
    [ToggleBottone(null, 0f, 1f, 2f)] public bool USCITA = false;


    [SerializeField]
    [EnableIf("USCITA", false)]
    [HeaderStackable("Opzioni", 11, true)]
    bool inspector_header_2;

    [EnableIf("USCITA", false)]
    [ToggleSinistra] public bool disattivaAllUscita = false;

    [LineHorizontalStackable]
    [EnableIf("USCITA", false)]
    [SerializeField]
    bool inspector_lineaOrizzontale_24;


    [EnableIf("USCITA", false)]
    [Colorato(-1f, 0.2f, 0.5f, 1f, 0.1f, 0.0f, 20.0f, 90.0f, 0.0f)]
    public AnimazioneCompleta animazioneUscita = new AnimazioneCompleta();

    [Colorato(-1f, 0.2f, 0.5f, 1f, 0.1f, 0.0f, 20.0f, 2.0f, 20.0f)]
    [EnableIf("USCITA && IsPlaying", false)]
    [ButtonInspector("BottoneScompari", "SCOMPARI", 0f, 1f, 1.6f, false, false, true)]
    [SerializeField]
    bool inspector_bottone_821;

    [SpaceStackableAttribute]
    [EnableIf("USCITA && IsPlaying", false)]
    [SerializeField]
    bool inspector_spaceAttribute_59;

    [SpaceStackableAttribute(20)]
    [SerializeField] bool inspector_spaceAttribute_3;
    #endregion

    #region PRIVATE
    [SerializeField]
    [HideInInspector]
    float opacitaIniziale = -999;
    [SerializeField]
    [HideInInspector]
    ElementoGrafico elementoGrafico = null;
    [SerializeField]
    [HideInInspector]
    GameObject myGameObject = null;
    [SerializeField]
    [HideInInspector]
    Transform myTransform = null;

    [HideInInspector] public bool isAppearing = false;
    [HideInInspector] public bool isDisappearing = false;
    bool isUI;

    [HideInInspector] public bool inizializzato = false;
    bool isApplicationQuitting;
    float? pitchIniziale = null;
    int tracceUscitaRimanenti = 0;
    #endregion



    bool IsPlaying() => Application.isPlaying;

    void Inizializza()
    {
        if (myGameObject == null) myGameObject = gameObject;
        if (myTransform == null) myTransform = transform;
        if (elementoGrafico == null) elementoGrafico = myGameObject.GetComponent<ElementoGrafico>();
        if (elementoGrafico == null && timeIndipendent) Debug.LogError($"{myGameObject.name} (Transizione): per utilizzare Time Indipendent devi aggiungere ElementoGrafico", myGameObject);
        isUI = elementoGrafico != null;
        inizializzato = true;
    }

    void Awake()
    {
        Inizializza();
        PrendiReference();
    }
    void Start() { PrendiValoriIniziali(); if (onStart) Appari(); }
    void OnEnable()
    {
        if (!inizializzato)
        {
            Inizializza();
            PrendiReference();
            Debug.LogWarning($"Transizione su {myGameObject.name} non era inizializzato. Scambio ordine Awake/OnEnable?");
        }
        if (onEnable) Appari();
    }
    void PrendiReference()
    {
        if (ENTRATA && animazioneEntrata.OPACITA)
        {
            string nomeProprietaColore = animazioneEntrata.opacita.nomeProprietaColore;
            if (elementoGrafico != null) animazioneEntrata.opacita.SetHasMaterial(elementoGrafico.HaProprietaColore(nomeProprietaColore));
            else animazioneEntrata.opacita.SetHasMaterial(false);

            if (elementoGrafico != null) elementoGrafico.loopSprites = false;
        }

        if (USCITA && animazioneUscita.OPACITA)
        {
            string nomeProprietaColore = animazioneUscita.opacita.nomeProprietaColore;
            if (elementoGrafico != null) animazioneUscita.opacita.SetHasMaterial(elementoGrafico.HaProprietaColore(nomeProprietaColore));
            else animazioneUscita.opacita.SetHasMaterial(false);

            if (elementoGrafico != null) elementoGrafico.loopSprites = false;
        }
    }
    void PrendiValoriIniziali()
    {
        if (ENTRATA && animazioneEntrata.OPACITA)
        {
            opacitaIniziale = GetOpacity(animazioneEntrata.opacita);
        }

        if (USCITA && animazioneUscita.OPACITA)
        {
            opacitaIniziale = GetOpacity(animazioneUscita.opacita);
        }
    }

    #region APPARI/SCOMPARI
    public void BottoneAppari() { Appari(); }
    public void BottoneScompari() { Scompari(); }
    // Battleship's names for the same: show and hide animated (Show also as a coroutine step) or at once, and a move.
    public float durata = 0.2f;
    public System.Collections.IEnumerator Show() { Appari(); return new object[0].GetEnumerator(); }
    public void Hide() { Scompari(); }
    public void ShowNoFade() { gameObject.SetActive(true); }
    public void HideNoFade() { gameObject.SetActive(false); }
    public void SetActive(bool active) { gameObject.SetActive(active); }
    public void Transition(int stato) { if (stato > 0) Appari(); else Scompari(false); }
    // A new move replaces the one this transition still plays.
    public void InterpretaTransizione(Transform bersaglio, Vector3 posizione, float tempo) { DOTween.Kill(this); bersaglio.DOMove(posizione, tempo).SetId(this); }
    public void Appari() { Appari(null); }
    public void Appari(Action callbackAppariRuntime = null)
    {
        if (animazioneEntrata == null) return;

        isAppearing = true;
        if (animazioneEntrata.eventoAnimazioneIniziata != null) animazioneEntrata.eventoAnimazioneIniziata.Invoke();
        List<float> tempiAnimazioni = new List<float>();

        #region UI/GRAFICA
        if (isUI || (elementoGrafico != null && !statico)) elementoGrafico.ConsentiColoreReset(true);
        #endregion

        #region SCALA
        if (animazioneEntrata.SCALA)
        {
            AnimazioneScala animScala = animazioneEntrata.scala;

            if (isUI || (elementoGrafico != null && !statico)) elementoGrafico.IncrementaAnimazioniUI(1);
            tempiAnimazioni.Add(animScala.parametri.ritardo + animScala.parametri.durata);
            Vector3 destinazione = animScala.parametri.CalcolaDestinazione(myTransform.localScale);

            Vector3 scalaIniziale = myTransform.localScale;
            if (timeIndipendent) myTransform.localScale = destinazione;
            DOTween.Kill(myTransform, true);

            if (timeIndipendent)
            {
                DOVirtual.DelayedCall(animScala.parametri.ritardo, () => 
                { 
                    myTransform.DOScale(scalaIniziale, animScala.parametri.durata).SetUpdate(true).SetEase(animScala.parametri.curva).OnComplete(()=> { CallbackApparsa(callbackAppariRuntime); }); 
                }).SetUpdate(true);
            }
            else myTransform.DOScale(destinazione, animScala.parametri.durata).SetUpdate(false).SetDelay(animScala.parametri.ritardo).SetEase(animScala.parametri.curva).OnComplete(()=> { CallbackApparsa(callbackAppariRuntime); });
        }
        #endregion
        #region MOVIMENTO
        if (animazioneEntrata.MOVIMENTO)
        {
            AnimazioneMovimento animMovimento = animazioneEntrata.movimento;

            Vector3 posizioneDestinazione = myTransform.localPosition;
            switch (animMovimento.tipoMovimento)
            {
                case AnimazioneMovimento.TipoMovimento.Posizione:
                    posizioneDestinazione = animMovimento.coordinateLocali ? animMovimento.posizioneMovimento.localPosition : (myTransform.parent != null ? myTransform.parent.InverseTransformPoint(animMovimento.posizioneMovimento.position) : animMovimento.posizioneMovimento.position);
                    break;
                case AnimazioneMovimento.TipoMovimento.Vettore:
                    posizioneDestinazione = animMovimento.parametri.CalcolaDestinazione(myTransform.localPosition);
                    break;
            }

            Vector3 posizioneIniziale = myTransform.localPosition;
            if (timeIndipendent) myTransform.localPosition = posizioneDestinazione;
            if (!animazioneEntrata.SCALA) DOTween.Kill(myTransform, true);

            if (isUI || (elementoGrafico != null && !statico)) elementoGrafico.IncrementaAnimazioniUI(1);
            tempiAnimazioni.Add(animMovimento.parametri.ritardo + animMovimento.parametri.durata);

            if (timeIndipendent)
            {
                DOVirtual.DelayedCall(animMovimento.parametri.ritardo, () => { myTransform.DOLocalMove(posizioneIniziale, animMovimento.parametri.durata).SetUpdate(true).SetEase(animMovimento.parametri.curva).OnComplete(() => { CallbackApparsa(callbackAppariRuntime); }); }).SetUpdate(true);

            }
            else myTransform.DOLocalMove(posizioneDestinazione, animMovimento.parametri.durata).SetUpdate(false).SetDelay(animMovimento.parametri.ritardo).SetEase(animMovimento.parametri.curva).OnComplete(() => { CallbackApparsa(callbackAppariRuntime); });
        }
        #endregion

        #region ROTAZIONE
        if (animazioneEntrata.ROTAZIONE)
        {
            AnimazioneRotazione animRotazione = animazioneEntrata.rotazione;

            Vector3 rotazioneDestinazione = animRotazione.parametri.CalcolaDestinazione(myTransform.localEulerAngles);

            Vector3 rotazioneIniziale = myTransform.localEulerAngles;
            if(timeIndipendent)myTransform.localEulerAngles = rotazioneDestinazione;
            if (!animazioneEntrata.SCALA && !animazioneEntrata.MOVIMENTO) DOTween.Kill(myTransform, true);

            if (isUI || (elementoGrafico != null && !statico)) elementoGrafico.IncrementaAnimazioniUI(1);
            tempiAnimazioni.Add(animRotazione.parametri.ritardo + animRotazione.parametri.durata);

            if (timeIndipendent) {
                DOVirtual.DelayedCall(animRotazione.parametri.ritardo, () => { myTransform.DOLocalRotate(rotazioneIniziale, animRotazione.parametri.durata).SetUpdate(true).SetEase(animRotazione.parametri.curva).OnComplete(() => { CallbackApparsa(callbackAppariRuntime); }); }).SetUpdate(true);
            }
            else myTransform.DOLocalRotate(rotazioneDestinazione, animRotazione.parametri.durata).SetUpdate(false).SetDelay(animRotazione.parametri.ritardo).SetEase(animRotazione.parametri.curva).OnComplete(() => { CallbackApparsa(callbackAppariRuntime); });
        }
        #endregion

        #region OPACITÀ
        if (animazioneEntrata.OPACITA)
        {
            AnimazioneOpacita animOpacita = animazioneEntrata.opacita;

            if(isUI || (elementoGrafico != null && !statico))elementoGrafico.IncrementaAnimazioniUI(1);

            SetOpacity(animOpacita.opacita, animOpacita);
            tempiAnimazioni.Add(animOpacita.parametri.ritardo + animOpacita.parametri.durata);

            if (timeIndipendent)
            {
                DOVirtual.DelayedCall(animOpacita.parametri.ritardo, () => {
                    DOVirtual.Float(GetOpacity(animOpacita), opacitaIniziale, animOpacita.parametri.durata, valore =>
                    {
                        SetOpacity(valore, animOpacita);
                    }).SetUpdate(true).SetEase(animOpacita.parametri.curva).OnComplete(() => { CallbackApparsa(callbackAppariRuntime); });
                }).SetUpdate(true);
            }
            else {
                DOVirtual.Float(GetOpacity(animOpacita), opacitaIniziale, animOpacita.parametri.durata, valore =>
                {
                    SetOpacity(valore, animOpacita);
                }).SetUpdate(false).SetDelay(animOpacita.parametri.ritardo).SetEase(animOpacita.parametri.curva).OnComplete(() => { CallbackApparsa(callbackAppariRuntime); });
            }
        }
        #endregion

        #region SUONO
        if (animazioneEntrata.SUONO)
        {
            ParametriSuono suono = animazioneEntrata.suono;
            AudioSource source = myGameObject.GetComponent<AudioSource>();

            if(source == null && !AudioManager.EXISTS)
            {
                Debug.LogError($"{myGameObject.name} (Transizione): Aggiungi AudioSource o assicurati che AudioManager sia presente nella Scena");
            }
            else
            {
                float tempoSuono = 0;
                for (int i = 0; i < suono.suono.Length; i++)
                {
                    if (source != null) { if (pitchIniziale == null) pitchIniziale = source.pitch; source.DOPitch(pitchIniziale.Value + suono.pitch + UnityEngine.Random.Range(-pitchIniziale.Value * suono.randomPitch, pitchIniziale.Value * suono.randomPitch), 0.1f); source.PlayOneShot(suono.suono[i], suono.volume); }
                    else AudioManager.I.CreaSuono(suono.suono[i], suono.volume + UnityEngine.Random.Range(-0.0001f, 0.0001f), suono.pitch + UnityEngine.Random.Range(-1f, 1f) * suono.randomPitch);

                    tempoSuono += suono.suono[i].length;
                    if(i < suono.suono.Length-1) tempoSuono += suono.delay;
                }

                tempiAnimazioni.Add(tempoSuono);
            }
        }
        #endregion
    }
    public void Scompari(bool disattiva) { Scompari(disattiva, null); }
    public void Scompari(Action callbackScompariRuntime) { Scompari(true, callbackScompariRuntime); }
    public void Scompari(bool disattiva = true, Action callbackScompariRuntime = null)
    {
        if (animazioneUscita == null) return;

        isDisappearing = true;
        if (animazioneUscita.eventoAnimazioneIniziata != null) animazioneUscita.eventoAnimazioneIniziata.Invoke();
        List<float> tempiAnimazioni = new List<float>();

        #region UI
        if (isUI || (elementoGrafico != null && !statico)) elementoGrafico.ConsentiColoreReset(true);
        #endregion

        #region SCALA
        if (animazioneUscita.SCALA)
        {
            AnimazioneScala animScala = animazioneUscita.scala;

            if (isUI || (elementoGrafico != null && !statico)) elementoGrafico.IncrementaAnimazioniUI(1);
            tempiAnimazioni.Add(animScala.parametri.ritardo + animScala.parametri.durata);
            Vector3 destinazione = animScala.parametri.CalcolaDestinazione(myTransform.localScale);

            DOTween.Kill(myTransform, true);

            if (timeIndipendent)
            {
                DOVirtual.DelayedCall(animScala.parametri.ritardo, () => {
                    myTransform.DOScale(destinazione, animScala.parametri.durata).SetUpdate(true).SetEase(animScala.parametri.curva).OnComplete(() => { ScomparsaFinita(disattiva, callbackScompariRuntime); });
                }).SetUpdate(true);

            }
            else myTransform.DOScale(destinazione, animScala.parametri.durata).SetUpdate(false).SetDelay(animScala.parametri.ritardo).SetEase(animScala.parametri.curva).OnComplete(() => { ScomparsaFinita(disattiva, callbackScompariRuntime); });
        }
        #endregion

        #region MOVIMENTO
        if (animazioneUscita.MOVIMENTO)
        {
            AnimazioneMovimento animMovimento = animazioneUscita.movimento;

            Vector3 posizioneDestinazione = myTransform.localPosition;
            switch (animMovimento.tipoMovimento)
            {
                case AnimazioneMovimento.TipoMovimento.Posizione:
                    posizioneDestinazione = animMovimento.coordinateLocali ? animMovimento.posizioneMovimento.localPosition : (myTransform.parent != null ? myTransform.parent.InverseTransformPoint(animMovimento.posizioneMovimento.position) : animMovimento.posizioneMovimento.position);
                    break;
                case AnimazioneMovimento.TipoMovimento.Vettore:
                    posizioneDestinazione = animMovimento.parametri.CalcolaDestinazione(myTransform.localPosition);
                    break;
            }

            if (!animazioneUscita.SCALA) DOTween.Kill(myTransform, true);

            if (isUI || (elementoGrafico != null && !statico)) elementoGrafico.IncrementaAnimazioniUI(1);
            tempiAnimazioni.Add(animMovimento.parametri.ritardo + animMovimento.parametri.durata);

            if (timeIndipendent)
            {
                DOVirtual.DelayedCall(animMovimento.parametri.ritardo, () => { myTransform.DOLocalMove(posizioneDestinazione, animMovimento.parametri.durata).SetUpdate(true).SetEase(animMovimento.parametri.curva).OnComplete(() => { ScomparsaFinita(disattiva, callbackScompariRuntime); }); }).SetUpdate(true);

            }
            else myTransform.DOLocalMove(posizioneDestinazione, animMovimento.parametri.durata).SetUpdate(false).SetDelay(animMovimento.parametri.ritardo).SetEase(animMovimento.parametri.curva).OnComplete(() => { ScomparsaFinita(disattiva, callbackScompariRuntime); });
        }
        #endregion

        #region ROTAZIONE
        if (animazioneUscita.ROTAZIONE)
        {
            AnimazioneRotazione animRotazione = animazioneUscita.rotazione;

            Vector3 rotazioneDestinazione = animRotazione.parametri.CalcolaDestinazione(myTransform.localEulerAngles);

            if (!animazioneUscita.SCALA && !animazioneUscita.MOVIMENTO) DOTween.Kill(myTransform, true);

            if (isUI || (elementoGrafico != null && !statico)) elementoGrafico.IncrementaAnimazioniUI(1);
            tempiAnimazioni.Add(animRotazione.parametri.ritardo + animRotazione.parametri.durata);

            if (timeIndipendent)
            {
                DOVirtual.DelayedCall(animRotazione.parametri.ritardo, () => { myTransform.DOLocalRotate(rotazioneDestinazione, animRotazione.parametri.durata).SetUpdate(true).SetEase(animRotazione.parametri.curva).OnComplete(() => { ScomparsaFinita(disattiva, callbackScompariRuntime); }); }).SetUpdate(true);

            }
            else myTransform.DOLocalRotate(rotazioneDestinazione, animRotazione.parametri.durata).SetUpdate(false).SetDelay(animRotazione.parametri.ritardo).SetEase(animRotazione.parametri.curva).OnComplete(() => { ScomparsaFinita(disattiva, callbackScompariRuntime); });
        }
        #endregion

        #region OPACITÀ
        if (animazioneUscita.OPACITA)
        {
            AnimazioneOpacita animOpacita = animazioneUscita.opacita;

            if (isUI || (elementoGrafico != null && !statico)) elementoGrafico.IncrementaAnimazioniUI(1);

            SetOpacity(animOpacita.opacita, animOpacita);
            tempiAnimazioni.Add(animOpacita.parametri.ritardo + animOpacita.parametri.durata);

            if (timeIndipendent)
            {
                DOVirtual.DelayedCall(animOpacita.parametri.ritardo, () => {
                    DOVirtual.Float(GetOpacity(animOpacita), 0f, animOpacita.parametri.durata, valore =>
                    {
                        SetOpacity(valore, animOpacita);
                    }).SetUpdate(true).SetEase(animOpacita.parametri.curva).OnComplete(() => { ScomparsaFinita(disattiva, callbackScompariRuntime); });
                }).SetUpdate(true);
            }
            else
            {
                DOVirtual.Float(GetOpacity(animOpacita), 0f, animOpacita.parametri.durata, valore =>
                {
                    SetOpacity(valore, animOpacita);
                }).SetUpdate(false).SetDelay(animOpacita.parametri.ritardo).SetEase(animOpacita.parametri.curva).OnComplete(()=> { ScomparsaFinita(disattiva, callbackScompariRuntime); });
            }
        }
        #endregion

        #region SUONO
        if (animazioneUscita.SUONO)
        {
            ParametriSuono suono = animazioneUscita.suono;
            AudioSource source = myGameObject.GetComponent<AudioSource>();

            if (source == null && !AudioManager.EXISTS)
            {
                Debug.LogError($"{myGameObject.name} (Transizione): Aggiungi AudioSource o assicurati che AudioManager sia presente nella Scena");
            }
            else
            {
                float tempoSuono = 0;
                for (int i = 0; i < suono.suono.Length; i++)
                {
                    if (source != null) { if (pitchIniziale == null) pitchIniziale = source.pitch; source.DOPitch(pitchIniziale.Value + suono.pitch + UnityEngine.Random.Range(-pitchIniziale.Value * suono.randomPitch, pitchIniziale.Value * suono.randomPitch), 0.1f); source.PlayOneShot(suono.suono[i], suono.volume); }
                    else AudioManager.I.CreaSuono(suono.suono[i], suono.volume + UnityEngine.Random.Range(-0.0001f, 0.0001f), suono.pitch + UnityEngine.Random.Range(-1f, 1f) * suono.randomPitch);

                    tempoSuono += suono.suono[i].length;
                    if (i < suono.suono.Length - 1) tempoSuono += suono.delay;
                }

                tempiAnimazioni.Add(tempoSuono);
                DOVirtual.DelayedCall(tempoSuono, () => { ScomparsaFinita(disattiva, callbackScompariRuntime); }).SetUpdate(timeIndipendent);
            }
        }
        #endregion
        tracceUscitaRimanenti = tempiAnimazioni.Count;
    }
    void ScomparsaFinita(bool disattiva, Action callbackScompariRuntime = null)
    {
        if (--tracceUscitaRimanenti > 0) return;
        isDisappearing = false;

        if (animazioneUscita.eventoAnimazioneFinita != null) animazioneUscita.eventoAnimazioneFinita.Invoke();
        if (callbackScompariRuntime != null) callbackScompariRuntime();

        if (disattiva && disattivaAllUscita) Disattiva();
    }
    void CallbackApparsa(Action callbackAppariRuntime = null)
    {
        isAppearing = false;

        if (animazioneEntrata.eventoAnimazioneFinita != null) animazioneEntrata.eventoAnimazioneFinita.Invoke();
        if (callbackAppariRuntime != null) callbackAppariRuntime();
    }
    void CallbackScomparsa(Action callbackScompariRuntime = null)
    {
        isDisappearing = false;

        if (animazioneUscita.eventoAnimazioneFinita != null) animazioneUscita.eventoAnimazioneFinita.Invoke();
        if (callbackScompariRuntime != null) callbackScompariRuntime();
    }

    bool CancellaAnimazione()
    {
        bool c = false;

        if (isAppearing)
        {
            isAppearing = false;
            CallbackApparsa();
            c = true;
        }

        if (isDisappearing)
        {
            isDisappearing = false;
            CallbackScomparsa();
            c = true;
        }

        return c;
    }

    void Disattiva() { myGameObject.SetActive(false); }
    #endregion

    #region ANIMAZIONI
    void SetOpacity(float opacita, AnimazioneOpacita animazioneOpacita)
    {
        if (elementoGrafico != null) elementoGrafico.SetOpacita(opacita);
    }
    float GetOpacity(AnimazioneOpacita animazioneOpacita)
    {
        return elementoGrafico != null ? elementoGrafico.GetAlpha(animazioneOpacita.nomeProprietaColore) : 1f;
    }
    #endregion

    void OnApplicationQuit() => isApplicationQuitting = true;
    void OnDisable() { if (!isApplicationQuitting && CancellaAnimazione()) Debug.LogWarning("Hai disabilitato il gameobject mentre stava animandosi", gameObject); }

    void OnValidate()
    {
#if UNITY_EDITOR
        //Se scambi da GameObject a Elemento Grafico
        if (elementoGrafico == null) elementoGrafico = GetComponent<ElementoGrafico>();
        if (elementoGrafico != null && myGameObject == null) myGameObject = gameObject;
        if (elementoGrafico != null && myTransform == null) myTransform = transform;
#endif
    }


    #region ANIMAZIONE
    [System.Serializable] public class AnimazioneCompleta
    {
        [ToggleSinistra]
        public bool SCALA = false;

        [Colorato(-1f, -1f, -1f, -1f, 1f, 0.0f, 0.0f, 20f, 12f)]
        [EnableIf("SCALA", false)]
        public AnimazioneScala scala;

        [SpaceStackableAttribute]
        [SerializeField]
        bool inspector_spaceAttribute_50;

        [SpaceStackableAttribute(0)]
        [EnableIf("SCALA", false)]
        [SerializeField]
        bool inspector_spaceAttribute_51;

        [ToggleSinistra]
        public bool MOVIMENTO = false;

        [Colorato(-1f, -1f, -1f, -1f, 1f, 0.0f, 0.0f, 20f, 12f)]
        [EnableIf("MOVIMENTO", false)]
        public AnimazioneMovimento movimento;

        [SpaceStackableAttribute]
        [SerializeField]
        bool inspector_spaceAttribute_52;

        [SpaceStackableAttribute(0)]
        [EnableIf("MOVIMENTO", false)]
        [SerializeField]
        bool inspector_spaceAttribute_53;

        [ToggleSinistra]
        public bool ROTAZIONE = false;

        [Colorato(-1f, -1f, -1f, -1f, 1f, 0.0f, 0.0f, 20f, 12f)]
        [EnableIf("ROTAZIONE", false)]
        public AnimazioneRotazione rotazione;

        [SpaceStackableAttribute]
        [SerializeField]
        bool inspector_spaceAttribute_54;

        [SpaceStackableAttribute(0)]
        [EnableIf("ROTAZIONE", false)]
        [SerializeField]
        bool inspector_spaceAttribute_55;

        [ToggleSinistra]
        public bool OPACITA = false;

        [Colorato(-1f, -1f, -1f, -1f, 1f, 0.0f, 0.0f, 20f, 12f)]
        [EnableIf("OPACITA", false)]
        public AnimazioneOpacita opacita;

        [SpaceStackableAttribute]
        [SerializeField]
        bool inspector_spaceAttribute_58;

        [SpaceStackableAttribute(0)]
        [EnableIf("OPACITA", false)]
        [SerializeField]
        bool inspector_spaceAttribute_59;

        [ToggleSinistra]
        public bool SUONO = false;

        [Colorato(-1f, -1f, -1f, -1f, 1f, 0.0f, 0.0f, 20f, 12f)]
        [EnableIf("SUONO", false)]
        public ParametriSuono suono;

        [SpaceStackableAttribute(20)]
        [SerializeField] bool inspector_spaceAttribute_56;

        public EventoWrapped eventoAnimazioneIniziata;
        public EventoWrapped eventoAnimazioneFinita;

        [SpaceStackableAttribute]
        [SerializeField]
        bool inspector_spaceAttribute_79;

        [SpaceStackableAttribute(0)]
        [SerializeField]
        bool inspector_spaceAttribute_80;

        public float TempoAnimazioneTotale()
        {
            float tempo = 0;
            if (SCALA) tempo += scala.parametri.ritardo + scala.parametri.durata;
            if (MOVIMENTO) tempo += movimento.parametri.ritardo + movimento.parametri.durata;
            if (ROTAZIONE) tempo += rotazione.parametri.ritardo + rotazione.parametri.durata;
            if (OPACITA) tempo += opacita.parametri.ritardo + opacita.parametri.durata;
            if (SUONO)
            {
                for (int i = 0; i < suono.suono.Length; i++)
                {
                    tempo += suono.suono[i].length;
                    if (i < suono.suono.Length-1) tempo += suono.delay;
                }
            }

            return tempo;
        }
    }

    [System.Serializable] public class AnimazioneScala : Animazione { }
    [System.Serializable] public class AnimazioneRotazione : Animazione { }
    [System.Serializable]
    public class AnimazioneMovimento : Animazione
    {
        public enum TipoMovimento { Vettore, Posizione }

        [SpaceAttribute(10)]
        [Colorato(-1f, -1f, -1f, -1f, 1f, 0.0f, -10f, 5f, 2f)]
        [Tooltip("VETTORE: posizione relativa al gameObject\nPOSIZIONE: posizione determinata da un altro Transform")]
        public TipoMovimento tipoMovimento = TipoMovimento.Vettore;

        [Colorato(-1f, -1f, -1f, -1f, 1f, 0.0f, -10f, 0f, 2f)]
        [Tooltip("Usa le coordinate locali al posto di quelle globali")]
        [EnableIf("IsMovimentoVettore", false)]
        public bool coordinateLocali = false;

        [Colorato(-1f, -1f, -1f, -1f, 1f, 0.0f, -10f, 0f, 5f)]
        [Tooltip("ENTRATA: posizione all'inizio dell'animazione\nUSCITA: posizione alla fine dell'animazione")]
        [EnableIf("IsMovimentoPosizione", false)]
        public Transform posizioneMovimento;

       bool IsMovimentoVettore() => tipoMovimento == TipoMovimento.Vettore;
       bool IsMovimentoPosizione() => tipoMovimento == TipoMovimento.Posizione;
    }

    [System.Serializable]
    public class AnimazioneOpacita : Animazione
    {
        [Colorato(-1f, -1f, -1f, -1f, 1f, 0.0f, -10f, 5f, 2f)]
        [SpaceAttribute(10)]
        [RangeStackableAttribute(0f, 1f)]
        [Tooltip("ENTRATA: opacità all'inizio dell'animazione\nUSCITA: opacità alla fine dell'animazione")]
        public float opacita = 1;

        [Colorato(-1f, -1f, -1f, -1f, 1f, 0.0f, -10f, 0f, 5f)]
        [Tooltip("Proprietà del material da cambiare nel tempo. _Color / _Cutoff / _Dissolve ...")]
        [EnableIf("hasMaterial", false)]
        public string nomeProprietaColore = "_Color";
        bool hasMaterial;

        public void SetHasMaterial(bool val) { hasMaterial = val; }
        public bool HasMaterial() { return hasMaterial; }
    }
    #endregion


    [System.Serializable] public class Animazione
    {
        public ParametriAnimazione parametri = new ParametriAnimazione();
    }

    [System.Serializable]
    public class ParametriSuono
    {
        public AudioClip[] suono;
        public float delay = 0;
        public float pitch = 0;
        public float randomPitch = 0;
        [Range(0f, 2f)] public float volume = 1;
    }
}
