using NaughtyAttributes; // -> pacchetto per abilitare/disabilitare alcuni gameobject o campi nell'inspector
using UnityEngine;

/// <summary>
/// Cubic Bezier through four points. With usaTransform the points are re-read from the Transforms
/// on every query; otherwise the cached Vector3 values are used.
/// </summary>
[System.Serializable]
public partial class CurvaBezier
{
    /*
    ╔═══════════════════════════════════════════════╗
    ║ Crea una curva basata sull'algoritmo di       ║
    ║ Bezier dove puoi specificare la posizione dei ║
    ║ punti iniziali, di controllo e fin            ║
    ║                                               ║
    ║ Per utilizzarla basta creare una Instanza di  ║
    ║ questa classe in un MonoBehaviour, ciclarla   ║
    ║ e chiedere la posizione di ogni step          ║
    ╚═══════════════════════════════════════════════╝
    */

    [Tooltip(
        "Se TRUE la curva usa dei Transform come maniglie. Altrimenti Vector3 preimpostati.\nUsa per curve dinamiche")]
    public bool usaTransform = false;

    #region VECTOR3

    //COORDINATE GLOBALI
    private Vector3 puntoIniziale;
    /// <summary>
    /// The two handles shape the curve but it generally does not pass through them.
    /// </summary>
    private Vector3 manigliaIniziale;
    private Vector3 manigliaFinale;
    private Vector3 puntoFinale;

    #endregion

    #region TRANSFORM

    //Usa questi se vuoi utilizzare dei Transform per via della loro versatilità e
    //malleabilità. Così puoi creare curve centrate su cube 
    //e utilizzare maniglie girabili

    [EnableIf("usaTransform", false)] public Transform puntoInizialeTransform;
    [EnableIf("usaTransform", false)] public Transform manigliaInizialeTransform;
    [EnableIf("usaTransform", false)] public Transform manigliaFinaleTransform;
    [EnableIf("usaTransform", false)] public Transform puntoFinaleTransform;

    #endregion

//PUBLIC SECTION
    public Vector3 GetPosizione(float percentuale) //percentuale è un numero tra 0 e 1
    {
        //se dei Transform sono stati assegnati.==.. allora aggiorno la posizione delle robe
        if (usaTransform && puntoInizialeTransform && manigliaInizialeTransform && manigliaFinaleTransform &&
            puntoFinaleTransform)
        {
            // Reads the Transforms only when all four are assigned; if any is missing, the last
            // cached positions are kept.
            puntoIniziale = puntoInizialeTransform.position;
            manigliaIniziale = manigliaInizialeTransform.position;
            manigliaFinale = manigliaFinaleTransform.position;
            puntoFinale = puntoFinaleTransform.position;
        }
        //se non dei Transform non ci sono siamo a posto

        /* ALGORITMO BEZIER (3 CONTROL POINTS) */
        return Mathf.Pow(1 - percentuale, 3) * puntoIniziale + 3 * Mathf.Pow(1 - percentuale, 2) * percentuale *
            manigliaIniziale + 3 * percentuale * percentuale * (1 - percentuale) * manigliaFinale +
            Mathf.Pow(percentuale, 3) * puntoFinale;
    }

    public Vector3 GetPosizioneAttuale(float percentuale) => GetPosizione(percentuale);

    /// <summary>
    /// risoluzione points along the curve, from start to end.
    /// </summary>
    public Vector3[] GetPoints(int risoluzione)
    {
        Vector3[] punti = new Vector3[risoluzione];
        for (int i = 0; i < risoluzione; i++)
            punti[i] = GetPosizione(risoluzione > 1 ? i / (float)(risoluzione - 1) : 0f);
        return punti;
    }

    /// <summary>
    /// A point passed by, with its two handles.
    /// </summary>
    [System.Serializable]
    public class Punto
    {
        public Vector3 posizione;
        public Vector3 manigliaIniziale;
        public Vector3 manigliaFinale;

        public Punto(Vector3 posizione, Vector3 manigliaIniziale, Vector3 manigliaFinale)
        {
            this.posizione = posizione;
            this.manigliaIniziale = manigliaIniziale;
            this.manigliaFinale = manigliaFinale;
        }
    }

    /// <summary>
    /// The points recorded along the way (a tween following the curve adds where it is).
    /// </summary>
    [System.NonSerialized] public System.Collections.Generic.List<Punto> punti = new System.Collections.Generic.List<Punto>();

    public void AddPunto(Punto punto)
    {
        punti.Add(punto);
    }

    /// <summary>
    /// Assegna dei transform come referenza per disegnare la curva
    /// </summary>
    public void AssegnaTransform(Transform puntoIniziale, Transform manigliaIniziale, Transform manigliaFinale,
        Transform puntoFinale)
    {
        this.puntoInizialeTransform = puntoIniziale;
        this.manigliaInizialeTransform = manigliaIniziale;
        this.manigliaFinaleTransform = manigliaFinale;
        this.puntoFinaleTransform = puntoFinale;
    }

    /// <summary>
    /// Forza il ricalcolo della curva, rigenerando i valori di inizio spostandoli con gli oggetti Transform assegnati
    /// </summary>
    public void Aggiorna()
    {
        // Unlike GetPosizione, this copies the Transforms even when usaTransform is false,
        // provided all four are assigned.
        if (puntoInizialeTransform && manigliaInizialeTransform && manigliaFinaleTransform && puntoFinaleTransform)
        {
            puntoIniziale = puntoInizialeTransform.position;
            manigliaIniziale = manigliaInizialeTransform.position;
            manigliaFinale = manigliaFinaleTransform.position;
            puntoFinale = puntoFinaleTransform.position;
        }
    }


    /// <summary>
    /// Salva dei step della curva corrente dentro un LineRenderer
    /// </summary>
    /// <param name="lineRenderer"></param>
    /// <param name="risoluzione"></param>
    public void Disegna(LineRenderer lineRenderer, int risoluzione = 30)
    {
        if (!lineRenderer) return;

        // risoluzione points are spread evenly over t from 0 to 1 inclusive. Example: 30 points
        // step t by 1/29, so the last point lands exactly on puntoFinale.
        lineRenderer.positionCount = risoluzione;

        for (int i = 0; i < risoluzione; i++)
        {
            // Bernstein weights at t = 0.5 are 0.125, 0.375, 0.375 and 0.125.
            lineRenderer.SetPosition(i, GetPosizione(i / (float)(risoluzione - 1)));
        }
    }

    /// <summary>
    /// Salva dei step della curva corrente dentro un LineRenderer
    /// </summary>
    /// <param name="risoluzione"></param>
    /// <param name="colore"></param>
    public void Disegna(int risoluzione = 30, Color? colore = null)
    {
        // Every call creates a new GameObject and material, which persist after the call; repeated
        // calls add more lines.
        LineRenderer lineRenderer = new GameObject("Curva bezier478932789").AddComponent<LineRenderer>();

        // Shader.Find returns null when the shader is not included in the build.
        lineRenderer.material = new Material(Shader.Find("Unlit/Color"));
        lineRenderer.material.color = colore ?? Color.red;

        lineRenderer.positionCount = risoluzione;

        for (int i = 0; i < risoluzione; i++)
        {
            lineRenderer.SetPosition(i, GetPosizione(i / (float)(risoluzione - 1)));
        }
    }
}
