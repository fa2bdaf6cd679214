/*
 * Loads a prefab by name from a Resources folder and keeps one instance of it in
 * oggettoIstanziato. Istanzia creates that instance only when none exists, and Distruggi destroys
 * the tracked one.
 */
using NaughtyAttributes;
using UnityEngine;


public class IstanziaRisorsa : MonoBehaviour {

    public string nomeRisorsa;

    [ReadOnly]
    public GameObject oggettoIstanziato;

    [SerializeField, ButtonInspector("Istanzia")] private bool inspector_bottone_10;
    [SerializeField, ButtonInspector("Distruggi")] private bool inspector_bottone_11;

    public void Istanzia()
    {
        if (oggettoIstanziato == null)
        {
            // Resources.Load returns null when no GameObject asset exists at that path under a
            // Resources folder. The method then logs a warning and creates nothing.
            GameObject prefab = Resources.Load<GameObject>(nomeRisorsa);

            if (prefab == null)
            {
                Debug.LogWarning("prima crea la risorsa: " + nomeRisorsa);
                return;
            }

            GameObject obj = Object.Instantiate(prefab);

            oggettoIstanziato = obj;
        }
    }

    public void Distruggi()
    {
        if (oggettoIstanziato != null)
        {
            Debug.LogWarning("l'oggetto non distrutto", oggettoIstanziato);
            Object.Destroy(oggettoIstanziato);
            oggettoIstanziato = null;
            return;
        }

        Istanzia();

        if (oggettoIstanziato != null)
            Distruggi();
    }
}
