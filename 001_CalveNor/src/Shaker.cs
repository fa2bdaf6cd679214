/*
 * Keeps timed one-shot shakes and an optional list of VolumeShaker objects for the object it sits
 * on. One-shots enter through Shake or the OneShot overloads, get a strength ratio against this
 * component's intensita, and are counted down in LateUpdate until their time runs out and they
 * leave listaOneShot. Volumes are gathered by a scene-wide search or added and removed one at a
 * time through RegistraVolume and UnregistraVolume. The search can run on enable, from the
 * inspector, or on a timer in Continua mode. Awake records whether the object has a RectTransform.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Shaker : MonoBehaviour
{
    // ABSTRACT ########################################################################################################

    [SerializeField]
    private bool attivo = false;

    /// <summary>
    /// Read-only in the inspector, yet it is the divisor AggiungiOneShot uses to turn each
    /// one-shot's own intensity into a ratio.
    /// </summary>
    [ReadOnly, RangeStackable(0, 1)]
    public float intensita = 0.2f;
    [Tooltip("Il tempo che ci mette a muoversi da una posizione Random a un'altra")]
    public float tempoMovimento = 0.15f;
    [Tooltip("La curva per muoversi da un punto all'altro")]
    public AnimationCurve curvaMovimento;

    [LineHorizontalStackable, SerializeField] private bool inspector_lineaOrizzontale_18;
    [Header("Costante"), Tooltip("Usala per far tremare sempre e costantemente un oggetto")] // TOOLTIP
    public bool usaCostante = false;
    [EnableIf(nameof(usaCostante), false), RangeStackable(0, 1)]
    public float intensitaCostante = 0.2f;

    [LineHorizontalStackable, SerializeField] private bool inspector_lineaOrizzontale_12;
    [Header("Volumi"), Tooltip("Se TRUE è influenzato dai volumi esterni")] // TOOLTIP
    public bool usaVolumi = false;
    [EnableIf(nameof(usaVolumi), false), Tooltip("Se TRUE quando cerca prende anche i volumi inattivi. PESANTE!")] // TOOLTIP
    public bool prendiAncheVolumiInattivi = false;
    [EnableIf(nameof(usaVolumi), false), Tooltip("Se TRUE cerca tutti i volumi nella scena OnEnable")] // TOOLTIP
    public bool cercaVolumiOnEnable = true;
    [EnableIf(nameof(usaVolumi), false), Tooltip("In ordine di velocità performance: Manuale > Observer > Continuo ")] // TOOLTIP
    public TipoRicercaVolumi metodoRicercaVolumi = TipoRicercaVolumi.Observer;

    [EnableIf("usaVolumi && IsRicercaManuale", false), SerializeField, HeaderStackable("O chiamando CercaVolumi() oppure popolando la lista da Inspector o a Runtime. Ottimo per le performance", 11, true)] private bool inspector_header_132;
    [EnableIf("usaVolumi && IsRicercaContinua", false), SerializeField, HeaderStackable("In base alla frequenza di aggiornamento ricerca i volumi continuamente. Mediocre per le performance", 11, true)] private bool inspector_header_133;
    [EnableIf("usaVolumi && IsRicercaObserver", false), SerializeField, HeaderStackable("In base a degli eventi specificati nei volumi. Buono per le performance", 11, true)] private bool inspector_header_134;
    [EnableIf(nameof(usaVolumi), false), SerializeField, ButtonInspector(nameof(CercaVolumi), null, 0f, 1f, 1.25f, false, false, false)] private bool inspector_bottone_46;
    [EnableIf("usaVolumi && IsRicercaContinua", false), Tooltip("Ogni quanti SECONDI vengono cercati i volumi")] // TOOLTIP
    public float frequenzaAggiornamentoRicercaVolumi = 1f;
    /// <summary>
    /// Counts down in LateUpdate. Starting at 0 means Continua mode searches on its first
    /// LateUpdate, then every frequenzaAggiornamentoRicercaVolumi seconds.
    /// </summary>
    private float timerAggiornamentoRicercaVolumi = 0f;

    [EnableIf(nameof(usaVolumi), false)]
    [Reordable]
    public List<VolumeShaker> listaVolumi;

    // OneShot
    [LineHorizontalStackable, SerializeField] private bool inspector_lineaOrizzontale_10;
    [SerializeField, Header("OneShot"), ButtonInspector(nameof(OneShotInspector), null, 0f, 1f, 1.25f, false, false, false)] private bool inspector_bottone_74;
    [SerializeField, Tooltip("OneShot di prova per tuning")] // TOOLTIP
    public OneShotShake oneShotTest = null;
    public List<OneShotShake> listaOneShot;

    // PRIVATE VARIABLES
    private float timer = 0f;
    private float parametro = 0f;
    private bool wasAttivo = false;
    /// <summary>
    /// These three methods are referenced only by name inside the EnableIf strings above, so
    /// renaming them breaks those conditions without any compile error.
    /// </summary>
    private bool IsRicercaManuale()   { return metodoRicercaVolumi == TipoRicercaVolumi.Manuale; }
    private bool IsRicercaContinua()  { return metodoRicercaVolumi == TipoRicercaVolumi.Continua; }
    private bool IsRicercaObserver() { return metodoRicercaVolumi == TipoRicercaVolumi.Observer; }

    // UI
    private bool isUI = false;
    private RectTransform rectTransform = null;



    // Cambia il tipo di ricerca dei volumi
    private void Awake()
    {
        // Continua mode already searches on its first LateUpdate, so the extra search in OnEnable
        // is switched off. OnValidate applies the same rule in the editor.
        if (cercaVolumiOnEnable && metodoRicercaVolumi == TipoRicercaVolumi.Continua) cercaVolumiOnEnable = false;

        if (TryGetComponent(out RectTransform _rt))
        {
            rectTransform = _rt;
            isUI = true;
        }
    }
    private void OnEnable()
    {
        if (cercaVolumiOnEnable) CercaVolumi();
    }
    private void LateUpdate()
    {
        // OneShot
        for (int i = listaOneShot.Count - 1; i >= 0; i--)
        {
            OneShotShake oneShot = listaOneShot[i];
            if (oneShot.inseritoInListaOneShot == false) continue;

            // Example: tempo 0.15 at a steady 60 fps (deltaTime about 0.0167) reaches zero around
            // the ninth frame, and the one-shot is removed then.
            oneShot.tempo -= Time.deltaTime;
            if (oneShot.tempo <= 0) RimuoviOneShot(oneShot);
        }
    
        // Ricerca
        if (usaVolumi == false) return; 
    
        if (metodoRicercaVolumi == TipoRicercaVolumi.Continua)
        {
            timerAggiornamentoRicercaVolumi -= Time.deltaTime;
    
            if (timerAggiornamentoRicercaVolumi <= 0)
            {
                CercaVolumi();
                timerAggiornamentoRicercaVolumi = frequenzaAggiornamentoRicercaVolumi;
            }
        }
    }

    public void Attiva() => attivo = true;
    public void Disattiva() => attivo = false;
    public void Shake() => OneShot();

    #region AGGIUNGI RIMUOVI ONESHOT
    public void OneShot(OneShotShake oneShot)
    { 
        AggiungiOneShot(oneShot);
    }
    public void OneShot(float intensita = .5f, float tempo = .15f, AnimationCurve curva = null)
    { 
        OneShotShake oneShot = new OneShotShake(intensita, tempo, curva); 
        AggiungiOneShot(oneShot);
    }
    private void AggiungiOneShot(OneShotShake oneShot)
    {
        // A one-shot already in the list is ignored outright, so it is neither restarted nor
        // counted down twice.
        if (listaOneShot.Contains(oneShot)) return;

        // Ratio of the one-shot's strength to this component's: with intensita 0.2 and a one-shot
        // of 0.5, the one-shot receives 2.5. The local hides the field of the same name.
        float parametro = parametro = (oneShot.intensita / intensita);
        oneShot.OneShot(parametro);

        listaOneShot.Add(oneShot);
        oneShot.inseritoInListaOneShot = true;
    }
    private void RimuoviOneShot(OneShotShake oneShot)
    { 
        if (listaOneShot.Contains(oneShot) == false) return;
    
        listaOneShot.Remove(oneShot);
        oneShot.inseritoInListaOneShot = false;
    }
    #endregion





    // Genera la posizione Random usata per il movimento verso di essa
    private void GeneraPosizioneRandom()
    {
        float x = Random.Range(-1f, 1f);
        float y = Random.Range(-1f, 1f);
        timer = 0f;
    }

    #region VOLUMI
    public void CercaVolumi()
    {
        // The overload with true also returns components on inactive objects, which is the
        // costlier search. Either branch replaces the whole list, dropping registered volumes the
        // search does not find.
        if (prendiAncheVolumiInattivi) {
            listaVolumi = FindObjectsOfType<VolumeShaker>(true).ToList();
        }
        else
        {
            listaVolumi = FindObjectsOfType<VolumeShaker>().ToList();
        }
    }
    /// <summary>
    /// Adjusts the list without a scene search. A duplicate registration or the removal of an
    /// unknown volume does nothing.
    /// </summary>
    public void RegistraVolume(VolumeShaker volume)
    { 
        if (listaVolumi.Contains(volume)) return;

        listaVolumi.Add(volume); 
    }
    public void UnregistraVolume(VolumeShaker volume)
    { 
        if (listaVolumi.Contains(volume) == false) return;

        listaVolumi.Remove(volume);
    }
    #endregion





    #region INSPECTOR
    /// <summary>
    /// Goes through the same path as runtime one-shots, so a test shake that is still running is
    /// not restarted.
    /// </summary>
    private void OneShotInspector() { OneShot(oneShotTest); }

    private void OnValidate()
    {
        if (cercaVolumiOnEnable && metodoRicercaVolumi == TipoRicercaVolumi.Continua) cercaVolumiOnEnable = false;
    }

    private void Reset()
    {
        if (TryGetComponent(out RectTransform _rt))
        {
            rectTransform = _rt;
            isUI = true;
        }
    }
    #endregion





    /// <summary>
    /// Manuale depends on explicit CercaVolumi calls or edits to listaVolumi, and Continua on the
    /// timed search in LateUpdate. Observer has no branch in this class.
    /// </summary>
    public enum TipoRicercaVolumi
    {
        Manuale,
        Continua,
        Observer,
    }
}
