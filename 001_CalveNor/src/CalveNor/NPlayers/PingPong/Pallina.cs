/*
 * Moves a ping-pong ball along a single reusable tween and turns its contacts into points or new
 * shots. Collisione receives the type of collider struck. The types listed for either side award a
 * point; any other type builds a Bezier curve from the nearer paddle's copied parameters and
 * restarts the tween along it. When the tween finishes, PallinaCaduta sphere-casts below the ball
 * to score barrier or floor landings. Punto reports to the controller, parks the ball at the
 * origin and schedules cvg, which serves through Servizio and has the serving paddle recompute its
 * parameters.
 */
using System;
using UnityEngine;
using DG.Tweening;
using QuaroZo.Audio;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using CalveNor.Shared.NPlayers;

namespace CalveNor.NPlayers.PingPong
{
    public partial class Pallina : MonoBehaviour
    {
        public SortingLayer sortingLayerRacchetta;
        public float tempoAnimazioneIniziale;
        /// <summary>
        /// Duration in seconds of the ball tween. It is read only once, in Start, so later changes
        /// in the inspector do not alter the running tween.
        /// </summary>
        [DelayedAttribute]
        public float tempoAnimazione;

        [Header("Bezier")]
        public Transform bezierPuntoIniziale;
        public Transform bezierManigliaPuntoIniziale;
        public Transform bezierManigliaPuntoFinale;
        public Transform bezierPuntoFinale;
        /// <summary>
        /// Ball radius, limited to 0..1 in the inspector. It is used by both downward sphere casts
        /// in PallinaCaduta, passed to every CurvaBezier and drawn as the gizmo.
        /// </summary>
        [Range(0, 1), Header("Opzioni")]
        public float raggioPallina;
        public float modificatoreDirezione;
        public float modificatoreSpin;
        public float modificatorePotenza;
        public float coefficienteRimbalzo;
        public float altezzaArco;
        public AnimationCurve curvaAnimazione;

        [Header("Collisori")]
        public LayerMask layerMaskCollisori;
        [Header("Limiti")]
        public Transform puntoCentraleCampoNord;
        public Transform puntoCentraleCampoSud;
        public Transform posizioneServizioNord;
        public Transform posizioneServizioSud;
        [Header("References")]
        public Racchetta racchettaSud;
        public Racchetta racchettaNord;
        /// <summary>
        /// Floor height in world y. FixedUpdate treats any curve point more than 0.016 below it as
        /// under the floor.
        /// </summary>
        public float coordinataPavimento;
        public TrailRenderer trailRenderer;
        public SpriteRenderer spriteBordo;
        public SpriteRenderer spriteInterno;
        public ControllerPingPong controller;
        [Header("Suoni")]
        public AudioClip[] suoniPallina;
        /// <summary>
        /// Side that serves next. Punto sets it to the opposite of the scorer, and cvg consumes it.
        /// </summary>
        Player giocatoreCheServe;
        [ButtonInspector("Lancia", null, 0f, 1f, 1.25f, false, false, false)]
        [SerializeField]
        [Space]
        bool inspector_bottone_13;
        /// <summary>
        /// Single tween reused for every serve and shot. Because auto-kill is off, it stays valid
        /// after completing and can be given a new path and restarted.
        /// </summary>
        DG.Tweening.Tween tweenPallina;
        [HideInInspector] public bool isServing;
        /// <summary>
        /// These three are passed by reference into each CurvaBezier, so the curve code can update
        /// them, and their values carry over from one shot to the next.
        /// </summary>
        private Collider oldColliderToccato;
        private Collider colliderToccato;
        private Collider[] colliderToccati;
        /// <summary>
        /// Collider type of the last contact that produced a shot, since point contacts return
        /// before it is set. PallinaCaduta reads it to handle the CampoSbagliatoSud and
        /// CampoSbagliatoNord cases.
        /// </summary>
        private TipoCollisore ultimoCollisoreToccato;
        /// <summary>
        /// Curve of the current shot. It is null until the first paddle contact, and FixedUpdate
        /// and the trail colouring use it only when it is set.
        /// </summary>
        private CurvaBezier traiettoria;
        
