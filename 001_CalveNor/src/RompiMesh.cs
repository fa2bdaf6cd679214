using UnityEngine;

/// <summary>
/// Trascina nella variabile "oggettoIntegro" l'oggetto in 3d dove hai i pezzi 
/// separati (metti questo script sull'oggetto intero non sui pezzi), 
/// poi in "oggettoRotto" metti l'oggetto che contiene tutti i pezzi.
/// Alla fine chiama la funzione "Rompi()" nel tuo componente quando vuoi che
/// l'effetto di rottura parta. Puoi renderizzare l'oggetto intero o i 
/// singoli pezzi dall'inspector per vedere l'effetto
/// </summary>
public class RompiMesh : MonoBehaviour
{
    #region inspector
    [Header("1. Trascina qui l'oggetto intero"), NoLabel]
    public GameObject oggettoIntegro;
    [Header("2. Trascina qui l'oggetto rotto (che ha come children tutti i vari pezzi)"), NoLabel]
    public Transform oggettoRotto;
    [SerializeField, HeaderStackable("3. Seleziona i pezzi e aggiungi Rigidbody e Collider a piacimento")]
    [Space]
    private bool inspector_header_25;
    [SerializeField, ButtonInspector(nameof(SelezionaPezzi), null, 0f, 1f, 1.8f, false, true, false)]
    private bool inspector_bottone_18;
    [Space]
    [SerializeField, HeaderStackable("4. Prendi le reference dei pezzi")]
    private bool inspector_header_215;
    [SerializeField, ButtonInspector(nameof(PrendiReferences), null, 0f, 1f, 1.8f, false, true, false)]
    private bool inspector_bottone_128;
    [Space]
    [SerializeField, HeaderStackable("5. Chiama la funzione Rompi() quando ti pare")]
    private bool inspector_header_2115;
    [SerializeField, ButtonInspector(nameof(RompiInspector), null, 0f, 1f, 1.8f, false, true, false)]
    private bool inspector_bottone_13;

    [Header("Lista pezzi")]
    [SerializeField] private GameObject[] pezzi;
    [SerializeField] private Rigidbody[] pezziRigidbody;

    [Space]
    [SerializeField, HeaderStackable("Utility")]
    private bool inspector_header_43;
    [SerializeField, ButtonInspector(nameof(PulisciPezzi), null, 0f, 1f, 1.8f, false, true, false)]
    private bool inspector_bottone_134;


    private void Reset()
    {
        pezzi = PrendiChildren();
    }
    #endregion

    private void SelezionaPezzi()
    {
        #if UNITY_EDITOR
        UnityEditor.Selection.activeObject = oggettoRotto.gameObject;
        #endif
    }

    private void PulisciPezzi()
    {
        pezzi = new GameObject[0];
        pezziRigidbody = new Rigidbody[0];
    }

    private GameObject[] PrendiChildren()
    {
        if (oggettoRotto == null) return pezzi;

        GameObject[] _pezzi = new GameObject[oggettoRotto.childCount];
        for (int i = 0; i < oggettoRotto.childCount; i++)
        {
            _pezzi[i] = oggettoRotto.GetChild(i).gameObject;
        }
        return _pezzi;
    }

    private void PrendiReferences()
    {
        pezzi = new GameObject[oggettoRotto.childCount];
        pezziRigidbody = new Rigidbody[oggettoRotto.childCount];
        for (int i = 0; i < oggettoRotto.childCount; i++)
        {
            pezzi[i] = oggettoRotto.GetChild(i).gameObject;
            pezziRigidbody[i] = pezzi[i].GetComponent<Rigidbody>();
        }

    }

    private void RompiInspector()
    {
        #if UNITY_EDITOR
        if (!Application.isPlaying)
        {
            Debug.LogWarning($"[{name}] Entra in modalità Play prima di rompere la mesh");
            return;
        }
        else
            Rompi();
        #endif
    }


    #region Rompi
    public void Rompi(bool esplodi = false)
    {
        EffettoRompiMesh.Rompi(oggettoRotto, oggettoIntegro, pezzi, pezziRigidbody, esplodi);
    }

    public void Rompi(Collision collisione)
    {
        EffettoRompiMesh.Rompi(oggettoRotto, oggettoIntegro, pezzi, pezziRigidbody, collisione);
    }
    #endregion

    private void CopiaTransform()
    {
        oggettoRotto.position = oggettoIntegro.transform.position;
        oggettoRotto.rotation = oggettoIntegro.transform.rotation;
        oggettoRotto.localScale = oggettoIntegro.transform.localScale;
    }
}
