/*
 * Defines a spherical shake volume with a radius, peak intensity and falloff curve, and announces
 * itself to shakers through the EventoRegisterShaker and EventoUnregisterShaker singletons. Each
 * lifecycle hook registers or unregisters only when mandaEventiObserver is on and the chosen
 * timing matches that hook; Manuale leaves both to the public methods or the inspector buttons. A
 * wire sphere of the radius can be drawn always, only when selected, or never. DelayedEffect
 * spawns a prefab once, delay seconds after its Start.
 */
using NaughtyAttributes;
using UnityEngine;
using static UnityEngine.ParticleSystem;

public class VolumeShaker:MonoBehaviour
{
    [Tooltip("Se FALSE non influisce")]
    public bool attivo;
    [Tooltip("Quanto aumenta l'intensità dello shaker nel punto massimo della curva?")]
    [Range(0,1)]
    public float intensitaAlCentro;
    [Tooltip("La curva di decadimento dell'intensità")]
    public AnimationCurve curvaFalloff;
    [Tooltip("Il raggio dell'azione del volume")]
    public float raggio;

    [Header("Observer")]
    [Tooltip("Se TRUE cerca i Shaker nella scena e si registra volume nella lista")]
    public bool mandaEventiObserver;

    /// <summary>
    /// Only the chosen timing registers: OnEnable registers again on every re-enable, while OnAwake
    /// and OnStart register once per object.
    /// </summary>
    [Tooltip("Quando mandare la notifica agli Shaker")]
    [EnableIf(nameof(mandaEventiObserver), false)]
    public TipoNotificaRegister notificaRegister;
    /// <summary>
    /// With OnEnable registration, OnDisable unregistration matches each enable with a disable;
    /// OnDestroy unregisters once, when the object goes away.
    /// </summary>
    [Tooltip("Quando mandare la notifica agli Shaker")]
    [EnableIf(nameof(mandaEventiObserver), false)]
    public TipoNotificaUnregister notificaUnregister;

    [Header("Debug")]
    public TipoGizmos disegnaGizmo;

    /// <summary>
    /// Inspector buttons that call RegistraVolume and UnregistraVolume by name; their EnableIf
    /// refers to IsPlaying, which reads Application.isPlaying.
    /// </summary>
    [SerializeField]
    [ButtonInspector("RegistraVolume", null, 0f, 1f, 1.25f, false, false, false)]
    [EnableIf(nameof(IsPlaying), false)]
    private bool inspector_bottone_62;

    [SerializeField]
    [ButtonInspector("UnregistraVolume", null, 0f, 1f, 1.25f, false, false, false)]
    [EnableIf(nameof(IsPlaying), false)]
    private bool inspector_bottone_61;

    //--------------------------------------------------------

    public enum TipoGizmos
    {
        Mai, Sempre, SoloSelected
    }

    public enum TipoNotificaRegister
    {
        OnStart, OnEnable, OnAwake, Manuale
    }

    public enum TipoNotificaUnregister
    {
        OnDestroy, OnDisable, Manuale
    }

    //--------------------------------------------------------

    public bool IsRegisterOnStart()
    {
        return notificaRegister == TipoNotificaRegister.OnStart;
    }

    public bool IsRegisterOnAwake()
    {
        return notificaRegister == TipoNotificaRegister.OnAwake;
    }

    public bool IsRegisterOnEnable()
    {
        return notificaRegister == TipoNotificaRegister.OnEnable;
    }

    public bool IsRegisterManuale()
    {
        return notificaRegister == TipoNotificaRegister.Manuale;
    }

    public bool IsUnregisterOnDisable()
    {
        return notificaUnregister == TipoNotificaUnregister.OnDisable;
    }

    public bool IsUnregisterOnDestroy()
    {
        return notificaUnregister == TipoNotificaUnregister.OnDestroy;
    }

    public bool IsUnregisterManuale()
    {
        return notificaUnregister == TipoNotificaUnregister.Manuale;
    }

    private bool IsPlaying()
    {
        return Application.isPlaying;
    }

    //--------------------------------------------------------

    private void Awake()
    {
        // Each hook checks the master flag and its own timing, so at most one of Awake, Start or
        // OnEnable registers for a given setting.
        if (mandaEventiObserver && IsRegisterOnAwake())
            RegistraVolume();
    }

    private void Start()
    {
        if (mandaEventiObserver && IsRegisterOnStart())
            RegistraVolume();
    }

    private void OnEnable()
    {
        if (mandaEventiObserver && IsRegisterOnEnable())
            RegistraVolume();
    }

    private void OnDisable()
    {
        if (mandaEventiObserver && IsUnregisterOnDisable())
            UnregistraVolume();
    }

    private void OnDestroy()
    {
        if (mandaEventiObserver && IsUnregisterOnDestroy())
            UnregistraVolume();
    }

    public void RegistraVolume()
    {
        // Passes this component to whatever listens on the shared register event; a null instanza
        // at call time throws.
        EventoRegisterShaker.instanza.Invoke(this);
    }

    public void UnregistraVolume()
    {
        EventoUnregisterShaker.instanza.Invoke(this);
    }

    private void OnDrawGizmos()
    {
        if (disegnaGizmo == TipoGizmos.Sempre)
            DisegnaGizmo();
    }

    private void OnDrawGizmosSelected()
    {
        // Returning early unless the mode is SoloSelected keeps Sempre from drawing twice while
        // selected, since OnDrawGizmos already draws it.
        if (disegnaGizmo != TipoGizmos.SoloSelected)
            return;

        DisegnaGizmo();
    }

    private void DisegnaGizmo()
    {
        // Drawn with the current Gizmos colour at the world position; raggio is used as it stands,
        // without the transform's scale.
        Gizmos.DrawWireSphere(transform.position, raggio);
    }
}

public class DelayedEffect : MonoBehaviour
{
    public float delay;
    public GameObject effectPrefab;

    void Start()
    {
        // Invoke finds the method by name and calls it after delay seconds.
        Invoke("ActivateEffect", delay);
    }

    void ActivateEffect()
    {
        // Uses the transform's position and rotation at the moment the call fires, not at Start,
        // and leaves the instance without a parent.
        Instantiate(effectPrefab, transform.position, transform.rotation);
    }
}