        /// <summary>
        /// Paddle credited with the last shot. Only Collisione assigns it, so it stays null until
        /// the first contact, and Punto does not clear it.
        /// </summary>
        private Racchetta racchettaCheHaColpito;

        void Start()
        {
            // One tween carries the ball along its path (a curve, or a line for a serve); at its end the ball has fallen.
            PercorsoPallina percorso = new PercorsoPallina();
            // SetAutoKill(false) keeps the tween alive for ChangePath and Restart after it
            // completes. Pause stops it from running before the first serve, and OnComplete makes
            // PallinaCaduta the end-of-flight check.
            tweenPallina = DOTween.To(t => percorso.Posiziona(transform, t), 0f, 1f, tempoAnimazione).SetEase(curvaAnimazione).SetAutoKill(false).OnComplete(PallinaCaduta).Pause().Segui(percorso);
            // South serves first.
            giocatoreCheServe = Player.Red;
            // The first serve waits tempoAnimazioneIniziale seconds. cvg is looked up by name, so
            // renaming it breaks the call.
            Invoke(nameof(cvg), tempoAnimazioneIniziale);
        }

        private void FixedUpdate()
        {

            #region Genesi

            if (trailRenderer.emitting)
            {
                if (traiettoria != null)
                {
                    // The check samples the curve at the tween's elapsed fraction (0 to 1, not
                    // counting loops) instead of reading the transform. It runs only while the
                    // trail is emitting and a shot curve exists.
                    float progressoTween = tweenPallina.ElapsedPercentage(false);
                    (Vector3, Vector3) posizione_direzione = traiettoria.GetPositionAndDirection(progressoTween);
                    Vector3 posizioneCurva = posizione_direzione.Item1;

                    // Vis trail strano
                    if (posizioneCurva.y <= coordinataPavimento - 0.016f)
                    {
                        Debug.Log("Vis trail strano - Print 1");
                        PulisciTrail();
                    }

                }
                
            }

            #endregion

        }

