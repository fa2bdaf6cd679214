using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// Calcola e mostra il numero di FPS attuali. Funziona solo in build
/// </summary>
public class FpsCounter : MonoBehaviour {

    /// <summary>
    /// Seconds between samples; 0 refreshes every frame.
    /// </summary>
    [Range(0,1), Tooltip("Ogni quanto fare il sampling degli FPS")]
    public float sogliaTimer;

    [Tooltip("Normalizza gli FPS a cifra tonda 59>60 (solo la stringa, il valore rimane invariato)")]
    public bool normalizzaFPS;

    [Tooltip("Se TRUE mostra gli FPS in un angolo dello schermo")]
    public bool mostraFPS;

    [Tooltip("Se TRUE mostra gli FPS in un angolo dello schermo")]
    public bool mostraMillisecondi;

    [EnableIf("mostraFPS || mostraMillisecondi", false), RangeStackable(0, 1)]
    public float percentualeGrandezzaFont = 0.016f;

    [Tooltip("Usalo per aggiornare scritte contatori inGame")]
    public UnityEventStringa eventoAggiornaScritta;

    [ReadOnly]
    public int fps;

    public int fpsNormalizzati;

    float timer;
    string stringaFps;
    string stringaMillisecondi;

    void Update ()
    {
        timer += Time.deltaTime;

        if (timer > sogliaTimer)
        {
            timer = 0;
            Aggiorna();
        }
    }

    void Aggiorna()
    {
        // From a single frame's deltaTime, not an average; for example 0.016 s gives 63.
        fps = Mathf.RoundToInt(1f / Time.deltaTime);

        //Normalizzo per la stringa il valore
        //assumo che sia più informativo se il numero è 60 rispetto a 59
        if (normalizzaFPS && fps <= Application.targetFrameRate && fps >= Application.targetFrameRate - 1)
        {
            fpsNormalizzati = Application.targetFrameRate;
        }
        else
        {
            fpsNormalizzati = fps;
        }

        //calcolo i millisecondi del fotogramma precedente
        float milliseconds = Time.deltaTime * 1000.0f;

        stringaFps = fpsNormalizzati.ToString() + " FPS";

        stringaMillisecondi = (milliseconds.ToString("f1") + " MS");


        if (mostraFPS && mostraMillisecondi)
        {
            eventoAggiornaScritta?.Invoke(stringaFps + "\n" + stringaMillisecondi);
        }
        else
        {
            if (mostraFPS)
                eventoAggiornaScritta?.Invoke(stringaFps);

            // Without the null check used above, this throws if the event is unassigned.
            if (mostraMillisecondi)
                eventoAggiornaScritta.Invoke(stringaMillisecondi);
        }
    }

    void OnGUI()
    {
        // The figures in the top left corner, their size a share of the screen height.
        if (!mostraFPS && !mostraMillisecondi)
            return;
        string testo = mostraFPS && mostraMillisecondi ? stringaFps + "\n" + stringaMillisecondi : mostraFPS ? stringaFps : stringaMillisecondi;
        GUIStyle stile = new GUIStyle();
        stile.fontSize = Mathf.RoundToInt(Screen.height * percentualeGrandezzaFont);
        GUI.Label(new Rect(10, 10, Screen.width, stile.fontSize * 3), testo, stile);
    }
}
