/*
 * Leaves a trail behind a sprite by keeping copies of its sprite under a child container. Every
 * frequenzaSampling seconds, Update compares the sprite's rotation and position with the
 * container, moves the container, and flags the copies to catch up on a later frame. Colour
 * changes and changes of disegnaSopra are passed on to the copies. OnEnable builds DOTween tweens
 * that fade the copies, and OnDisable resets the copies onto the sprite, fully transparent.
 */
using DG.Tweening;
using UnityEngine;

public class SpriteMotionBlur : MonoBehaviour
{
    // ABSTRACT ########################################################################################################

    [Range(1, 15)] public int numeroSamples = 3;
    [Tooltip("Ogni quanti secondi controllo posizione, rotazione e scala?")] // TOOLTIP
    public float frequenzaSampling = 0.002f;

    [Header("Proprieta coinvolte. Togliere per performance")] // HEADER
    public bool posizione = true;
    public bool scala = false;
    public bool rotazione = false;
    [Tooltip("Disegna la scia sopra lo sprite"), Header("Impostazioni")] // TOOLTIP, HEADER
    public bool disegnaSopra = false; private bool disegnaSopraOld = false;

    private SpriteRenderer mySpriteRenderer = null;
    private Sprite mySprite = null;
    private Transform myTransform = null;

    private GameObject[] samplesObj = null;
    private SpriteRenderer[] samplesSpriteRenderer = null;
    private Transform[] samplesTransform = null;
    private Tween[] tweenScomparsa = null;

    private Quaternion rotazioneAttuale;
    private Color coloreAttuale;

    private Quaternion rotazioneOld;
    private Color coloreOld;

    private float distanzaPercorsa = 0;
    private float scalaPercorsa = 0;
    private float rotazionePercorsa = 0;

    private float timerSampling = 0f;
    private GameObject spriteContainer = null;

    [HideInInspector] public bool inizializzato = false;
    private bool shouldImpostarePosizione = false;
    private bool shouldImpostareScala = false;
    private bool shouldImpostareRotazione = false;
    private Quaternion rotazioneDaImpostare;

