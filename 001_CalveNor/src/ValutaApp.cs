using System;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;

/// <summary>
/// Gestione "Valuta la nostra App" con popup UI.
/// Controlla le accensioni e i giorni, se entri nei parametri di gestione ti fa vedere una finestra modale di questo tipo:
/// "Vuoi valutare la nostra app?"
/// "SI"
/// "NO"
/// "PIÃ™ TARDI"
/// Se vieni reindirizzato allo store
/// Se richiedi più tardi viene conteggiato come "primo giorno di utilizzo" e riparte tutto da capo
/// </summary>
public partial class ValutaApp : Singleton<ValutaApp>
{
    [Header("1. Scrivi i link degli store e la mail")]
    [Tooltip("Link market iOS")] public string linkAppStoreIOS = "itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID?action=write-review";
    [Tooltip("Link market Android")] public string linkPlayStoreAndroid = "market://details?id=com.peltavio.ciaciabalon";

    [Tooltip("Mail per valutazioni basse")] public ParametriMail parametriMail = new ParametriMail();
    [System.Serializable]
    public class ParametriMail {
        public string mail = "info@peltavio.com";
        public string oggetto = "Feedback {0} {1}";
        public string messaggio = "Ai Tempi! ðŸ˜€ \n"+
            "ho provato l'App {0} e mi piace.\n"+
            "Forse andrebbe migliorata così e cosà...\n\n" +
            "Riferimenti tecnici:\n" +
                        "device id: {2}\n" +
                        "app id: {3}\n" +
                        "data utilizzo: {4}\n" +
                        "Platform: {5}\n";
    }

    [Header("2. Sistema le opzioni")]
    [Tooltip("Accensioni necessarie per richiedere una valutazione")] public int accensioniNecessarie = 5;
    [Tooltip("Giorni reali necessari per chiedere una valutazione")] public int giorniNecessari = 3;

    [Header("3. Collega la finestra di valutazione UI")]
    [Tooltip("Finestra di valutazione UI")] public GameObject finestraValutazione;

    [Space]
    [ButtonInspector("MostraPrompt", null, 0f, 1f, 1.25f, false, false, false)]
    [SerializeField]
    private bool inspector_bottone_54;

    [ButtonInspector("CancellaSalvataggio", null, 0f, 1f, 1.25f, false, false, false)]
    [SerializeField]
    private bool inspector_bottone_s54;

    private int accensioni = 0;
    private long dataPrimoAccesso = 0;
    private bool promptMostratoInQuestaSessione = false;

    internal bool shouldShow => !promptMostratoInQuestaSessione && (accensioni >= accensioniNecessarie && (DateTime.Now.ToFileTimeUtc() >= dataPrimoAccesso));

    void Start()
    {
        // Prova il prompt
        if (shouldShow)
        {
            MostraPrompt();
        }
    }

    void ApriMarket()
    {
        PlayerPrefs.SetInt(KEY_ALREADY_RATED, 1);
#if UNITY_IOS
        Application.OpenURL(linkAppStoreIOS);
#elif UNITY_ANDROID
        Application.OpenURL(linkPlayStoreAndroid);
#endif
    }

    public bool ChiediValutazione() {
#if UNITY_IOS
        if (UnityEngine.iOS.Device.RequestStoreReview()) {
            // La review è stata aperta correttamente
            PlayerPrefs.SetInt(KEY_ALREADY_RATED, 1);
            return true;
        } else {
            // Se non riesce, apre la schermata normale delle recensioni
            ApriMarket();
            return true;
        }
#else
        ApriMarket();
        return true;
#endif
    }

    public void ValutaYes() {
        this.ChiediValutazione();
    }

