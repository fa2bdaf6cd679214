using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;

namespace Lorraria;

[DefaultExecutionOrder(-1)]
public partial class LorrariaTween : SingletonIstanziabile<LorrariaTween> {
    [ReadOnly] public int
        tweenGenerati,
        tweenAttivi
    ;
    [SerializeField, EnableInPlayMode(true), ButtonInspector(nameof(StampaTweenAttivi))]
    bool inspector_bottone_95;
    public List<Tween> listaTween = new List<Tween>();
    [HideInInspector]
    public float deltaTime, unscaledDeltaTime;
    [ReadOnly]
    public AnimationCurve
        curvaAnimazioneLineare,
        curvaAnimazioneLineareInversa,
        curvaAnimazioneSmooth,
        curvaAnimazioneEsponenziale,
        curvaAnimazioneLogaritmica,
        curvaAnimazioneBackOut,
        curvaAnimazioneBackIn,
        curvaAnimazionePulse
    ;

    public void StampaTweenAttivi() {
        int contatore = 0;
        foreach (Tween t in listaTween) {
            if (t.camminataTerminata == false) {
                Debug.Log("----------");
                foreach (GameObject gameObject in t.gameObjects) Debug.Log(gameObject.name);
                Debug.Log("Durata: " + t.tempo + " - " + "Ritardo: " + t.ritardo);
                if (t.ritardo > 0) Debug.Log(t.ritardo);
                Debug.Log("Dati aggiuntivi: " + t.datiAggiuntivi.ToString());
                contatore++;
            }
        }

        if (contatore == 0) Debug.Log("Nessun tween attivo.");
    }

    /// <summary>
    /// Builds the shared curves once so every tween can reuse them. Keys run on time 0 to 1. Some
    /// end at 3 instead of 1, so the curve's output is not always a 0 to 1 fraction.
    /// </summary>
    void CreaCurveAnimazioneCache() {
        curvaAnimazioneLineare = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        curvaAnimazioneLineareInversa = new AnimationCurve();
        curvaAnimazioneLineareInversa.AddKey(0f, 1f);
        curvaAnimazioneLineareInversa.AddKey(1f, 0f);

        curvaAnimazioneSmooth = new AnimationCurve();
        curvaAnimazioneSmooth.AddKey(0f, 0f);
        curvaAnimazioneSmooth.AddKey(1f, 3f);

        curvaAnimazioneEsponenziale = new AnimationCurve();
        curvaAnimazioneEsponenziale.AddKey(0, 0);
        Keyframe keyframe = new Keyframe(1, 3);
        keyframe.weightedMode = WeightedMode.Both;
        keyframe.inWeight = 1;
        keyframe.outWeight = 0;
        curvaAnimazioneEsponenziale.AddKey(keyframe);

        curvaAnimazioneLogaritmica = new AnimationCurve();
        curvaAnimazioneLogaritmica.AddKey(0f, 0f);
        curvaAnimazioneLogaritmica.AddKey(1f, 3f);

        // The middle key sits at value 1.080868, so this curve overshoots the target by about 8%
        // near 58% of the time, then settles at exactly 1.
        curvaAnimazioneBackOut = new AnimationCurve();
        curvaAnimazioneBackOut.AddKey(0f, 0f);
        keyframe = new Keyframe(0.5811144f, 1.080868f);
        keyframe.weightedMode = WeightedMode.Both;
        keyframe.inWeight = 0;
        keyframe.outWeight = -2.003788E-08f;
        curvaAnimazioneBackOut.AddKey(keyframe);
        curvaAnimazioneBackOut.AddKey(1f, 1f);

        // This curve dips to -0.08 at about 43% of the time and peaks at 1.08 at about 76%, then
        // settles at 1. The animated value briefly goes below its start and above its end.
        curvaAnimazioneBackIn = new AnimationCurve();
        curvaAnimazioneBackIn.AddKey(0f, 0f);
        keyframe = new Keyframe(0.4305549f, -0.08086293f);
        keyframe.weightedMode = WeightedMode.Both;
        keyframe.inWeight = 0;
        keyframe.outWeight = 0;
        curvaAnimazioneBackIn.AddKey(keyframe);
        keyframe = new Keyframe(0.7639706f, 1.080418f);
        keyframe.weightedMode = WeightedMode.Both;
        keyframe.inWeight = 0;
        keyframe.outWeight = 0;
        curvaAnimazioneBackIn.AddKey(keyframe);
        curvaAnimazioneBackIn.AddKey(1f, 1f);

        curvaAnimazionePulse = new AnimationCurve();
        curvaAnimazionePulse.AddKey(0f, 0f);
        keyframe = new Keyframe(0.5f, 0.5f);
        curvaAnimazionePulse.AddKey(keyframe);
        curvaAnimazionePulse.AddKey(1f, 1f);
    }