    private void Start()
    {
        myTransform = transform;
    
        mySpriteRenderer = GetComponent<SpriteRenderer>();
        // The sprite is read once, so the samples keep this sprite even if the renderer's sprite
        // changes later.
        mySprite = mySpriteRenderer.sprite;
    
        IstanziaOggettiSample();
    }
    private void IstanziaOggettiSample()
    {
        samplesObj = new GameObject[numeroSamples];
        samplesSpriteRenderer = new SpriteRenderer[numeroSamples];
        samplesTransform = new Transform[numeroSamples];
        tweenScomparsa = new Tween[numeroSamples];
    
        // Container
        spriteContainer = Instantiate(new GameObject("spriteContainer"), myTransform);
        spriteContainer.transform.localPosition = Vector3.zero;
    
        // The container keeps a unit scale whether the trail is drawn above or behind, so the
        // samples match the sprite size.
        spriteContainer.transform.localScale = Vector3.one;
        
        // Istanzio
        for (int i = 0; i < numeroSamples; i++)
        {
            GameObject obj = new GameObject("Sample");
            SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
            sr.sprite = mySprite;
            // Samples start white and fully transparent; in this class, only the tweens built in
            // OnEnable raise their alpha.
            sr.color = new Color(1, 1, 1, 0);
    
            // Controllo di creare gli sprite disegnandoli prima o dopo quello del player. Ottimo per i nemici!
            if (disegnaSopra) sr.sortingOrder = mySpriteRenderer.sortingOrder + 1;
            else sr.sortingOrder = mySpriteRenderer.sortingOrder - 1;
    
            Transform t = obj.transform;
    
            t.SetParent(spriteContainer.transform);
            t.localPosition = Vector2.zero;
            t.localScale = Vector3.one;
            // World rotation is copied so a sample does not appear turned when the sprite starts
            // out rotated.
            t.rotation = myTransform.rotation;
    
            samplesObj[i] = obj;
            samplesSpriteRenderer[i] = sr;
            samplesTransform[i] = t;
        }
    
        inizializzato = true;
    }
    private void Update()
    {
        if (inizializzato == false) return;
    
        // Sampling
        if (timerSampling <= 0 && !shouldImpostarePosizione && !shouldImpostareRotazione)
        {
            // Ogni tot di secondi controllo la posizione, rotazione e scala per vedere cosa è cambiato
            if (this.rotazione)
            {
                rotazioneAttuale = myTransform.rotation;
                if (rotazioneAttuale != rotazioneOld)
                {
                    // Before the container turns, the samples are pinned to the previous world
                    // rotation, so they lag behind until the catch-up branch sets them to
                    // rotazioneDaImpostare.
                    ImpostaRotazioneSamples(rotazioneOld);
                    spriteContainer.transform.rotation = rotazioneAttuale;

                    rotazionePercorsa = Quaternion.Angle(rotazioneAttuale, rotazioneOld);
                    rotazioneOld = rotazioneAttuale;

                    shouldImpostareRotazione = true;
                    rotazioneDaImpostare = rotazioneAttuale;
                }
            }
            if (this.posizione)
            {
                Vector3 posizioneAttuale = myTransform.position;
                if (posizioneAttuale != spriteContainer.transform.position)
                {
                    // Distance moved since the last sample; the container is then snapped onto the
                    // sprite.
                    distanzaPercorsa = Vector3.Distance(posizioneAttuale, spriteContainer.transform.position);
                    spriteContainer.transform.position = posizioneAttuale;

                    shouldImpostarePosizione = true;
                }
            }
            // Only reads the container's X scale; nothing is flagged for scale.
            if (scala) scalaPercorsa = spriteContainer.transform.localScale.x;
    
            this.timerSampling = this.frequenzaSampling;
        }
        // Senza sampling non è possibile posizionare i nuovi sprite.
        else if (timerSampling - 0.001f < 0)
        {
            if (shouldImpostarePosizione) ImpostaPosizioneSamples(spriteContainer.transform.position);
            if (shouldImpostareRotazione) ImpostaRotazioneSamples(rotazioneDaImpostare);
    
            shouldImpostarePosizione = false;
            shouldImpostareRotazione = false;
        }
    
        // Colore e Alfa
        coloreAttuale = mySpriteRenderer.color;
        // coloreOld starts at the default Color, so unless the sprite has that colour, the first
        // Update copies its colour to the samples.
        if (coloreAttuale != coloreOld)
        {
            AggiornaColori();
            coloreOld = coloreAttuale;
        }

        // Aggiorno il sorting order se l'ho modificato nel frentempo
        if (disegnaSopraOld != disegnaSopra) AggiornaSortingOrder();

        // The timer goes negative before the next sample, so a frequency shorter than a frame
        // samples every other frame, with the catch-up branch in between.
        this.timerSampling -= Time.deltaTime;
    }

    // Chiamato per distruggere tutti i campioni
    public void DistruggiSamples()
    {
        // Destroy takes effect at the end of the frame. The sample arrays keep their destroyed
        // entries until OnEnable finds the container gone and rebuilds.
        if (spriteContainer != null) Destroy(spriteContainer);
    }

    // Chiamato quando viene disabilitata la posizione o la rotazione per non far vedere degli sprite brutti
    public void DisattivaSamples()
    {
        for (int i = 0; i < numeroSamples; i++)
        {
            samplesTransform[i].localPosition = Vector3.zero;
        }
    }

    public void ImpostaPosizioneSamples(Vector3 posizione)
    {
        for (int i = 0; i < numeroSamples; i++)
        {
            samplesTransform[i].position = posizione;
        }
    }
    public void ImpostaScalaSamples(Vector3 scala)
    {
        for (int i = 0; i < numeroSamples; i++)
        {
            samplesTransform[i].localScale = scala;
        }
    }
    public void ImpostaRotazioneSamples(Quaternion rotazione)
    {
        for (int i = 0; i < numeroSamples; i++)
        {
            samplesTransform[i].rotation = rotazione;
        }
    }

