using UnityEngine;
using System.IO;
using WWW_Crypto;
using System;

[Obsolete("Use CalveNor.Shared.Models.ModelBase instead")]
public static class SaveManager
{
    public static string cartellaSalvataggio;
    public static string estensione;
    private static string percorso;
    private static bool inizializzato = false;


    /// <summary>
    /// Da chiamare prima di utilizzare gli altri metodi
    /// </summary>
    /// <param name="percorsoSalvataggio">Dove vuoi salvare -> AppDataLocal, LocalLow, Documents, Personalizzato</param>
    /// <param name="percorsoManuale">Utile solo se hai scelto TipoPercorsoSalvataggio.Manuale</param>
    public static void Inizializza(TipoPercorsoSalvataggio percorsoSalvataggio = TipoPercorsoSalvataggio.Automatico, string percorsoManuale = null)
    {
        if (!inizializzato)
        {
            //Percorso di salvataggio
            string _percorso = "";

            if (percorsoSalvataggio == TipoPercorsoSalvataggio.Automatico)
            {
                #if UNITY_EDITOR
                percorsoSalvataggio = TipoPercorsoSalvataggio.AppDataLocal;
                #elif UNITY_ANDROID
                    percorsoSalvataggio = TipoPercorsoSalvataggio.AppDataLocal;
                #elif UNITY_IOS
                    percorsoSalvataggio = TipoPercorsoSalvataggio.AppDataLocal;
                #else
                    percorsoSalvataggio = TipoPercorsoSalvataggio.AppDataLocal;
                #endif
            }

            // Determina il percorso in base al valore dell'enum
            switch (percorsoSalvataggio)
            {
                case TipoPercorsoSalvataggio.AppDataLocal: _percorso = Application.persistentDataPath; break;
                case TipoPercorsoSalvataggio.LocalLow: _percorso = Application.temporaryCachePath; break;
                case TipoPercorsoSalvataggio.Documents: _percorso = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); break;
                case TipoPercorsoSalvataggio.Manuale: _percorso = percorsoManuale; break;
                default: Debug.Log("Non so su quale cartella puntare in PrendiPercorsoSalvataggio(): '" + percorsoSalvataggio + "'"); break;
            }

            cartellaSalvataggio = Path.Combine(_percorso, cartellaSalvataggio);
            inizializzato = true;
        }
    }


    // Ottiene il percorso dove salvare i file
    public static string PrendiPercorsoSalvataggio()
    {
        if (!inizializzato)
        {
            Debug.LogWarning($"{nameof(SaveManager)} non inizializzato! Usa SaveManager.Inizializza() se vuoi cambiare tipo di salvataggio, devi caricare un oggetto o salvare qualcosa; altrimenti la prima volta che usi un metodo di salvataggio verrà chiamata in automatico");
            Inizializza();
        }

        return cartellaSalvataggio;
    }

    #region Metodi pubblici
    public static string Salva<T>(string chiave, T valore, bool valoreCriptato = true, bool nomeFileCriptato = false)
    {
        // Inizializza il percorso dove salvare il file (nel caso qualcuno si è scordato di chiamare Initialize() come faccio io tutte le volte)
        // questo dovrebbe farmi evitare di avere più di una cartella CalveNor in AppData
        Inizializza();

        try
        {
            // Serializzo il 'valore' e lo salvo in 'stringheDaSalvare'
            string stringheDaSalvare;

            if (typeof(T) == typeof(Texture2D))
                stringheDaSalvare = WWW_Scripts.PrendiStringaDaTexture((Texture2D)(object)valore);
            else
                stringheDaSalvare = JsonUtility.ToJson(valore);

            // Cripto la stringa da salvare
            if (valoreCriptato)
                stringheDaSalvare = Crypto.Encrypt(stringheDaSalvare);

            // Controllo se devo criptare anche la chiaveSalvataggio
            if (nomeFileCriptato)
                chiave = Crypto.Encrypt(chiave);

            Directory.CreateDirectory(cartellaSalvataggio);
            File.WriteAllText(Path.Combine(cartellaSalvataggio, chiave + estensione), stringheDaSalvare);

            return chiave;
        }
        catch (IOException ex)
        {
            Debug.LogError("Errore durante il salvataggio del file: " + ex.Message);
            return "";
        }
    }

    public static T Carica<T>(string chiave, bool valoreCriptato = true, bool nomeFileCriptato = false)
    {
        // Inizializza il percorso dove salvare il file (nel caso qualcuno si è scordato di chiamare Initialize() come faccio io tutte le volte)
        // questo dovrebbe farmi evitare di avere più di una cartella CalveNor in AppData
        Inizializza();

        string _file = (nomeFileCriptato ? Crypto.Encrypt(chiave) : chiave) + estensione;

        if (!File.Exists(Path.Combine(cartellaSalvataggio, _file)))
        {
            #if UNITY_EDITOR
            Debug.LogWarning($"{nameof(SaveManager)} -> non ho trovato la risorsa '" + chiave + estensione + "' su cui stai puntando: provo a creare la risorsa vuota in automatico");
            #endif

            return default;
        }

        try
        {
            // Salvo su 'textCriptato' il path del file
            string textCriptato = File.ReadAllText(Path.Combine(cartellaSalvataggio, _file));
            // Controllo se il file è davvero stato criptato per poter evitare di decriptare un file che non era mai stato criptato
            string textDecriptato = valoreCriptato ? Crypto.Decrypt(textCriptato) : textCriptato;


            // Torno il tipo 'T'
            if (typeof(T) == typeof(Texture2D))
                return (T)(object)WWW_Crypto.WWW_Scripts.PrendiTextureDaStringa(textDecriptato);

            return JsonUtility.FromJson<T>(textDecriptato);
        }
        catch (IOException ex)
        {
            Debug.LogError("Errore durante il caricamento del file: " + ex.Message);
            return default;
        }
    }

    public static bool Esiste(string chiave, bool criptato = false)
    {
        Inizializza();

        return File.Exists(Path.Combine(cartellaSalvataggio, (criptato ? Crypto.Encrypt(chiave) : chiave) + estensione));
    }

    public static bool Cancella(string chiave, bool nomeFileCriptato = false)
    {
        Inizializza();

        string _path = Path.Combine(cartellaSalvataggio, (nomeFileCriptato ? Crypto.Encrypt(chiave) : chiave) + estensione);
        if (File.Exists(_path))
        {
            File.Delete(_path);
            return true;
        }

        return false;
    }

    public static void CancellaTutto()
    {
        string _path = GetDataPath();

        if (Directory.Exists(_path))
        {
            Directory.Delete(_path, true);
            return;
        }
        if (File.Exists(_path))
        {
            File.Delete(_path);
            return;
        }

        Debug.Log("Non ho trovato " + _path + " quindi non ho cancellato niente");
    }
    #endregion

    #region Percorsi
    public static string GetDataPath()
    {
        return PrendiPercorsoSalvataggio();
    }
    #endregion
}