        /// <summary>
        /// Handles a contact of the given collider type. The nearer paddle is chosen by z distance
        /// alone, with ties going to south. For example, with the ball at z 0.2, the south paddle
        /// at -1.5 and the north one at 1.5, the distances are 1.7 and 1.3, so north is used. Its
        /// parameters are copied before the point check runs.
        /// </summary>
        public void Collisione(TipoCollisore tipoCollisione)
        {
            Vector3 posizioneRacchettaSud = racchettaSud.transform.position;
            Vector3 posizioneRacchettaNord = racchettaNord.transform.position;
            float distanzaSud = Mathf.Abs(posizioneRacchettaSud.z - transform.position.z);
            float distanzaNord = Mathf.Abs(posizioneRacchettaNord.z - transform.position.z);
            Racchetta raccehttaVicina = distanzaSud <= distanzaNord ? racchettaSud : racchettaNord;
            Racchetta.Parametri parametri = raccehttaVicina.PrendiParametriCollisione();

            // Trail colour comes from the intensity of the previous curve, because the new one is
            // built further down. Intensity 0 gives white, 1 gives red and 0.5 a mid tone; with no
            // curve yet it stays white.
            float intensitaColpo = this.traiettoria != null ? this.traiettoria.GetIntensity() : 0f;
            Gradient gradienteTrail = trailRenderer.colorGradient;
            gradienteTrail.colorKeys = new GradientColorKey[] { new GradientColorKey(Color.Lerp(Color.white, Color.red, intensitaColpo), intensitaColpo) };
            trailRenderer.colorGradient = gradienteTrail;


            // Punto
            bool puntoColpiSud = tipoCollisione == TipoCollisore.CampoCentroNord || tipoCollisione == TipoCollisore.RetinaFacciataNord || tipoCollisione == TipoCollisore.CampoBloccoNord || tipoCollisione == TipoCollisore.CampoSbagliatoNord || tipoCollisione == TipoCollisore.RetinaToccanteNord;
            bool puntoColpiNord = tipoCollisione == TipoCollisore.CampoCentroSud || tipoCollisione == TipoCollisore.RetinaFacciataSud || tipoCollisione == TipoCollisore.CampoBloccoSud || tipoCollisione == TipoCollisore.CampoSbagliatoSud || tipoCollisione == TipoCollisore.RetinaToccanteSud;
            // North-side types score for Red and south-side types for Blue. Any other type falls
            // through to building a new shot.
            if (puntoColpiSud) Punto(Player.Red);
            if (puntoColpiNord) Punto(Player.Blue);
            // A point parks the ball until the next serve.
            if (puntoColpiSud || puntoColpiNord) return;


            // The shot curve runs from the ball's current position through the two handle
            // transforms to the end transform. It uses the copied paddle parameters, or a new
            // Parametri with all values zero when none came back.
            var traiettoria = new CurvaBezier(
                ref curvaAnimazione,
                ref tweenPallina, 
                transform.position,
                bezierManigliaPuntoIniziale.transform.position, 
                bezierManigliaPuntoFinale.transform.position, 
                bezierPuntoFinale.transform.position, 
                parametri ?? new Racchetta.Parametri(), 
                modificatoreDirezione, 
                modificatoreSpin, 
                modificatorePotenza, 
                ref oldColliderToccato, 
                ref colliderToccato, 
                ref colliderToccati, 
                layerMaskCollisori,
                raggioPallina 
                );

            this.traiettoria = traiettoria;

            // GetPosizioneRetina is given the fixed start and end markers, not the ball. Only the
            // z of the second returned point is used, in the correction below.
            var (posizioneRetina, posizioneRetinaSuolo) = CurvaBezier.GetPosizioneRetina(bezierPuntoIniziale.position,
                bezierPuntoFinale.position);

            // When the curve's raggioMassimoZ exceeds the z of its ground destination, the curve
            // is rebuilt. The new end point keeps the ball's own x and y and takes its z from
            // posizioneRetinaSuolo, and the rebuilt curve replaces the stored one.
            if (traiettoria.raggioMassimoZ > traiettoria.posizioneDestinazioneSuolo.z)
            {
                traiettoria = new CurvaBezier(
                    ref curvaAnimazione,
                    ref tweenPallina,
                    transform.position,
                    bezierManigliaPuntoIniziale.transform.position,
                    bezierManigliaPuntoFinale.transform.position,
                    bezierPuntoFinale.transform.position,
                    parametri ?? new Racchetta.Parametri(),
                    modificatoreDirezione,
                    modificatoreSpin,
                    modificatorePotenza,
                    ref oldColliderToccato,
                    ref colliderToccato,
                    ref colliderToccati,
                    layerMaskCollisori,
                    raggioPallina,
                    puntoArrivoPersonalizzato: new Vector3(transform.position.x, transform.position.y, posizioneRetinaSuolo.z)
                );
                // These rays only visualise the two points in the Scene view for 2 seconds.
                Debug.DrawRay(posizioneRetina, Vector3.down * 5, Color.cyan, 2f);
                Debug.DrawRay(posizioneRetinaSuolo, Vector3.down * 5, Color.green, 2f);
                Debug.DrawRay(posizioneRetinaSuolo, Vector3.up * 5, Color.gray, 2f);
                Debug.Log("Corresso", this);
                this.traiettoria = traiettoria;
            }

            // ChangePath comes before Restart so that the restarted tween runs along the new curve
            // from its beginning.
            tweenPallina.ChangePath(traiettoria);
            tweenPallina.Restart();

            StartCoroutine(traiettoria.Draw());
            ultimoCollisoreToccato = tipoCollisione;

            Player giocatore = raccehttaVicina == racchettaSud ? Player.Red : Player.Blue;
            bool deboleI = false;
            // A shot with power 0.3 or less plays the second clip from the opposite side's list
            // instead of a ball sound (a south hit plays north's). With null parameters the lifted
            // comparison is false, so the random ball sound plays.
            if (parametri?.potenza <= 0.3f)
            {
                if (giocatore == Player.Red)
                {
                    controller.NORD.suoneria.PlayAudioOneShot(controller.NORD.suoniG[1]);
                }

                if (giocatore == Player.Blue)
                {
                    controller.SUD.suoneria.PlayAudioOneShot(controller.SUD.suoniG[1]);
                }

                deboleI = true;
            }

            if (!deboleI) PlayRandomBallSound();
            
            // Same paddle as raccehttaVicina. It is stored for PallinaCaduta to credit barrier
            // landings.
            racchettaCheHaColpito = raccehttaVicina == racchettaSud ? racchettaSud : racchettaNord;
        }