    public void Crea() { }

    /// <summary>
    /// The execution order of -1 makes this Awake run before scripts at the default order. The
    /// cached curves therefore exist before those scripts create tweens.
    /// </summary>
    public override void Awake() {
        base.Awake();

        // The service survives scene loads, so tweens in the list keep running across scenes.
        DontDestroyOnLoad(gameObject);

        CreaCurveAnimazioneCache();
    }

    /// <summary>
    /// The frame's delta times are read once here, so every tween in this pass sees the same value.
    /// </summary>
    void Update() {
        deltaTime = Time.deltaTime;
        unscaledDeltaTime = Time.unscaledDeltaTime;

        //inutile aggiornare quelli in pausa
        for (int i = listaTween.Count - 1; i >= 0; i--) {
            if (listaTween[i].pausa == false) listaTween[i].Aggiorna(tipoAggiornamento.UPDATE);
        }

        #region Stats tween
        // These stats are taken before the cleanup below. A tween that finished this frame is
        // still counted in tweenAttivi.
        tweenGenerati = Tween.tweenGenerati;
        tweenAttivi = listaTween.Count;
        #endregion

        // Finished tweens are removed only here, once per frame, after all updates have run.
        CancellaTweenCompletati();
    }

    /// <summary>
    /// Paused tweens are skipped here too. There is no cleanup in this method, so a tween that
    /// finishes in FixedUpdate stays listed until the next Update.
    /// </summary>
    void FixedUpdate() {
        //inutile aggiornare quelli in pausa
        for (int i = listaTween.Count - 1; i >= 0; i--) {
            if (listaTween[i].pausa == false) listaTween[i].Aggiorna(tipoAggiornamento.FIXEDUPDATE);
        }
    }

    /// <summary>
    /// The tween is listed before Inizia runs, so the tween is already in the list during its own
    /// start.
    /// </summary>
    public void AggiungiTween(Tween tween) {
        listaTween.Add(tween);
        tween.Inizia();
    }

    public void RimuoviTween(Tween tween) {
        listaTween.Remove(tween);
    }

    /// <returns>Lista di tween che influenzano l'oggetto</returns>
    public List<Tween> TweenSuGameObject(GameObject gameObject) {
        List<Tween> listaTween_SuPassato = new List<Tween>();
        for (int i = 0; i < listaTween.Count; i++) {
            if (listaTween[i].gameObjects.Contains(gameObject)) listaTween_SuPassato.Add(listaTween[i]);
        }

        return listaTween_SuPassato;
    }

    #region Metodi statici

    /// <summary>
    /// Dopo il tempo specificato, viene invocato il metodo passato
    /// <para>Non c'è alcun tipo di aggiornamento continuo, il metodo viene chiamato esattamente dopo il tempo specificato</para>
    /// </summary>
    public static Tween DelayedCall(GameObject gameObject, Action metodoDaInvocare, float delay) {
        // The callback ignores the tweened value. It takes a duration of 0 and only the delay.
        return new Tween(gameObject, _ => metodoDaInvocare(), 0, delay);
    }

