using System.Collections;
using System.Linq;
using CalveNor.NPlayers.PingPong;
using UnityEngine;

// The ball's flight in table tennis.
public partial class CurvaBezier
{
    // How far the arc reaches along its way, and where it lands, in the frame where it travels toward +z.
    public float raggioMassimoZ;
    public Vector3 posizioneDestinazioneSuolo;
    private float intensita;

    public CurvaBezier()
    {
    }

    /// <summary>
    /// From the point of contact to the far side: the scene's south-to-north points, mirrored when the ball goes
    /// south; the shot's direction moves the landing sideways, its power lifts the arc, its spin bends it. The
    /// colliders on the way are noted (the last first touched kept as old).
    /// </summary>
    public CurvaBezier(ref AnimationCurve curva, ref DG.Tweening.Tween tween, Vector3 inizio, Vector3 maniglia1, Vector3 maniglia2, Vector3 fine,
        Racchetta.Parametri parametri, float modificatoreDirezione, float modificatoreSpin, float modificatorePotenza,
        ref Collider vecchioToccato, ref Collider toccato, ref Collider[] toccati, LayerMask maschera, float raggio, Vector3? puntoArrivoPersonalizzato = null)
    {
        float verso = inizio.z > 0f ? -1f : 1f;
        float lato = parametri.direzione * modificatoreDirezione;
        float alzata = parametri.potenza * modificatorePotenza;
        float curva2 = parametri.spin * modificatoreSpin;
        puntoIniziale = inizio;
        puntoFinale = puntoArrivoPersonalizzato ?? new Vector3(fine.x + lato, fine.y, fine.z * verso);
        manigliaIniziale = new Vector3(Mathf.Lerp(inizio.x, puntoFinale.x, 0.33f) + curva2, maniglia1.y + alzata, maniglia1.z * verso);
        manigliaFinale = new Vector3(Mathf.Lerp(inizio.x, puntoFinale.x, 0.66f) + curva2, maniglia2.y + alzata, maniglia2.z * verso);
        raggioMassimoZ = GetPoints(20).Max(p => p.z * verso);
        posizioneDestinazioneSuolo = new Vector3(puntoFinale.x, puntoFinale.y, puntoFinale.z * verso);
        intensita = Mathf.Clamp01(parametri.potenza);
        vecchioToccato = toccato;
        toccati = Physics.RaycastAll(inizio, puntoFinale - inizio, Vector3.Distance(inizio, puntoFinale), maschera).Select(h => h.collider).ToArray();
        toccato = toccati.FirstOrDefault();
    }

    public (Vector3, Vector3) GetPositionAndDirection(float percentuale)
    {
        Vector3 posizione = GetPosizione(percentuale);
        return (posizione, (GetPosizione(percentuale + 0.01f) - posizione).normalized);
    }

    // How hard the ball was struck, 0..1.
    public float GetIntensity()
    {
        return intensita;
    }

    // Where the line between the two points crosses the net (z 0), and that point at the lower one's height.
    public static (Vector3, Vector3) GetPosizioneRetina(Vector3 inizio, Vector3 fine)
    {
        Vector3 retina = Vector3.Lerp(inizio, fine, inizio.z / (inizio.z - fine.z));
        return (retina, new Vector3(retina.x, Mathf.Min(inizio.y, fine.y), retina.z));
    }

    // Shows the arc for a moment (in the editor's scene view).
    public IEnumerator Draw()
    {
        Vector3[] punti = GetPoints(20);
        for (int i = 1; i < punti.Length; i++)
            Debug.DrawLine(punti[i - 1], punti[i], Color.yellow, 1f);
        yield break;
    }
}
