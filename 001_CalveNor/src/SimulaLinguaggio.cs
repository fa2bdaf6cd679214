using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Se non ho transizioni nel mio progetto posso usare questo codice per simulare i linguaggi e fare le prove di localizzazione

public class SimulaLinguaggio : Singleton<SimulaLinguaggio>
{
    public SystemLanguage lingua = SystemLanguage.English;

    /// <summary>
    /// Adding the component switches its object off, so the simulated language stays inactive until
    /// it is turned on on purpose.
    /// </summary>
    private void Reset()
    {
        gameObject.SetActive(false);
    }
}
