/*
 * Shows a video on a RawImage, with a thumbnail shown before playback, and starts playback through
 * one coroutine that coroutinePlay guards. Unless onStart is set or an earlier play has finished,
 * playback first waits for the NetworkManager connectivity check, and on failure it hands off to
 * an HTMLCanvas in the scene. Enabling subscribes to the Wi-Fi connection event so a start that
 * did not play can be tried again, and disabling unsubscribes and stops any pending play.
 */
using System;
using System.Collections;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoStreaming:MonoBehaviour
{
    [Header("Impostazioni")]
    public bool onStart;

    public bool usaAudio;
    [OnValueChanged("ApplicaThumbnail")]
    public Texture thumbnail;
    [Tooltip("Il tempo massimo per connettersi al mio sito")]
    public int timeOutRichiestaConnessione;
    [Tooltip("Utile per evitare frame bianchi all'inizio")]
    public float delay;

    [EnableIf("usaAudio", false)]
    public AudioSource audioSource;

    public UnityEvent eventoOnPlay;

    [Header("References")]
    public RawImage rawImage;
    public RawImage thumbnailRawImage;
    public VideoPlayer videoPlayer;

    [ButtonInspector("Play", null, 0f, 1f, 1.25f, false, false, false)]
    [EnableInPlayMode(true)]
    [SerializeField]
    private bool inspector_bottone_29;

    [ReadOnly]
    public bool inizializzato;
    /// <summary>
    /// Non-null while PlayVideo runs up to the end of its delay; Play uses it to ignore calls while
    /// one is pending.
    /// </summary>
    private Coroutine coroutinePlay;

    private NetworkManager networkManager;

    /// <summary>
    /// True only while the connectivity check is awaited; OnConnessioneWIFI reads it so a Wi-Fi
    /// event cannot start a second play during the check.
    /// </summary>
    [ReadOnly]
    [SerializeField]
    private bool isInizializzando;

    private void Start()
    {
        networkManager = NetworkManager.instanza;
    }

    public void Play(Action callback = null)
    {
        if(coroutinePlay != null)
            return;

        coroutinePlay = StartCoroutine(PlayVideo(callback));
    }

    private IEnumerator PlayVideo(Action callback = null)
    {
            // The video surface is shown and the thumbnail hidden before any waiting.
            rawImage.gameObject.SetActive(true);
            thumbnailRawImage.gameObject.SetActive(false);
        if(onStart)
            videoPlayer.Play();
        else if(!inizializzato){
            isInizializzando = true;
            bool result = false;
            // The lambda stores the success flag in the local result, which is read once the
            // yielded check completes; timeOutRichiestaConnessione is passed through as its time
            // limit.
            yield return networkManager.CheckConnessioneInternet((success) => result = success,timeOutRichiestaConnessione);
            if(result)
                videoPlayer.Play();
            else{
                // FindObjectOfType searches the scene; if no HTMLCanvas exists, this branch does
                // nothing more.
                HTMLCanvas html = GameObject.FindObjectOfType<HTMLCanvas>();
                if(html){
                    html.AddManualClipByUrlOnEnd();
                }
            }
        }else
            videoPlayer.Play();

        isInizializzando = false;
        // All branches reach this step: the video is paused, held for delay seconds, then resumed.
        // With delay 0.5, the first visible frames come half a second after the coroutine gets
        // here.
        videoPlayer.Pause();
        yield return new WaitForSeconds(delay);

        // Cleared before the final play so a later Play call can start a new coroutine.
        coroutinePlay = null;

        thumbnailRawImage.gameObject.SetActive(false);
        videoPlayer.Play();
        eventoOnPlay?.Invoke();
        // Once this is set, later plays skip the connectivity check and go straight to
        // videoPlayer.Play.
        inizializzato = true;

        callback?.Invoke();
    }

    private void OnEnable()
    {
        try{
            NetworkManager networkManager = NetworkManager.instanza;
            if(networkManager != null){
                // Unregistering before registering keeps the handler from being added twice across
                // repeated enables; any exception from the singleton is swallowed.
                networkManager.eventoConnessioneWIFI.UnregistraRimuoviDaLista(OnConnessioneWIFI);
                networkManager.eventoConnessioneWIFI.RegistraInLista(OnConnessioneWIFI);
            }
        }catch{

        }
        if (onStart)
            Play();
        else
            ApplicaThumbnail();
    }

    private void OnDisable()
    {
        try{
            NetworkManager networkManager = NetworkManager.instanza;
            if(networkManager != null)
                networkManager.eventoConnessioneWIFI.UnregistraRimuoviDaLista(OnConnessioneWIFI);
        }catch{

        }
        // Stopping mid-wait would leave isInizializzando set, so it is reset below; clearing
        // coroutinePlay lets the next enable play again.
        if(coroutinePlay != null){
            StopCoroutine(coroutinePlay);
            coroutinePlay = null;
        }
        isInizializzando = false;
    }

    private void Reset()
    {
        rawImage = GetComponent<RawImage>();
    }

    public void ApplicaThumbnail(Texture thumbnail = null)
    {
        if(thumbnailRawImage)
            thumbnailRawImage.texture = thumbnail != null ? thumbnail : this.thumbnail;
    }

    private void OnConnessioneWIFI()
    {
        // Plays again on a Wi-Fi event only if nothing is playing and no connectivity check is in
        // progress.
        if (!videoPlayer.isPlaying && !isInizializzando)
            Play();
    }
}
