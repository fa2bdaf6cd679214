using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Owns a single AudioSource; every transport action runs as one coroutine in coroutineMultimedia,
/// so starting a new action stops the previous one.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicManager : SingletonIstanziabile<MusicManager>
{
    /// <summary>
    /// Questo è il canale della traccia
    /// </summary>
    [Tooltip("Questo è il canale della traccia")]
    public AudioSource audioSource;
    [Header("Controllo")]
    [ReadOnly][SerializeField] public float volumeMassimo;
    [Header("Debug")]
    public Debug debug;
    [Serializable]
    public class Debug
    {
        public string nomeTraccia;
        public string nomeTracciaSuccessiva;
        public float durataTransizione;
        [Range(0, 1)] public float volumeDaImpostare;
    }

    #region MethodeButtonAttribute
    [EnableInPlayMode]
    [SerializeField]
    [ButtonInspector("PlayInspector")]
    bool inspector_bottone_17;
    void PlayInspector()
    {
        Play(debug.nomeTraccia);
    }

    [EnableInPlayMode]
    [SerializeField]
    [ButtonInspector("StopInspector")]
    bool inwqespector_bottone_17;
    void StopInspector()
    {
        Stop();
    }

    [EnableInPlayMode]
    [SerializeField]
    [ButtonInspector("PausaInspector")]
    bool i1nspector_bottone_17;
    void PausaInspector()
    {
        Pausa();
    }

    [EnableInPlayMode]
    [SerializeField]
    [ButtonInspector("RiprendiInspector")]
    bool i1nspector_botstone_17;
    void RiprendiInspector()
    {
        Riprendi();
    }

    [EnableInPlayMode]
    [SerializeField]
    [ButtonInspector("CambiaTracciaInspector")]
    bool ias1nspector_botstone_17;
    void CambiaTracciaInspector()
    {
        CambiaTraccia(debug.nomeTracciaSuccessiva);
    }

    [EnableInPlayMode]
    [SerializeField]
    [ButtonInspector("ImpostaVolumeMassimoInspector")]
    bool i1nspecator_botstone_17;
    void ImpostaVolumeMassimoInspector()
    {
        ImpostaVolumeMassimo(debug.volumeDaImpostare, debug.durataTransizione);
    }

    #endregion

    [ReadOnly][SerializeField] public bool isPaused;
    [ReadOnly][SerializeField] public bool isPlaying;
    ResourceRequest richiestaCaricamentoRisorsa;
    /// <summary>
    /// Guard shared by Play, Pausa, Riprendi and CambiaTraccia: while true, any further call is
    /// logged and ignored. Each coroutine must clear it when its action is done (Play's once the
    /// track plays), or every later action stays blocked.
    /// </summary>
    [ReadOnly] public bool isAzioneInCorso;

    // Coroutine
    Coroutine coroutineMultimedia;
    /// <summary>
    /// Kept apart from coroutineMultimedia so that a volume ramp and a transport action can run at
    /// the same time without stopping each other.
    /// </summary>
    Coroutine coroutineVolume;

    public override void Awake()
    {
        base.Awake();
    }

    #region Controllo Volume
    /// <summary>
    /// Calling again cancels a ramp still in progress; the new ramp starts from whatever value the
    /// old one had reached.
    /// </summary>
    public void ImpostaVolumeMassimo(float volume, float durataTransizione=0, Action callbackCompletata = null)
    {
        if(coroutineVolume!= null) StopCoroutine(coroutineVolume);
        coroutineVolume = StartCoroutine(ImpostaVolumeMassimoCoroutine(volume, durataTransizione, callbackCompletata));
    }
    IEnumerator ImpostaVolumeMassimoCoroutine(float volume, float durataTransizione = 0, Action callbackCompletata = null)
    {
        if (durataTransizione <= 0)
        {
            volumeMassimo = volume;
        }
        else
        {
            float tempo = 0;
            // The lerp always starts from the current value, so the ramp eases out and does not
            // move in a straight line. With duration 1 and frames of 0.25, the gap shrinks by 25%,
            // then 50% of what remains, and so on.
            while (tempo < durataTransizione)
            {
                tempo += Time.deltaTime;
                yield return new WaitForEndOfFrame();
                volumeMassimo = Mathf.Lerp(volumeMassimo, volume, Mathf.Clamp01(tempo / durataTransizione));
            }
        }

        // Sets the exact target at the end, since the last lerp step can stop just short of it.
        volumeMassimo = volume;
        callbackCompletata?.Invoke();
    }
    #endregion

    #region Trasporto base
    /// <summary>
    /// Ferma la musica con un fadeOut.
    /// Se il parametro durata è 0, viene effettuato uno stop immediato.
    /// Si può settare un chieda al garbage collector se è possibile nel fadeOut (se durata >30)
    /// </summary>
    /// <param name="durataFadeOut"></param>
    /// <param name="chiamaGarbageCollector"></param>
    public void Stop(float durataFadeOut = 0, bool chiamaGarbageCollector = false, Action callbackCompletata = null)
    {
        FermaCoroutineMultimedia();
        // An action stopped halfway can no longer clear its guard.
        isAzioneInCorso = false;

        coroutineMultimedia = StartCoroutine(StopCoroutine(durataFadeOut, chiamaGarbageCollector, callbackCompletata));
    }
    IEnumerator StopCoroutine(float durataFadeOut = 0, bool chiamaGarbageCollector = false, Action callbackCompletata = null)
    {
        // Chiamo il garbage collector
        if (chiamaGarbageCollector) GC.Collect();

        // Fermo immediatamente la musica
        if (durataFadeOut == 0) yield return StartCoroutine(StopGenericCoroutine());

        // Faccio il fade out
        else
        {
            float tempo = 0;
            float volumeIniziale = audioSource.volume;
            // Ends early if the volume is already 0. Each step scales the volume captured at the
            // start, so the fade is linear in time.
            while (tempo < durataFadeOut && audioSource.volume != 0)
            {
                // Setto il volume
                audioSource.volume = Mathf.Lerp(0, volumeIniziale, 1 - tempo / durataFadeOut);

                // Continua lo stop dopo
                yield return new WaitForSeconds(Time.deltaTime);

                // Aumenta il tempo
                tempo += Time.deltaTime;
            }

            yield return StartCoroutine(StopGenericCoroutine());
        }

        // The callback runs only when the stop ends normally; if another action stops this
        // coroutine first, it is never called.
        callbackCompletata?.Invoke();
    }
    IEnumerator StopGenericCoroutine(float durataFadeOut = 0, bool chiamaGarbageCollector = false)
    {
        // Waits one frame before touching the source. Each reset step also waits a frame after it
        // is applied.
        yield return null;

        // Chiamo il garbage collector
        if (chiamaGarbageCollector) GC.Collect();

        // Metto il volume a zero
        if (audioSource.volume != 0)
        {
            audioSource.volume = 0;
            yield return new WaitForEndOfFrame();
        }

        // Metto il time a 0
        if (audioSource.time != 0)
        {
            audioSource.time = 0;
            yield return new WaitForEndOfFrame();
        }

        // Stoppo l'audioSource
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }
    }

    /// <summary>
    /// Fa una play della traccia. Di default è senza fadeIn (con 0). Visto che è maps il volume si fa con Play,poi Stop così da inizializzare
    /// </summary>
    /// <param name="nomeTraccia"></param>
    /// <param name="durataFadeIn"></param>
    /// <param name="callbackCompletata"></param>
    public void Play(string nomeTraccia, float durataFadeIn = 0, Action callbackCompletata = null)
    {
        // The flag is set before checking for the same track, so the early return further down has
        // to clear it again.
        if (isAzioneInCorso)
        {
            UnityEngine.Debug.LogWarning("Azione in corso, non è possibile fare una play adesso...");
            return;
        }
        else isAzioneInCorso = true;
        FermaCoroutineMultimedia();

        // Se la traccia in play è la stessa già in riproduzione ritorno
        if(debug.nomeTraccia == nomeTraccia)
        {
            UnityEngine.Debug.Log($"s-true");
            isAzioneInCorso = false;
            return;
        }
        UnityEngine.Debug.Log($"s-false");
        coroutineMultimedia = StartCoroutine(PlayCoroutine(nomeTraccia, durataFadeIn, callbackCompletata));
    }
    IEnumerator PlayCoroutine(string nomeTraccia, float durataFadeIn = 0, Action callbackCompletata = null)
    {
        UnityEngine.Debug.Log($"s-PlayCoroutine");
        // Aggiorno il debug
        debug.nomeTraccia = nomeTraccia;

        // Cerco la musica da mettere in play
        yield return StartCoroutine(PlayGenericCouroutine(nomeTraccia, durataFadeIn));

        UnityEngine.Debug.Log("s-playgeneric");

        // Segno la fine dell'operazione
        isAzioneInCorso = false;
        callbackCompletata?.Invoke();

        UnityEngine.Debug.Log("s-ciao");
    }
    IEnumerator PlayGenericCouroutine(string nomeTraccia, float durataFadeIn = 0)
    {
        UnityEngine.Debug.Log($"s-PlayGenericCoroutine {audioSource.volume}");
        // The name is a path under a Resources folder. If the load fails the clip is null, and
        // reading clip.length in the loop below throws.
        audioSource.clip = Resources.Load<AudioClip>(nomeTraccia);

        UnityEngine.Debug.Log($"s-PlayGenericCoroutine2 {audioSource.volume}");
        // Metto il volume

        audioSource.Play();
        // The track is playing: the action is done, as a looping track never reaches its end.
        SetIsPlaying(true);
        // The source starts playing before the volume is set to 0, so a fade-in begins from
        // silence only from the next frame on.
        if (durataFadeIn > 0) audioSource.volume = 0;

        // Continuo fino alla traccia finita o richiesta di stop
        while (audioSource.time < audioSource.clip.length && audioSource.isPlaying)
        {
            // Faccio il fadeIn (se durataFadeIn è != 0)
            if (
                !this.isPaused &&
                audioSource.time < durataFadeIn &&
                durataFadeIn != 0 &&
                audioSource.volume != volumeMassimo
                )
            {
                UnityEngine.Debug.Log("s1");
                // Setto il volume
                audioSource.volume = Mathf.Lerp(0, volumeMassimo, audioSource.time / durataFadeIn);
            }

            // Metto il volume: the track plays on from where it is
            else if (audioSource.volume != volumeMassimo)
            {
                UnityEngine.Debug.Log($"s2 {audioSource.volume} {volumeMassimo} {audioSource.isPlaying} {audioSource} {audioSource.isActiveAndEnabled} {audioSource.enabled}");
                audioSource.volume = volumeMassimo;
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(Time.deltaTime);
        }

        yield return new WaitForEndOfFrame();
        UnityEngine.Debug.Log($"s-PlayGenericCoroutine3 {audioSource.volume}");
    }
    #endregion

    #region Pauze
    /// <summary>
    /// Fa il toggle della pausa della musica
    /// </summary>
    /// <param name="durataFade"></param>
    /// <param name="callbackCompletata"></param>
    public void TogglePausa(float durataFade = 0, Action callbackCompletata = null)
    {
        if (isPaused)
        {
            Riprendi(durataFade, callbackCompletata);
        }
        else
        {
            Pausa(durataFade, callbackCompletata);
        }
    }

    public void Pausa(float durataFade = 0, Action callbackCompletata = null)
    {
        if (isAzioneInCorso)
        {
            UnityEngine.Debug.LogWarning("Azione in corso, non è possibile fare una play adesso...");
            return;
        }
        else isAzioneInCorso = true;
        FermaCoroutineMultimedia();

        coroutineMultimedia = StartCoroutine(PausaCoroutine(durataFade, callbackCompletata));
    }
    IEnumerator PausaCoroutine(float durataFade = 0, Action callbackCompletata = null)
    {
        // Metto in pausa la musica
        if (durataFade == 0 || !audioSource.isPlaying)
        {
            audioSource.Pause();
            SetIsPaused(true);
        }

        // Faccio il fadeOut
        else
        {
            float tempo = 0;
            while (tempo < durataFade)
            {
                // setto il volume
                audioSource.volume = Mathf.Lerp(0, audioSource.volume, 1 - tempo / durataFade);

                // Aumento il tempo
                yield return new WaitForSeconds(Time.deltaTime);
                tempo += Time.deltaTime;
            }

            // The faded volume is left as it is; resuming sets it back.
            audioSource.Pause();
            SetIsPaused(true);
        }

        // Segnalo la fine
        isAzioneInCorso = false;
        callbackCompletata?.Invoke();
    }

    /// <summary>
    /// Se la musica è in pausa la fa ripartire
    /// </summary>
    /// <param name="durataFade"></param>
    public void Riprendi(float durataFade = 0, Action callbackCompletata = null)
    {
        if (isAzioneInCorso)
        {
            UnityEngine.Debug.LogWarning("Azione in corso, non è possibile fare una play adesso...");
            return;
        }
        else isAzioneInCorso = true;
        FermaCoroutineMultimedia();

        coroutineMultimedia = StartCoroutine(RiprendiCoroutine(durataFade, callbackCompletata));
    }
    IEnumerator RiprendiCoroutine(float durataFade = 0, Action callbackCompletata = null)
    {
        // Se non è in pausa ritorno (a paused source doesn't report playing either, so only a stopped one restarts here)
        if (!audioSource.isPlaying && !isPaused)
        {
            SetIsPaused(false);
            audioSource.volume = 0f;
            audioSource.Play();
            isAzioneInCorso = false;
            yield break;
        }

        // Faccio partire
        audioSource.UnPause();
        SetIsPaused(false);

        // Se c'è fadeOut
        if (durataFade > 0)
        {
            // The volume rises from 0 to volumeMassimo through the fade.
            audioSource.volume = 0;
            yield return new WaitForEndOfFrame();

            float tempo = 0;
            while (tempo < durataFade)
            {
                // Imposto il volume
                audioSource.volume = Mathf.Lerp(0, volumeMassimo, tempo / durataFade);

                // Continua lo stop dopo
                yield return new WaitForSeconds(Time.deltaTime);

                // Aumenta il tempo
                tempo += Time.deltaTime;
            }
        }
        // The volume a fading pause left is set back.
        audioSource.volume = volumeMassimo;

        // Confermo la fine
        callbackCompletata?.Invoke();
        isAzioneInCorso = false;
    }
    #endregion

    /// <summary>
    /// Cambia la traccia audio con un fadeOut (con durata 0 di default => fadeOut assente).
    /// Se serve il garbage collector, fare partire anche lui con un parametro del metodo.
    /// Siccome chiama lo stop andrà a stoppare ancge la coroutine di musica, è opportuno dissettare lo stop dal totale della transizione
    /// </summary>
    /// <param name="nomeTraccia"></param>
    /// <param name="durataFadeOut"></param>
    /// <param name="durataFadeIn"></param>
    public void CambiaTraccia(
        string nomeTraccia, 
        float durataFadeOut=0,
        float durataFadeIn = 0, 
        bool chiamaGarbageCollector = false, 
        Action callbackCompletata = null
        )
    {
        if (isAzioneInCorso)
        {
            UnityEngine.Debug.LogWarning("Azione in corso, non è possibile fare una play adesso...");
            return;
        }
        else isAzioneInCorso = true;

        FermaCoroutineMultimedia();
        coroutineMultimedia = StartCoroutine(CambiaTracciaCoroutine(nomeTraccia, durataFadeOut, durataFadeIn, chiamaGarbageCollector, callbackCompletata));
    }
    IEnumerator CambiaTracciaCoroutine(
        string nomeTraccia,
        float durataFadeOut = 0,
        float durataFadeIn = 0,
        bool chiamaGarbageCollector = false,
        Action callbackCompletata = null
        )
    {
        yield return StartCoroutine(StopCoroutine(durataFadeOut, chiamaGarbageCollector));
        // Clears the flag that Play checks, otherwise the Play call below would be refused. This
        // coroutine itself is stopped by FermaCoroutineMultimedia inside Play.
        isAzioneInCorso = false;
        Play(nomeTraccia, durataFadeIn, callbackCompletata);
    }

    #region Altro
    void FermaCoroutineMultimedia()
    {
        if (coroutineMultimedia != null)
        {
            StopCoroutine(coroutineMultimedia);
            coroutineMultimedia = null;
        }
    }

    void SetIsPaused(bool valore)
    {
        this.isPaused = valore;
        // Pauses every sound through the global AudioListener, not just this source.
        AudioListener.pause = valore;
    }
    void SetIsPlaying(bool valore)
    {
        this.isPlaying = valore;
        isAzioneInCorso = false;
    }

    /// <summary>
    /// Runs in the editor when the component is added or reset. It sets up a looping source that
    /// does not start by itself.
    /// </summary>
    private void Reset()
    {
        audioSource = GetComponent<AudioSource>();

        audioSource.loop = true;
        audioSource.playOnAwake = false;
    }
    #endregion
}
