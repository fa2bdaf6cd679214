/*
 * Fetches a text value from urlValoreDaScaricare through the shared NetworkManager and forwards
 * the received string to callbackSuccesso, or the failure string to callbackFallimento. A request
 * can start on Start, on every OnEnable, or from the inspector button. With both flags set, the
 * first activation sends two requests, since Unity runs OnEnable before Start.
 */
using UnityEngine;

/// <summary>
/// Scarica un valore da Internet aprendo un TXT PHP....
/// </summary>
public class ScaricaValoreInternet : MonoBehaviour
{

    #region VARIABILI
    [Tooltip("Il file TXT/PHP...da cui scaricare il valore")]
    public string urlValoreDaScaricare;
    [Tooltip("Scarica il valore OnStart")]
    public bool onStart;
    [Tooltip("Scarica il valore OnEnable")]
    public bool onEnable;
    public UnityEventStringa callbackSuccesso;
    public UnityEventStringa callbackFallimento;

    [SerializeField]
    [ButtonInspector("ScaricaValore",null,1.25f)]
    bool inspector_bottone_14;
    NetworkManager networkManager;
    #endregion


    #region EVENTI
    void Start()
    {
        OnStart();
    }

    void OnStart()
    {
        if(onStart)
            ScaricaValore();
    }

    void OnEnable()
    {
        if(onEnable)
            ScaricaValore();
    }
    #endregion


    #region METODI
    public void ScaricaValore()
    {
        // Looked up again on every request rather than cached in Start.
        networkManager=NetworkManager.GetNetworkManager;
        networkManager.PrendiInStringaDaURLExternal(urlValoreDaScaricare,(stringa)=>{
            callbackSuccesso.Invoke(stringa);
        },(s)=>{
            callbackFallimento.Invoke(s);
        });
    }
    #endregion
}
