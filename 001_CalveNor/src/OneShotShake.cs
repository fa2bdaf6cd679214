using UnityEngine;


#region OneShotShake
[System.Serializable]
public class OneShotShake
{
    public float intensita;
    public float tempo;
    public AnimationCurve curva;
    float intensitaCorrente = 0;
    float timerLifeTime;
    bool terminato;
    /// <summary>
    /// Set while a Shaker holds this burst in its list.
    /// </summary>
    [System.NonSerialized] public bool inseritoInListaOneShot;

    public OneShotShake()
    {
    }

    /// <summary>
    /// A burst of intensita fading over tempo seconds, along curva (by default from full to nothing).
    /// </summary>
    public OneShotShake(float intensita, float tempo, AnimationCurve curva)
    {
        this.intensita = intensita;
        this.tempo = tempo;
        this.curva = curva ?? AnimationCurve.Linear(0f, 1f, tempo, 0f);
    }

    /// <summary>
    /// Starts the burst again, at parametro times the shaker's own intensity.
    /// </summary>
    public void OneShot(float parametro)
    {
        timerLifeTime = 0;
        terminato = false;
        intensitaCorrente = parametro;
    }

    public void Update()
    {
        // The curve is sampled in elapsed seconds before the timer advances, so the first sample
        // is at time 0.
        intensitaCorrente = intensita * curva.Evaluate(timerLifeTime);
        timerLifeTime += Time.deltaTime;

        if (timerLifeTime >= tempo)
        {
            terminato = true;
        }
    }

    public float GetIntensitaCorrente()
    {
        return intensitaCorrente;
    }

    public float GetLifeTime()
    {
        // Seconds remaining. This goes negative once tempo has passed.
        return tempo - timerLifeTime;
    }

    public bool IsTerminato()
    {
        return terminato;
    }

}
#endregion