    /// <summary>
    /// Tween non fisico di tipo float
    /// </summary>
    public static Tween Valore(GameObject gameObject, float valoreIniziale, float valoreDaRaggiungere, float tempo) {
        // The callback is empty, so nothing is applied to the object. The interpolated value has
        // to be read from the returned tween.
        return new Tween(gameObject, currentTweenVal => { }, Tween.TipoTween.NONE, tempo, 0, 0, new object[] { valoreIniziale, valoreDaRaggiungere }, typeof(float)).Inizia();
    }

    /// <summary>
    /// Tween non fisico di tipo Vector3
    /// </summary>
    public static Tween Valore(GameObject gameObject, Vector3 valoreIniziale, Vector3 valoreDaRaggiungere, float tempo) {
        return new Tween(gameObject, currentTweenVal => { }, Tween.TipoTween.NONE, tempo, 0, 0, new object[] { valoreIniziale, valoreDaRaggiungere }, typeof(Vector3)).Inizia();
    }

    /// <summary>
    /// Tween non fisico di tipo Vector2
    /// </summary>
    public static Tween Valore(GameObject gameObject, Vector2 valoreIniziale, Vector2 valoreDaRaggiungere, float tempo) {
        return new Tween(gameObject, currentTweenVal => { }, Tween.TipoTween.NONE, tempo, 0, 0, new object[] { valoreIniziale, valoreDaRaggiungere }, typeof(Vector2)).Inizia();
    }

    /// <summary>
    /// Tween non fisico di tipo Color
    /// </summary>
    public static Tween Colore(GameObject gameObject, Color coloreIniziale, Color coloreDaRaggiungere, float tempo) {
        return new Tween(gameObject, currentTweenVal => { }, Tween.TipoTween.NONE, tempo, 0, 0, new object[] { coloreIniziale, coloreDaRaggiungere }, typeof(Color)).Inizia();
    }