        /// <summary>
        /// Runs when the tween completes. Both checks cast a sphere of the ball's radius one unit
        /// straight down against layerMaskCollisori and test the hit object's layer by name. If
        /// neither qualifies, nothing happens: no point is scored and no serve is scheduled.
        /// </summary>
        void PallinaCaduta()
        {
            // Controlla se ha toccato la barriera
            RaycastHit barrieraHit;
            bool haToccatoBarriera = Physics.SphereCast(transform.position, raggioPallina, Vector3.down, out barrieraHit, 1f, layerMaskCollisori) &&
                                     Helpers.GetTheGoddamnLayerPuttoFuoriDalDeseidero(barrieraHit.collider.gameObject, "Barriera");

            if (haToccatoBarriera)
            {
                float xHit = barrieraHit.point.x;

                // Before any paddle has hit, the barrier side decides: positive x scores for Red,
                // otherwise Blue. After that, the point goes to the side of the paddle that hit
                // last, whichever side of the barrier was struck.
                if (xHit > 0)
                {
                    if (racchettaCheHaColpito == null)
                    {
                        Punto(Player.Red);
                        PulisciTrail();
                        return;
                    }
                    
                    if (racchettaCheHaColpito == racchettaSud)
                    {
                        Punto(Player.Red);
                    }
                    else
                    {
                        Punto(Player.Blue);
                    }
                    PulisciTrail();
                }
                else
                {
                    if (racchettaCheHaColpito == null)
                    {
                        Punto(Player.Blue);
                        PulisciTrail();
                        return;
                    }
                    
                    if (racchettaCheHaColpito == racchettaSud)
                    {
                        Punto(Player.Red);
                    }
                    else
                    {
                        Punto(Player.Blue);
                    }
                    PulisciTrail();
                }

            }

            // Controlla se ha toccato il pavimento
            RaycastHit pavimentoHit;
            // Because && binds tighter than ||, this is true for a floor hit, or, with no hit
            // needed, when the last shot contact was CampoSbagliatoSud or CampoSbagliatoNord.
            bool haToccatoPavimento = Physics.SphereCast(transform.position, raggioPallina, Vector3.down, out pavimentoHit, 1f, layerMaskCollisori) &&
                                      Helpers.GetTheGoddamnLayerPuttoFuoriDalDeseidero(pavimentoHit.collider.gameObject, "Pavimento") ||
                                      (ultimoCollisoreToccato == TipoCollisore.CampoSbagliatoSud || ultimoCollisoreToccato == TipoCollisore.CampoSbagliatoNord);

            if (haToccatoPavimento)
            {
                // Both x branches below give the same result, so only zHit matters. A landing at z
                // 0.4 scores for Blue; a landing at z -0.4 or exactly 0 scores for Red.
                float xHit = pavimentoHit.point.x;
                float zHit = pavimentoHit.point.z;

                // These two contact types decide the point on their own, before the hit
                // coordinates are used: CampoSbagliatoSud scores for Blue and CampoSbagliatoNord
                // for Red.
                if (ultimoCollisoreToccato == TipoCollisore.CampoSbagliatoSud || ultimoCollisoreToccato == TipoCollisore.CampoSbagliatoNord)
                {
                    if (ultimoCollisoreToccato == TipoCollisore.CampoSbagliatoSud)
                    {
                        Punto(Player.Blue);
                        PulisciTrail();
                    }
                    else
                    {
                        Punto(Player.Red);
                        PulisciTrail();
                    }

                    return;
                }

                // Determina il punteggio basato sulla posizione della X
                if (xHit > 0)
                {
                    if (zHit > 0)
                    {
                        Punto(Player.Blue);
                    }
                    else
                    {
                        Punto(Player.Red);  
                    }
                }
                else
                {
                    if (zHit > 0)
                    {
                        Punto(Player.Blue);
                    }
                    else
                    {
                        Punto(Player.Red);
                    }

                }
                PulisciTrail();
            }

        }

