using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DownloadCounter : MonoBehaviour {
    [Header("Metti l'URL del gioco")]

    public string urlFilePHP;
    public float delay;

    private NetworkManager networkManager;

    /// <summary>
    /// The post runs once per start, and the wait after sending delays nothing that follows.
    /// </summary>
    IEnumerator Start ()
    {
        // create form to post
        WWWForm postForm = new WWWForm();
        postForm.AddField("header", "Downloaded!");

        // urlFilePHP is posted to; this fixed address is used only when it is empty.
        string urlGetDownload = string.IsNullOrEmpty(urlFilePHP) ? "https://cdn.example/games/download.php" : urlFilePHP;

        networkManager = new NetworkManager();
        networkManager.SendWWW(urlGetDownload, postForm, NuovoUtente);

        yield return new WaitForSeconds(delay);
    }

    private void NuovoUtente()
    {

    }

    private void aha()
    {

    }
}
