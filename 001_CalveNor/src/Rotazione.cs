using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using System.Collections;
using NaughtyAttributes;


/// <summary>
/// Ruota un oggetto seguendo o una linea retta o i valori di una curva di animazione
/// </summary>
public class Rotazione : MonoBehaviour
{
    #region inspector
    [Tooltip("Per bloccare l'animazione o per non farla partire onStart()")] public bool isPlaying;
    [Tooltip("Non segue la Time.timeScale. Utile per UI"), Space(10)] public bool timeIndipendent;


    [Tooltip("Rotazione lineare o segue una curva di animazione?"), Space(10)] public TipoRotazione tipoRotazione;
    public enum TipoRotazione
    {
        Lineare,
        Curva
    }

    [Tooltip("Velocita di rotazione sull'asse scelto"), Space(10), EnableIf(nameof(IsRotazioneCurva), false)] public float velocita;
    [SerializeField, Tooltip("Asse sul quale ruotare l'oggetto"), OnValueChanged(nameof(Aggiorna)), EnableIf(nameof(IsRotazioneCurva), false)] private Asse asseRotazione;
    [Tooltip("Curva di easing dell'animazione"), EnableIf(nameof(IsRotazioneCurva), false)] public AnimationCurve curva;
    [Tooltip("Per aggiungere delay alle animazioni. Utile per esempio per un battito cardiaco (TumTum-Pausa-TumTum)"), EnableIf(nameof(IsRotazioneCurva), false)] public float pausaTraAnimazioni;
    [Tooltip("Per aggiungere offset alle animazioni. Utile quando ci sono oggetti uno di fianco all'altro"), EnableIf(nameof(IsRotazioneCurva), false), RangeStackable(0, 1)] public float offsetAnimazione;

    [Tooltip("Ruotare in spazio locale?"), EnableIf("!" + nameof(IsRotazioneCurva), false)] public Space coordinateLocali;
    [ReadOnly, RangeStackable(0, 1)] public float percentualeProgresso;




    [SerializeField, Space(10), ButtonInspector(nameof(BottonePlayOneShot), "Play"), EnableIf(nameof(IsRotazioneCurva), false)] private bool inspector_bottone_PlayOneShot;


    [SerializeField, HeaderStackable("Non puoi chiamare eventi se non usi una curva di animazione"), EnableIf("!" + nameof(IsRotazioneCurva), false), Space(10)] private bool inspector_header_67;
    [SerializeField, HeaderStackable("Eventi chiamati nell'animazione"), EnableIf(nameof(IsRotazioneCurva), false)] private bool inspector_header_6s;
    [Reordable] public EventoAnimazione[] eventiAnimazione;
    [SerializeField, ButtonInspector(nameof(AggiungiEvento)), EnableIf(nameof(IsRotazioneCurva), false)] private bool inspector_bottone_54;

    #endregion

    private bool IsRotazioneCurva() => tipoRotazione == TipoRotazione.Curva;

    private void AggiungiEvento()
    {
        if (eventiAnimazione == null)
        {
            eventiAnimazione = new EventoAnimazione[1];
            return;
        }

        EventoAnimazione[] _eventiAnimazione = new EventoAnimazione[eventiAnimazione.Length + 1];
        System.Array.Copy(eventiAnimazione, _eventiAnimazione, eventiAnimazione.Length);
        eventiAnimazione = _eventiAnimazione;
    }

    #region foo
    Transform trans;
    float currentKeyframe = 0;
    float oldKeyframe = 0;
    float tempo = 0;
    float deltaTime;
    float valoreParametro;
    float oldPercentualeProgresso;
    bool animazioneOneShotConclusa;
    float timerPausaTraAnimazioni;
    #endregion



    private void Start()
    {
        trans = transform;
        timerPausaTraAnimazioni = pausaTraAnimazioni;

        if (eventiAnimazione == null)
            return;

        foreach (var e in eventiAnimazione)
        {
            if (e.eventoAnimazione == null)
                e.hasChiamato = true;
        }

        if (isPlaying)
            PlayOneShot();
    }