    public void ValutaNo() {
        DebugOverlayController.DebugMessage(SistemaMessWindow.systemMess, 1, 4, "------ ValutaNo", 1, true);
        string appName = Application.productName;
        string appVersion = Application.version;
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        string platform = Application.platform.ToString();
        string dataAttuale = DateTime.Now.ToString();
        string oggetto = this.parametriMail.oggetto.Replace("{0}", appName).Replace("{1}", platform);
        string messaggio = this.parametriMail.messaggio.Replace("{0}", appName).Replace("{1}", appVersion).Replace("{2}", deviceId).Replace("{3}", deviceId).Replace("{4}", dataAttuale).Replace("{5}", platform);

        string urlMail = $"mailto:{this.parametriMail.mail}?subject={UnityWebRequest.EscapeURL(oggetto)}&body={UnityWebRequest.EscapeURL(messaggio)}";
        Application.OpenURL(urlMail);

        // chiudi finestra valutazione
        finestraValutazione.Scompari();
        promptMostratoInQuestaSessione = true;
        PlayerPrefs.SetInt(KEY_ALREADY_RATED, 1);
        PlayerPrefs.Save();

    }

    public void ValutaDopo() {
        DebugOverlayController.DebugMessage(SistemaMessWindow.systemMess, 1, 4, "------ ValutaDopo", 1, true);
        accensioni = 1;
        dataPrimoAccesso = DateTime.Now.AddDays(giorniNecessari).ToFileTimeUtc();
        PlayerPrefs.SetString(KEY_PRIMO_ACCESSO, dataPrimoAccesso.ToString());
        promptMostratoInQuestaSessione = true;
        PlayerPrefs.SetInt(KEY_ACCENSIONI, accensioni);
        PlayerPrefs.Save();

        // chiudi finestra valutazione
        if (finestraValutazione != null) {
            finestraValutazione.Scompari();
        }
    }

    public void SpedisciMail() {
        DebugOverlayController.DebugMessage(SistemaMessWindow.systemMess, 1, 4, "------ SpedisciMail", 1, true);
        string appName = Application.productName;
        string appVersion = Application.version;
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        string platform = Application.platform.ToString();
        string dataAttuale = DateTime.Now.ToString();
        string oggetto = this.parametriMail.oggetto.Replace("{0}", appName).Replace("{1}", platform);
        string messaggio = this.parametriMail.messaggio.Replace("{0}", appName).Replace("{1}", appVersion).Replace("{2}", deviceId).Replace("{3}", deviceId).Replace("{4}", dataAttuale).Replace("{5}", platform);

        string urlMail = $"mailto:{this.parametriMail.mail}?subject={UnityWebRequest.EscapeURL(oggetto)}&body={UnityWebRequest.EscapeURL(messaggio)}";
        Application.OpenURL(urlMail);

        if (this.finestraValutazione != null)
            this.finestraValutazione.Scompari();

        promptMostratoInQuestaSessione = true;
        PlayerPrefs.SetInt(KEY_ALREADY_RATED, 1);
        PlayerPrefs.Save();
    }

    private void MostraPrompt() {
        if (this.finestraValutazione != null) {
            this.finestraValutazione.Appari();
        }
    }
    private void CancellaSalvataggio() {
        accensioni = 0;
        promptMostratoInQuestaSessione = false;
        dataPrimoAccesso = 0;
        string KEY_ACCENSIONI = "NumeroAccensioniApp_";
        string KEY_PRIMO_ACCESSO = "PrimoAccessoApp_";

        PlayerPrefs.SetInt(KEY_ACCENSIONI, accensioni);
        PlayerPrefs.SetString(KEY_PRIMO_ACCESSO, dataPrimoAccesso.ToString());
        PlayerPrefs.Save();
    }

    #region "Eventi applicazione"

    private void akt() {
        this.finestraValutazione.InvocaSchermata(0);
        this.finestraValutazione.GetComponent<TransizioneDefinita>().TerminaMusica();
        Invoke(nameof(f_quitApplication), .1f);
    }
    private void aku() {
        this.finestraValutazione.InvocaSchermata(1);
        this.finestraValutazione.GetComponent<TransizioneDefinita>().TerminaMusica();
        Invoke(nameof(f_quitApplication), .1f);
    }
    private void akv() {
        this.finestraValutazione.Appari();
        Invoke(nameof(f_quitApplication), 5f);
    }
    #endregion
}
