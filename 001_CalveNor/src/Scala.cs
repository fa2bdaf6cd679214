/*
 * Animates the object's local scale from the scale it has on its first active step toward
 * scalaFinale, advancing a looping parameter along an easing curve. Update calls
 * CalcolaScalaFinale every frame, which does nothing unless isPlaying is set. Each step can be
 * throttled to a fixed interval, and a pause can follow each cycle. PlayOneShot sets isPlaying
 * through a coroutine and clears it once CalcolaScalaFinale reports that a cycle has wrapped.
 * Entries in eventiAnimazione fire when the curve value rises past their threshold. ScalaOneShot
 * lets any GameObject start that one-shot on its own Scala.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Scala uno o piu' oggetti
/// </summary>
public class Scala : MonoBehaviour
{

    #region VARIABILI
    public enum TipoScala {Assoluta, Relativa}

    [Tooltip("Per bloccare l'animazione o per non farla partire onStart()")]
    public bool isPlaying;

    [Tooltip("Assoluta o relativa? Se RELATIVA e se scalaFinale=(2,2,2) > raddoppia")]
    public TipoScala tipoScala;

    [Tooltip("La scala da raggiungere: se RELATIVA moltiplica quella iniziale")]
    public Vector3 scalaFinale = Vector3.one;

    [Tooltip("Velocita dell'animazione. Più è alte, più è veloce")]
    public float velocita;

    [Tooltip("Non segue la Time.timeScale. Utile per UI")]
    public bool timeIndipendent;

    [Tooltip("Se TRUE puoi decidere ogni quanto deve eseguire la trasformazione")]
    public bool dontRunEveryFrame;

    [Tooltip("Ogni quanti secondi esegue la trasformazione")]
    [EnableIf("dontRunEveryFrame",false)]
    public float frequenzaAggiornamento;

    [Tooltip("Curva di easing dell'animazione")]
    public AnimationCurve curva;

    [Tooltip("Per aggiungere delay alle animazioni. Utile per esempio per un battito cardiaco (TumTum-Pausa-TumTum)")]
    public float pausaTraAnimazioni;

    [Tooltip("Per aggiungere offset alle animazioni. Utile quando ci sono oggetti uno di fianco all'altro")]
    [Range(0,1f)]
    public float offsetAnimazione;

    [ReadOnly]
    [RangeStackable(0,1f)]
    public float percentualeProgresso;

    [Space(10)]
    [EnableInPlayMode(true)]
    [ButtonInspector("BottonePlayOneShot", "Play")]
    [SerializeField]
    bool inspector_bottone_PlayOneShot;

    [Space(10)]
    [Header("Eventi chiamati nell'animazione")]
    [Reordable]
    public EventoAnimazione[] eventiAnimazione;
    [ButtonInspector("AggiungiEvento")]
    [SerializeField]
    bool inspector_bottone_54;

    Transform trans;
    float tempoPausa;
    float currentKeyframe;
    float oldKeyframe;
    bool animazioneOneShotConclusa;
    float oldPercentualeProgresso;
    float deltaTime;
    float timerPausaTraAnimazioni;
    float valoreParametro;
    float timerAggiornamento;
    /// <summary>
    /// Captured once, on the first step that actually animates rather than in Start, and never
    /// refreshed, so every later cycle and one-shot scales from this same base.
    /// </summary>
    Vector3 scalaIniziale;
    bool scalaInizialePresa;
    #endregion



    void Start()
    {
        trans = this.transform;
    }

    void AggiungiEvento()
    {
        // Inspector button: grows the array by one and fills the new slot with a fresh entry.
        System.Array.Resize(ref eventiAnimazione, eventiAnimazione.Length + 1);
        eventiAnimazione[eventiAnimazione.Length - 1] = new EventoAnimazione();
    }

    void Update()
    {
       CalcolaScalaFinale();
    }

    void BottonePlayOneShot()
    {
        PlayOneShot();
    }

    public void PlayOneShot()
    {
        StartCoroutine(PlayOneShotCoroutine());
    }

    /// <summary>
    /// Does not reset valoreParametro, so a one-shot started in mid-cycle stops at the next wrap
    /// rather than after a full cycle.
    /// </summary>
    IEnumerator PlayOneShotCoroutine()
    {
        animazioneOneShotConclusa=false;
        SetIsPlaying(true);

        // animazioneOneShotConclusa is only set by CalcolaScalaFinale when the parameter reaches
        // 1, so this loop ends on the first wrap after the start.
        while (animazioneOneShotConclusa!=true)
        {
            yield return new WaitForEndOfFrame();
        }
        SetIsPlaying(false);
    }

    public void SetIsPlaying(bool val)
    {
        isPlaying=val;
    }

    void Reset ()
    {
          // Unity calls Reset when the component is added or reset in the editor; this leaves an
          // empty array so the loops over the events have something to iterate.
          if(eventiAnimazione==null)
        {
            eventiAnimazione=new EventoAnimazione[0];
        }
    }

    void OnValidate ()
    {
        percentualeProgresso=curva.Evaluate(Time.deltaTime);

        if(percentualeProgresso!=oldPercentualeProgresso)
            foreach (EventoAnimazione eventoAnimazione in eventiAnimazione)
            {
                        eventoAnimazione.OnValueChanged();
            }

        oldPercentualeProgresso=percentualeProgresso;
    }


    /// <summary>
    /// Places the object (a slider's handle) at a local position.
    /// </summary>
    public void SetPosition(Vector3 position)
    {
        // Moves the object only; it does not touch the scale animation.
        transform.localPosition = position;
    }

    public void CalcolaScalaFinale()
    {
        // Picked before the isPlaying check; with timeIndipendent the animation keeps running
        // while Time.timeScale is 0.
        deltaTime = timeIndipendent ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!isPlaying || trans == null)
            return;
        if (dontRunEveryFrame)
        {
            timerAggiornamento += deltaTime;
            if (timerAggiornamento < frequenzaAggiornamento)
                return;
            // The whole accumulated time is used as one step, so throttling keeps the overall
            // speed: with frequenzaAggiornamento 0.1 and frames of 0.04 s, the third frame applies
            // 0.12 s at once.
            deltaTime = timerAggiornamento;
            timerAggiornamento = 0;
        }
        if (timerPausaTraAnimazioni > 0)
        {
            // During the pause the scale stays at its last value.
            timerPausaTraAnimazioni -= deltaTime;
            return;
        }
        if (!scalaInizialePresa)
        {
            scalaIniziale = trans.localScale;
            scalaInizialePresa = true;
        }

        // One pass along the curve per cycle, at velocita cycles a second; the pause follows it.
        valoreParametro += deltaTime * velocita;
        if (valoreParametro >= 1f)
        {
            // Keeps the overshoot rather than restarting at 0: with velocita 2, a value of 0.6
            // plus a 0.3 s frame gives 1.2, which becomes 0.2, arms the pause and marks the
            // one-shot as done.
            valoreParametro -= Mathf.Floor(valoreParametro);
            timerPausaTraAnimazioni = pausaTraAnimazioni;
            animazioneOneShotConclusa = true;
        }
        oldKeyframe = currentKeyframe;
        // The offset shifts the phase and wraps it back into [0,1): a parameter of 0.2 with offset
        // 0.5 reads the curve at 0.7.
        currentKeyframe = Mathf.Repeat(valoreParametro + offsetAnimazione, 1f);
        // The previous curve value is kept so the event check below can detect a crossing within
        // this step.
        oldPercentualeProgresso = percentualeProgresso;
        percentualeProgresso = curva.Evaluate(currentKeyframe);

        // In relative mode the target is a per-axis product: an initial scale of (1,2,1) with
        // scalaFinale (2,2,2) gives (2,4,2).
        Vector3 destinazione = tipoScala == TipoScala.Relativa ? Vector3.Scale(scalaIniziale, scalaFinale) : scalaFinale;
        // The unclamped lerp lets curve values outside 0 to 1 overshoot or undershoot the two
        // scales.
        trans.localScale = Vector3.LerpUnclamped(scalaIniziale, destinazione, percentualeProgresso);

        if (eventiAnimazione == null)
            return;
        foreach (EventoAnimazione eventoAnimazione in eventiAnimazione)
        {
            // An event fires only on an upward crossing, when the old value is below its threshold
            // and the new one is at or above it; a falling curve passing the threshold fires
            // nothing.
            if (eventoAnimazione != null && eventoAnimazione.evento != null && oldPercentualeProgresso < eventoAnimazione.percentualeProgresso && percentualeProgresso >= eventoAnimazione.percentualeProgresso)
                eventoAnimazione.evento.Invoke();
        }
    }



}



public static class ScalaExtensionMethod
{

    /// <summary>
    /// Does nothing if the GameObject has no Scala component.
    /// </summary>
    public static void ScalaOneShot(this GameObject oggetto)
    {
        Scala scala = oggetto.GetComponent<Scala>();
        if (scala != null)
            scala.PlayOneShot();
    }

}