    void Update()
    {
        if (!isPlaying)
            return;

        if (tipoRotazione == TipoRotazione.Lineare)
        {
            trans.Rotate(asseRotazione.ottieniValori() * velocita * (timeIndipendent ? Time.unscaledDeltaTime : Time.deltaTime), coordinateLocali);
            return;
        }

        // e alla fine disabilita l'animazione se non iterata . purtroppo non può essere un if-else sennò me lo compiazzava sempre prima che gli faccio aggiornare la variabile
        if (animazioneOneShotConclusa) { isPlaying = false; return; }

        // faccio terminare la pausa tra un'animazione e l'altra
        if (timerPausaTraAnimazioni > 0) { timerPausaTraAnimazioni -= timeIndipendent ? Time.unscaledDeltaTime : Time.deltaTime; return; }

        tempo += (timeIndipendent ? Time.unscaledDeltaTime : Time.deltaTime);

        // se sono qui sono sicuro che tipoRotazione == Curva
        if (curva.length < 2 || curva[0].time == 0 && curva[1].time == 0)
        {
            Logga.Warning($"[{name}] devi disegnare una curva valida sul componente. Meglio a puntino non così a caso");
            return;
        }

        deltaTime = curva.keys[curva.keys.Length - 1].time - curva.keys[0].time;
        valoreParametro = Mathf.RoundToInt(tempo / deltaTime) % 2 == 0 ?
                                (tempo % deltaTime) + curva.keys[0].time
                            :
                                (curva.keys[curva.keys.Length - 1].time) - ((tempo % deltaTime) + curva.keys[0].time) + curva.keys[0].time;

        currentKeyframe = valoreParametro / deltaTime;
        currentKeyframe = Mathf.Lerp(0, 1, currentKeyframe); // adesso la keyframe è normalizzata da 0 a 1

        // faccio l'applicazione degli offset se l'offset non è zero (0)
        if (offsetAnimazione > 0)
        {
            currentKeyframe += offsetAnimazione;

            if (currentKeyframe > 1)
            {
                int _n = (int)currentKeyframe;
                currentKeyframe -= _n;
            }
        }

        percentualeProgresso = curva.Evaluate(currentKeyframe);
        trans.Rotate(asseRotazione.ottieniValori() * percentualeProgresso * tipoRotazione.ToFloat(), coordinateLocali);
        trans.localScale = new Vector3(Mathf.Abs(trans.localScale.x), Mathf.Abs(trans.localScale.y), Mathf.Abs(trans.localScale.z));

        // se l'animazione è one shot e il tempo è maggiore di un secondo disabilito il componente
        if (oldKeyframe > currentKeyframe && tempo > 1)
        {
            // disabilito dopo aver fatto passare il tempo
            animazioneOneShotConclusa = true;
        }

        if (oldKeyframe > currentKeyframe)
            timerPausaTraAnimazioni = pausaTraAnimazioni;


        if (eventiAnimazione == null || eventiAnimazione.Length == 0)
        {
            oldKeyframe = currentKeyframe;
            oldPercentualeProgresso = percentualeProgresso;
            return;
        }



        foreach (var e in eventiAnimazione)
        {
            if (e.eventoAnimazione == null)
                continue;

            // quando l'evento non è ancora stato chiamato e il progresso arriva a quel valore specifico allora chiama l'evento
            if (!e.hasChiamato && (percentualeProgresso >= e.progressoVolume ||
                                  (percentualeProgresso < oldPercentualeProgresso && percentualeProgresso >= e.evaluate)))
            {
                e.eventoAnimazione?.Invoke();
                e.hasChiamato = true;
            }

            // reset dell'evento chiamato così da permettere di risiamtarlo una seconda volta in caso di animazione in looping
            if (e.hasChiamato && percentualeProgresso < oldPercentualeProgresso || percentualeProgresso >= e.time)
                e.hasChiamato = false;
        }


        oldKeyframe = currentKeyframe;
        oldPercentualeProgresso = percentualeProgresso;
    }

    private void BottonePlayOneShot()
    {
        if (!Application.isPlaying)
        {
            Debug.LogWarning($"[{name}] Non puoi chiamare il metodo PlayOneShot() in Edit Mode. Lancia la scena per testare le animazioni");
            return;
        }

        PlayOneShot();
    }

    #region Metodi pubblici
    public void PlayOneShot()
    {
        if (tipoRotazione == TipoRotazione.Lineare)
        {
            Logga.Warning($"[{name}] Non puoi vedere il valore del 'progresso animazione' della classe '{typeof(Rotazione).Name}' con animazioni lineari");
            return;
        }

        animazioneOneShotConclusa = false;
        isPlaying = true;
        tempo = 0;
        oldKeyframe = 0;
        currentKeyframe = 0;

        if (eventiAnimazione != null)
        {
            foreach (var e in eventiAnimazione)
                e.hasChiamato = false;
        }
    }

    #endregion


    #region metodi privati
    private IEnumerator PlayOneShotCoroutine()
    {
        yield return null;
        PlayOneShot();
    }

    private void SetAsseRotazione(Asse asse)
    {
        asseRotazione = asse;
        Aggiorna();
    }

    public void SetIsPlaying(bool val)
    {
        isPlaying = val;
    }


    #region Update rotateAxis


    public void Aggiorna()
    {
        if (trans != null)
            trans.Rotate(Vector3.zero);
    }
    #endregion

    #endregion


    private void Reset()
    {
        isPlaying = true;
        timeIndipendent = false;
        tipoRotazione = TipoRotazione.Lineare;
        velocita = 100;
        asseRotazione = Asse.Y;
        curva = new AnimationCurve();
        pausaTraAnimazioni = 0f;
        coordinateLocali = Space.Self;
    }

    private void OnValidate()
    {
        #if UNITY_EDITOR
        if ((int)tipoRotazione > 1)
        {
            Logga.Warning($"[{transform.parent.gameObject.name} -> '{name}'] il valore di riferimento del TipoRotazione deve essere 0 o 1, perchè deve combaciare con l'EnumToggle", 5);
            Debug.LogWarning("Premi Ctrl + S per fare aggiornare lo script in inspector", this);
            tipoRotazione = TipoRotazione.Lineare;
        }
        #endif
    }

}
