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