    /// <summary>
    /// Tween del colore che prende in automatico come valore iniziale quello attuale del 'Graphic' (dipende dall' AnimationType)
    /// </summary>
    public static Tween Colore(Graphic graphic, Color coloreDaRaggiungere, float tempo) {
        GameObject gameObject = graphic.gameObject;
        return new Tween(gameObject, graphic, Tween.TipoTween.COLORE, tempo, 0, 0, coloreDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween del colore che prende in automatico come valore iniziale quello attuale del 'SpriteRenderer' (dipende dall' AnimationType)
    /// </summary>
    public static Tween Colore(SpriteRenderer spriteRenderer, Color coloreDaRaggiungere, float tempo) {
        GameObject gameObject = spriteRenderer.gameObject;
        return new Tween(gameObject, spriteRenderer, Tween.TipoTween.COLORE, tempo, 0, 0, coloreDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween del colore che prende in automatico come valore iniziale quello attuale del 'TextMesh' (dipende dall' AnimationType)
    /// </summary>
    public static Tween Colore(TextMesh textMesh, Color coloreDaRaggiungere, float tempo) {
        GameObject gameObject = textMesh.gameObject;
        return new Tween(gameObject, textMesh, Tween.TipoTween.COLORE, tempo, 0, 0, coloreDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween del colore che prende in automatico come valore iniziale quello attuale del 'Renderer' (dipende dall' AnimationType)
    /// </summary>
    public static Tween Colore(Renderer renderer, Color coloreDaRaggiungere, float tempo) {
        GameObject gameObject = renderer.gameObject;
        return new Tween(gameObject, renderer, Tween.TipoTween.COLORE, tempo, 0, 0, coloreDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween del colore che prende in automatico come valore iniziale quello attuale del 'Material' (dipende dall' AnimationType)
    /// </summary>
    /// <param name="gameObject">Il tween viene inserito comunque all'interno di questo gameobject</param>
    public static Tween Colore(GameObject gameObject, Material material, Color coloreDaRaggiungere, float tempo) {
        return new Tween(gameObject, material, Tween.TipoTween.COLORE, tempo, 0, 0, coloreDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween del colore su shader che si occupa di tutti i materiali che il 'renderer' contiene (dipende dall' AnimationType)
    /// </summary>
    public static Tween Colore(GameObject gameObject, Color coloreDaRaggiungere, float tempo) {
        // Covers every material on the object, unlike the overload that takes a single Material.
        return __Colore(gameObject, coloreDaRaggiungere, tempo);
    }

    /// <summary>
    /// Tween del volume che prende in automatico come valore iniziale quello attuale dell' 'AudioSource' (dipende dall' AnimationType)
    /// </summary>
    public static Tween Audio(AudioSource audioSource, float valoreDaRaggiungere, float tempo) {
        // The target volume goes in the float slot, and the AudioSource is passed along as the
        // component to drive.
        return new Tween(audioSource.gameObject, Tween.TipoTween.VOLUME, tempo, valoreDaRaggiungere, audioSource).Inizia();
    }

    /// <summary>
    /// Tween dell' alpha che prende in automatico come valore iniziale quello attuale del 'CanvasGroup' (dipende dall' AnimationType)
    /// </summary>
    public static Tween Alpha(CanvasGroup canvasGroup, float valoreDaRaggiungere, float tempo) {
        GameObject gameObject = canvasGroup.gameObject;
        return new Tween(gameObject, canvasGroup, Tween.TipoTween.ALPHA, tempo, 0, 0, valoreDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween dell' alpha che prende in automatico come valore iniziale quello attuale del 'Graphic' (dipende dall' AnimationType)
    /// </summary>
    public static Tween Alpha(Graphic graphic, float valoreDaRaggiungere, float tempo) {
        GameObject gameObject = graphic.gameObject;
        return new Tween(gameObject, graphic, Tween.TipoTween.ALPHA, tempo, 0, 0, valoreDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween dell' alpha che prende in automatico come valore iniziale quello attuale del 'SpriteRenderer' (dipende dall' AnimationType)
    /// </summary>
    public static Tween Alpha(SpriteRenderer spriteRenderer, float valoreDaRaggiungere, float tempo) {
        GameObject gameObject = spriteRenderer.gameObject;
        return new Tween(gameObject, spriteRenderer, Tween.TipoTween.ALPHA, tempo, 0, 0, valoreDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween dell' alpha che prende in automatico come valore iniziale quello attuale del 'TextMesh' (dipende dall' AnimationType)
    /// </summary>
    public static Tween Alpha(TextMesh textMesh, float valoreDaRaggiungere, float tempo) {
        GameObject gameObject = textMesh.gameObject;
        return new Tween(gameObject, textMesh, Tween.TipoTween.ALPHA, tempo, 0, 0, valoreDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween dell' alpha che prende in automatico come valore iniziale quello attuale del 'Renderer' (dipende dall' AnimationType)
    /// </summary>
    public static Tween Alpha(Renderer renderer, float valoreDaRaggiungere, float tempo, string nomeProprietaColore = null) {
        GameObject gameObject = renderer.gameObject;
        // With nomeProprietaColore left null, no colour property name is chosen here. The choice
        // is left to the Tween.
        return new Tween(gameObject, renderer, Tween.TipoTween.ALPHA, tempo, 0, 0, valoreDaRaggiungere, nomeProprietaColore).Inizia();
    }

    /// <summary>
    /// Tween dell' alpha che prende in automatico come valore iniziale quello attuale del 'Material' (dipende dall' AnimationType)
    /// </summary>
    /// <param name="gameObject">Il tween viene inserito comunque all'interno di questo gameobject</param>
    public static Tween Alpha(GameObject gameObject, Material material, float valoreDaRaggiungere, float tempo) {
        return new Tween(gameObject, material, Tween.TipoTween.ALPHA, tempo, 0, 0, valoreDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween dell' alpha su shader che si occupa di tutti i materiali che il 'gameObject' contiene (dipende dall' AnimationType)
    /// </summary>
    public static Tween Alpha(GameObject gameObject, float valoreDaRaggiungere, float tempo) {
        return __Alpha(gameObject, valoreDaRaggiungere, tempo);
    }

    /// <summary>
    /// Tween della scala mantenendo le proporzioni del gameObject (dipende dall' AnimationType)
    /// </summary>
    public static Tween Scala(GameObject gameObject, float scalaDaRaggiungere, float tempo) {
        // The float is passed both as itself and as a uniform Vector3. For example, 2 becomes (2,
        // 2, 2).
        return new Tween(gameObject, Tween.TipoTween.SCALA, tempo, scalaDaRaggiungere, new Vector3(scalaDaRaggiungere, scalaDaRaggiungere, scalaDaRaggiungere)).Inizia();
    }

    /// <summary>
    /// Tween della scala del gameObject (dipende dall' AnimationType)
    /// </summary>
    public static Tween Scala(GameObject gameObject, Vector3 scalaDaRaggiungere, float tempo) {
        return new Tween(gameObject, Tween.TipoTween.SCALA, tempo, 0, scalaDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween della scala solo sull' X di un gameObject (dipende dall' AnimationType)
    /// </summary>
    public static Tween ScalaX(GameObject gameObject, float scalaDaRaggiungere, float tempo) {
        return new Tween(gameObject, Tween.TipoTween.SCALAX, tempo, scalaDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween della scala solo sull' Y di un gameObject (dipende dall' AnimationType)
    /// </summary>
    public static Tween ScalaY(GameObject gameObject, float scalaDaRaggiungere, float tempo) {
        return new Tween(gameObject, Tween.TipoTween.SCALAY, tempo, scalaDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween della scala solo sulla Z di un gameObject (dipende dall' AnimationType)
    /// </summary>
    public static Tween ScalaZ(GameObject gameObject, float scalaDaRaggiungere, float tempo) {
        return new Tween(gameObject, Tween.TipoTween.SCALAZ, tempo, scalaDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween della posizione (world) del gameObject verso una direzione e a velocità costante (dipende dall' AnimationType)
    /// </summary>
    public static Tween Muovi(GameObject gameObject, Vector3 posizioneDaRaggiungere, float tempo) {
        return new Tween(gameObject, Tween.TipoTween.POSIZIONE, tempo, 0, posizioneDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween della posizione di un gameObject lungo la curva bezier in 'worldspace' (dipende dall' AnimationType)
    /// </summary>
    public static Tween Muovi(GameObject gameObject, CurvaBezier curvaBezierDaSeguire, float tempo) {
        return new Tween(gameObject, Tween.TipoTween.BEZIER, tempo, 0, curvaBezierDaSeguire).Inizia();
    }

    /// <summary>
    /// Tween della posizione (world) del gameObject solo sull' X verso una direzione e a velocità costante (dipende dall' AnimationType)
    /// </summary>
    public static Tween MuoviX(GameObject gameObject, float coordinataDaRaggiungere, float tempo) {
        return new Tween(gameObject, Tween.TipoTween.POSIZIONEX, tempo, coordinataDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween della posizione (world) del gameObject solo sulla Y verso una direzione e a velocità costante (dipende dall' AnimationType)
    /// </summary>
    public static Tween MuoviY(GameObject gameObject, float coordinataDaRaggiungere, float tempo) {
        return new Tween(gameObject, Tween.TipoTween.POSIZIONEY, tempo, coordinataDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween della posizione (world) del gameObject solo sulla Z verso una direzione e a velocità costante (dipende dall' AnimationType)
    /// </summary>
    public static Tween MuoviZ(GameObject gameObject, float coordinataDaRaggiungere, float tempo) {
        return new Tween(gameObject, Tween.TipoTween.POSIZIONEZ, tempo, coordinataDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween della rotazione del gameObject sui tre angoli contemporaneamente (dipende dall' AnimationType)
    /// </summary>
    public static Tween Ruota(GameObject gameObject, Vector3 angoliDaRaggiungere, float tempo) {
        return new Tween(gameObject, Tween.TipoTween.ROTAZIONE, tempo, 0, angoliDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween della rotazione del gameObject soltanto sull' asse X (dipende dall' AnimationType)
    /// </summary>
    public static Tween RuotaX(GameObject gameObject, float angolo, float tempo) {
        return new Tween(gameObject, Tween.TipoTween.ROTAZIONEX, tempo, angolo).Inizia();
    }

    /// <summary>
    /// Tween della rotazione del gameObject soltanto sull' asse Y (dipende dall' AnimationType)
    /// </summary>
    public static Tween RuotaY(GameObject gameObject, float angolo, float tempo) {
        return new Tween(gameObject, Tween.TipoTween.ROTAZIONEY, tempo, angolo).Inizia();
    }

    /// <summary>
    /// Tween della rotazione del gameObject soltanto sull'asse Z (dipende dall' AnimationType)
    /// </summary>
    public static Tween RuotaZ(GameObject gameObject, float angolo, float tempo) {
        return new Tween(gameObject, Tween.TipoTween.ROTAZIONEZ, tempo, angolo).Inizia();
    }

    /// <summary>
    /// Tween della rotazione del gameObject verso una rotazione di tipo 'Quaternion' (dipende dall' AnimationType)
    /// </summary>
    public static Tween Ruota(GameObject gameObject, Quaternion rotazioneDaRaggiungere, float tempo) {
        return new Tween(gameObject, Tween.TipoTween.ROTQUATERNION, tempo, 0, rotazioneDaRaggiungere).Inizia();
    }

    /// <summary>
    /// Tween di punch sulla scala di un gameObject (dipende dall' AnimationType)
    /// </summary>
    public static Tween Punch(GameObject gameObject, float scalaDaRaggiungere = 1.2f, float scalaIniziale = 1, float tempo = 0.3f, AnimationCurve curvaAnimazione = null) {
        // A null curve is passed straight through. What curve is used in that case is decided by
        // the Tween.
        return new Tween(gameObject, Tween.TipoTween.SCALAPUNCH, tempo, 0, scalaDaRaggiungere, scalaIniziale, curvaAnimazione).Inizia();
    }

    /// <summary>
    /// Tween di punch sulla scala di un gameObject (dipende dall' AnimationType)
    /// </summary>
    public static Tween Punch(GameObject gameObject, Vector3 scalaDaRaggiungere, float tempo = 0.3f, AnimationCurve curvaAnimazione = null) {
        return new Tween(gameObject, Tween.TipoTween.SCALAPUNCH, tempo, 0, scalaDaRaggiungere, curvaAnimazione).Inizia();
    }

    /// <summary>
    /// Tween di shake sulla posizione locale di un gameobject (dipende dall' AnimationType)
    /// </summary>
    public static void Shake(GameObject gameObject, float tempoVibrazioneTotale = 0.5f, float magnitudine = 0.5f, Vector3? posizioneLocaleIniziale = null, Vector3? modificatoreAssi = null) {
        // This overload has no vibration count. The whole duration covers the shake, and no Tween
        // is returned to the caller.
        new Tween(gameObject, Tween.TipoTween.POSIZIONELOCALESHAKE, tempoVibrazioneTotale, 0, magnitudine, posizioneLocaleIniziale, modificatoreAssi).Inizia();
    }

    /// <summary>
    /// Tween di vibrazione sulla posizione di un gameObject (dipende dall' AnimationType)
    /// </summary>
    public static void Shake(GameObject gameObject, int numeroVibrazioni, float tempoPerVibrazione, float magnitudine, AnimationCurve curvaAnimazione = null, Vector3? posizioneLocaleIniziale = null, Vector3? modificatoreAssi = null) {
        // Here the time is per vibration, so the total length is numeroVibrazioni ×
        // tempoPerVibrazione. For example, 4 × 0.1 gives 0.4 s.
        new Tween(gameObject, Tween.TipoTween.POSIZIONELOCALESHAKE, tempoPerVibrazione, 0, magnitudine, posizioneLocaleIniziale, modificatoreAssi, curvaAnimazione, numeroVibrazioni).Inizia();
    }

    /// <summary>
    /// Tween della scala del fov dentro una camera per simulare un colpo subito in FirstPerson o ThirdPerson
    /// <para>Difetto: dipende dall' AnimationType e non puoi cancellarlo con 'Cancella(GameObject)'</para>
    /// </summary>
    public static void CameraHitPOV(Camera telecamera = null, float fovIniziale = 0, float fovFinale = 0, int numeroVibrazioni = 4, float tempoPerVibrazione = 0.1f, AnimationCurve curvaAnimazione = null) {
        // A value of 0 means "take the current value" for both FOVs. For example, a current FOV of
        // 60 gives a range of 60 to 70. An explicit target of 0 cannot be requested.
        if (telecamera == null) telecamera = Camera.main;
        if (fovIniziale == 0) fovIniziale = telecamera.fieldOfView;
        if (fovFinale == 0) fovFinale = fovIniziale + 10;

        // PingPong between the two FOVs, repeated numeroVibrazioni times. For example, 4 × 0.1 s
        // makes 0.4 s of hit effect.
        new Tween(telecamera.gameObject, value => telecamera.fieldOfView = value, Tween.TipoTween.NONE, tempoPerVibrazione, 0, 0, AnimationType.PingPong, curvaAnimazione, numeroVibrazioni, new object[] { fovIniziale, fovFinale }, typeof(float)).Inizia();
    }

    /// <summary>
    /// Tween della posizione (world) del gameObject verso una direzione e velocità non costante (dipende dall' AnimationType)
    /// </summary>
    public static Tween Salta(GameObject gameObject, Vector3 direzioneSalto, float tempo = 0.3f, AnimationCurve curvaAnimazione = null) {
        // Always uses AnimationType.Curve, whatever the tween's default would be.
        return new Tween(gameObject, Tween.TipoTween.SALTA, tempo, 0, direzioneSalto, AnimationType.Curve, curvaAnimazione).Inizia();
    }

    /// <summary>
    /// Metodo per mettere in pausa tutti i tween in base al gameobject passato, per riprenderli serve il metodo 'Riprendi()'
    /// </summary>
    public static void Pausa(GameObject gameObject) {
        // This affects every tween that lists the object, of any type.
        var tweenInvolti = instance.TweenSuGameObject(gameObject);
        foreach (Tween t in tweenInvolti) Pausa(t);
    }

    public static void Pausa(Tween tween) {
        tween.Pausa();
    }

    /// <summary>
    /// Metodo per riprendere tutti i tween in base al gameobject passato, in precedenza messi in pausa col metodo 'Pausa()'
    /// </summary>
    public static void Riprendi(GameObject gameObject) {
        var tweenInvolti = instance.TweenSuGameObject(gameObject);
        foreach (Tween t in tweenInvolti) Riprendi(t);
    }

    public static void Riprendi(Tween tween) {
        tween.Riprendi();
    }

    /// <summary>
    /// Verifica se l'oggetto è utilizzato all'interno di un tween (con possibilità di escluderne uno)
    /// </summary>
    public static bool IsTweening(GameObject gameObject, Tween.TipoTween tipoTween, Tween tweenDaEscludere) {
        // Finished tweens still in the list also count until the next cleanup. Passing null as
        // tweenDaEscludere excludes nothing.
        var tweenInvolti = instance.TweenSuGameObject(gameObject);
        foreach (Tween t in tweenInvolti) {
            if (t.tipoTween == tipoTween && t != tweenDaEscludere) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Verifica se l'oggetto è utilizzato all'interno di un tween
    /// </summary>
    public static bool IsTweening(GameObject gameObject) {
        // True for any tween type, including ones that are paused or finished but not yet cleaned
        // up.
        return instance.TweenSuGameObject(gameObject).Count > 0;
    }

    /// <summary>
    /// Verifica se l'oggetto è utilizzato all'interno di un tween di uno specifico tipo
    /// </summary>
    public static bool IsTweening(GameObject gameObject, Tween.TipoTween tipoTween) {
        return IsTweening(gameObject, tipoTween, null);
    }

    /// <summary>
    /// Verifica se il tween passato è attivo
    /// </summary>
    public static bool IsTweening(Tween tween) {
        // A finished tween stays listed until the end-of-Update cleanup, so this can return true
        // for one frame after it ends.
        return instance.listaTween.Contains(tween);
    }

    /// <summary>
    /// Cancella tutti i tween associati a uno specifico GameObject.
    /// </summary>
    public static void Cancella(GameObject gameObject) {
        var tweenInvolti = instance.TweenSuGameObject(gameObject);
        foreach (Tween t in tweenInvolti) Cancella(t);
    }

    /// <summary>
    /// Cancella tutti i tween associati a uno specifico GameObject e di uno specifico tipo
    /// </summary>
    public static void Cancella(GameObject gameObject, Tween.TipoTween tipoTweenDaCancellare) {
        var tweenInvolti = instance.TweenSuGameObject(gameObject);
        foreach (Tween t in tweenInvolti) {
            if (t.tipoTween == tipoTweenDaCancellare) Cancella(t);
        }
    }

    public static void Cancella(Tween tween) {
        tween.Cancella();
    }

    /// <summary>
    /// Metodo per cancellare tutti i tween di uno specifico tipo presenti nella scena
    /// </summary>
    public static void CancellaTutti(Tween.TipoTween tipoTween) {
        // The loop iterates over a copy, so cancelling while iterating does not disturb the live
        // list.
        foreach (Tween t in instance.listaTween.ToArray()) {
            if (t.tipoTween == tipoTween) t.Cancella();
        }
    }

    /// <summary>
    /// Metodo per cancellare tutti i tween presenti nella scena
    /// </summary>
    public static void CancellaTutti() {
        foreach (Tween t in instance.listaTween.ToArray()) t.Cancella();
    }

    /// <summary>
    /// Metodo per cancellare tutti i tween associati a uno specifico GameObject e cancellando quel determinato tipo
    /// tranne quelli passati in qualità di 'tween da tenere'
    /// </summary>
    public static void CancellaTranne(GameObject gameObject, Tween tweenDaTenere, Tween.TipoTween tipoTweenDaCancellare) {
        // The count below scans every tween in the scene, but only tweens on this object are
        // cancelled.
        var tweenInvolti = instance.TweenSuGameObject(gameObject);
        //dobbiamo assicurarci che ci sia almeno un tween da cancellare
        int numeroTweenDaCancellare = 0;
        foreach (Tween t in instance.listaTween) {
            if (t.tipoTween == tipoTweenDaCancellare && t != tweenDaTenere) {
                numeroTweenDaCancellare++;
            }
        }

        if (numeroTweenDaCancellare > 0) {
            foreach (Tween t in tweenInvolti) {
                if (t.tipoTween == tipoTweenDaCancellare && t != tweenDaTenere) t.Cancella();
            }
        }
    }

    /// <summary>
    /// Cancella tutti i tween completati
    /// </summary>
    public static void CancellaTweenCompletati() {
        // The loop runs over a copy, so Cancella can act on listaTween during the loop. Only
        // tweens whose camminataTerminata is set are touched.
        foreach (Tween t in instance.listaTween.ToArray()) {
            if (t.camminataTerminata) t.Cancella();
        }
    }
    #endregion
}