        /// <summary>
        /// Starts a serve for the given side along the straight path. The end point is computed
        /// from the ball's position before the ball is moved, which after Punto is the origin. So a
        /// Red serve ends at (0, 0, 3.5) and a Blue serve at (0, 0, -3.5). The start point sits
        /// 0.035 below the side's serve transform.
        /// </summary>
        void Servizio(Player player)
        {
            Vector3 direzioneServizio = player == Player.Red ? Vector3.forward : -Vector3.forward;
            direzioneServizio.Normalize();

            if (player == Player.Blue)
            {
                tweenPallina.ChangeValues(posizioneServizioNord.transform.position - new Vector3(0,0.035f,0),
                    transform.position + direzioneServizio * 3.5f);
                transform.position = posizioneServizioNord.position;
            }
            else
            {
                tweenPallina.ChangeValues(posizioneServizioSud.transform.position - new Vector3(0, 0.035f, 0),
                    transform.position + direzioneServizio * 3.5f);
                transform.position = posizioneServizioSud.position;
            }

            tweenPallina.Restart();

            // The serving side's paddle then recomputes its stored parameters, which Collisione
            // later copies through PrendiParametriCollisione.
            if (player == Player.Red)
            {
                racchettaSud.CalcolaParametri();
            }
            else
            {
                racchettaNord.CalcolaParametri();
            }
        }


        // Gizmos righe carine
        void OnDrawGizmos()
        {
            Gizmos.DrawWireSphere(transform.position, raggioPallina);
        }
        
        void PulisciTrail()
        {
            StartCoroutine(PulisciTrailCoroutine());
        }

        /// <summary>
        /// Emission stays off from the clear until the end of the current frame, then resumes.
        /// </summary>
        IEnumerator PulisciTrailCoroutine()
        {
            trailRenderer.emitting = false;
            trailRenderer.Clear();
            yield return new WaitForEndOfFrame();
            trailRenderer.emitting = true;
        }
        /// <summary>
        /// Reports the point to the controller and resets the ball. The scorer does not serve next:
        /// a Blue point makes Red serve. The serve follows 3 seconds later, with the trail cleared
        /// half a second before it, and both are scheduled by method name.
        /// </summary>
        public void Punto(Player player)
        {
            controller.Punto(player);

            // The tween is paused, rewound and has its values cleared both before and after the
            // restart. It therefore ends this method paused at its start, with the ball at the
            // origin.
            tweenPallina.Pause();
            tweenPallina.Rewind(false);
            tweenPallina.ChangeValues(null, null);
            tweenPallina.Restart();
            transform.position = Vector3.zero;

            giocatoreCheServe = player == Player.Blue ? Player.Red : Player.Blue;

            tweenPallina.Pause();
            tweenPallina.Rewind(false);
            tweenPallina.ChangeValues(null, null);

            Invoke(nameof(cvg), 3f);
            Invoke(nameof(PulisciTrail), 2.5f);
        }
        
        /// <summary>
        /// Target of the Invoke calls in Start and Punto. It serves for whichever side
        /// giocatoreCheServe holds when it fires.
        /// </summary>
        void cvg()
        {
            Servizio(giocatoreCheServe);
        }
        /// <summary>
        /// Forwards to the north paddle's CPUCaso.
        /// </summary>
        void cvh()
        {
            racchettaNord.CPUCaso();
        }

    }
}