    // Rifaccio il container quando viene attivato nel caso fosse stato eliminato
    private void OnEnable()
    {
        // On the first activation, Unity calls OnEnable before Start, so this returns and the fade
        // tweens are built only on later enables.
        if (inizializzato == false) return;
        if (spriteContainer == null)
        {
            // The container and its samples are rebuilt if they were destroyed, for example by
            // DistruggiSamples.
            IstanziaOggettiSample();
        }
    
        for (int i = 0; i < numeroSamples; i++)
        {
            samplesObj[i].transform.SetParent(spriteContainer.transform);
    
            // Creates numeroSamples - 1 helper objects whose scale drives the fades. The first
            // helper carries the tweens for samples 0 and 1, and each later helper carries one, so
            // there is one tween per sample.
            if (i < numeroSamples - 1)
            {
                GameObject temp = new GameObject("SpriteMotionBlurTween");
                temp.transform.SetParent(spriteContainer.transform);

                // Each tween adds one to its helper's scale over numeroSamples * frequenzaSampling
                // * 4 seconds, for example 3 * 0.002 * 4 = 0.024 s. Blendable tweens on the same
                // helper add up, so the first helper grows from 1 to 3 and sample 0 ends at alpha
                // 1 - 2/4 = 0.5.
                if (i == 0) tweenScomparsa[0] = temp.transform.DOBlendableScaleBy(Vector3.one, numeroSamples * frequenzaSampling * 4f).SetEase(Ease.InExpo).OnUpdate(() =>
                {
                    if (samplesObj[0] != null)
                    {
                        SpriteRenderer spriteRenderer = samplesObj[0].GetComponent<SpriteRenderer>();
                        Color old = spriteRenderer.color;
                        spriteRenderer.color = new Color(old.r, old.g, old.b, 1 - ((temp.transform.localScale.x - 1f) / 4f));
                    }
                });

                // Copies i + 1 into a fresh local so that each closure keeps its own index instead
                // of sharing the loop variable.
                int indice = i + 1;
                tweenScomparsa[i + 1] = temp.transform.DOBlendableScaleBy(Vector3.one, numeroSamples * frequenzaSampling * 4).OnUpdate(() =>
                {
                    if (samplesObj[indice] != null)
                    {
                        SpriteRenderer spriteRenderer = samplesObj[indice].GetComponent<SpriteRenderer>();
                        Color old = spriteRenderer.color;
                        // The divisor shrinks by 0.05 per index. For example, sample 2, whose
                        // helper reaches scale 2, ends at 1 - 1/3.9, about 0.74.
                        spriteRenderer.color = new Color(old.r, old.g, old.b, 1 - Mathf.Clamp01((temp.transform.localScale.x - 1f) / (4f - (0.05f * indice))));
                    }
                });
            }
        }
    }
    private void OnDisable()
    {
        if (inizializzato == false) return;
        foreach (var tween in tweenScomparsa)
        {
            DOTween.Kill(tween);
        }

        // Samples are gathered onto the sprite with its rotation and unit scale, so nothing stays
        // at an old trail position.
        ImpostaPosizioneSamples(myTransform.position);
        ImpostaScalaSamples(Vector3.one);
        ImpostaRotazioneSamples(myTransform.rotation);

        // After a disable, all samples are hidden until the fade tweens set their alpha again.
        samplesSpriteRenderer[0].color = new Color(1, 1, 1, 0);
        for (int i = 1; i < numeroSamples; i++)
        {
            samplesSpriteRenderer[i].color = new Color(1, 1, 1, 0);
        }

        distanzaPercorsa = 0;
        scalaPercorsa = 0;
        rotazionePercorsa = 0;
    }

    private void AggiornaSortingOrder()
    {
        // Orders are derived from the sprite's current sortingOrder, so a change to that order is
        // also picked up whenever this runs.
        foreach (var spriteRenderer in samplesSpriteRenderer)
        {
            if (disegnaSopra) spriteRenderer.sortingOrder = mySpriteRenderer.sortingOrder + 1;
            else spriteRenderer.sortingOrder = mySpriteRenderer.sortingOrder - 1;
        }

        disegnaSopraOld = disegnaSopra;
    }
    private void AggiornaColori()
    {
        for (int i = 0; i < numeroSamples; i++)
        {
            Color oldColor = samplesSpriteRenderer[i].color;
            // Samples take the sprite's RGB but keep their own alpha, which is driven by the fade
            // tweens.
            samplesSpriteRenderer[i].color = new(coloreAttuale.r, coloreAttuale.g, coloreAttuale.b, oldColor.a);
        }
    }
}
