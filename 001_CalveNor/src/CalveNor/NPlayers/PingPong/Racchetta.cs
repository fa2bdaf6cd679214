/*
 * Drives a paddle and prepares the parameters of its next shot. Each physics step, FixedUpdate
 * slides the paddle sideways toward the ball, or, for a CPU paddle in some cases, toward the south
 * court centre, and tilts it in proportion to its x. CalcolaParametri fills the shared parametri:
 * direction comes from Race for a CPU paddle or from the first finger's gesture for a player, and
 * power and spin come from FingerManager. Pallina calls CalcolaParametri on a serve and copies the
 * values through PrendiParametriCollisione on each contact.
 */
using System.Linq;
using UnityEngine;
using CalveNor.Shared.NPlayers;
using Util.Utilita;

namespace CalveNor.NPlayers.PingPong
{
    public partial class Racchetta : MonoBehaviour
    {
        public Player giocatore;
        [Tooltip("Si muove da sola")]
        public bool CPU;

        /// <summary>
        /// Per-step limit on a CPU paddle's x offset toward its target, applied before the time
        /// scaling in FixedUpdate.
        /// </summary>
        public float velocitaCPU;

        /// <summary>
        /// Scales the maximum step passed to MoveTowardsStraightLine on each physics step.
        /// </summary>
        public float lerpVelocitaRacchetta;
        public ControllerPingPong controllerLivello;
        public Parametri parametri;

        [Header("La Y della racchetta")]
        public float altezzaRacchetta;

        [Header("SAMPLE")]
        [Tooltip("Numero sample sui quali calcolare il vettore di tiro")]
        public int numeroSampleVettoreTiro;
        /// <summary>
        /// Length in seconds of the initial window in which every gesture sample sets the
        /// direction.
        /// </summary>
        public float secondiSuCuiFareIlSampling;
        public float angoloMassimoConsentitoGesture;
        /// <summary>
        /// Time since the last periodic gesture sample. It resets about 30 times a second.
        /// </summary>
        private float tempoTraSample;

        /// <summary>
        /// Accumulated time for the gesture window. It is only ever increased, so once it passes
        /// the window, only the periodic angle-checked samples apply.
        /// </summary>
        private float timerSample;
        [Header("Reference")]
        public Pallina pallina;

        private Transform myTransform;

        [System.Serializable]
        public class Parametri
        {
            public float spin;
            public float direzione;
            public float potenza;

            public void Azzera()
            {
                spin = 0;
                direzione = 0;
                potenza = 0;
            }

            public void LogParametri()
            {
                Debug.Log($"{nameof(Racchetta)}>>>>> parametri: spin: {spin} direzione: {direzione} potenza:{(int)potenza} >>>>>>>>>");
            }
        }

        private void Start()
        {
            myTransform = transform;
        }

        void FixedUpdate()
        {
            // The target is the ball, unless this is a CPU paddle and GetNorthSouthLine returns
            // false for the ball's z against the north centre z. In that case the target is the
            // south centre.
            Vector3 direzione = PingPongLineUtility.GetNorthSouthLine(pallina.transform.position.z, pallina.puntoCentraleCampoNord.position.z) || !CPU ? pallina.transform.position - myTransform.position : pallina.puntoCentraleCampoSud.position - myTransform.position;

            // A CPU paddle clamps x to plus or minus velocitaCPU. A player paddle clamps x to plus
            // or minus 0.625 and multiplies it by 4, so its offset is at most 2.5.
            if (CPU)
            {
                direzione.x = Mathf.Clamp(direzione.x, -velocitaCPU, velocitaCPU);
            }
            else
            {
                float distanzaRaggio = 1.25f / 2;
                direzione.x = Mathf.Clamp(direzione.x, -distanzaRaggio, distanzaRaggio);

                int multiplicatore = 4;
                direzione.x *= multiplicatore;
            }
            direzione.z = 0;

            // The offset is scaled by delta time times 30. Inside FixedUpdate, Unity's deltaTime
            // is the fixed step, so with a 0.02 s step, a player offset of 2.5 moves the target by
            // 1.5 units.
            Vector3 destinazione = myTransform.position + (direzione * (Time.deltaTime * 30f));

            // MoveTowardsStraightLine caps the step at lerpVelocitaRacchetta times delta time. The
            // rotation is then lerped 85% of the way each step toward an x angle of -36 degrees
            // per unit of local x, for example -18 degrees at x 0.5.
            myTransform.localPosition = Util.Utilita.PingPongLineUtility.MoveTowardsStraightLine(myTransform.localPosition, destinazione,
                        lerpVelocitaRacchetta * Time.deltaTime);
            // Se è invertito il segno della x cambia la direzione x in cui ruota la racchetta
            myTransform.localRotation = Quaternion.Lerp(myTransform.localRotation,
                Quaternion.Euler(myTransform.localPosition.x * 360 / -10f, transform.localEulerAngles.y, transform.localEulerAngles.z), 0.85f);
        }

        /// <summary>
        /// Sets the paddle's height from raycasts. It does nothing when Race.Corretto() is false.
        /// </summary>
        public void CPUCaso()
        {
            RaycastHit hitCarino;
            // The ball's half of the table picks the layer name, with z above 0 giving
            // PallinaNord. The mask then keeps every layer except that one.
            string nomeLayerDestinazione = pallina.transform.position.z > 0 ? "PallinaNord" : "PallinaSud"; 
            int layerDestinazione = LayerMask.NameToLayer(nomeLayerDestinazione);

            // Invertire layer destinazione
            int maschera = 1 << layerDestinazione;
            maschera = ~maschera;

            bool ricerca = Physics.Raycast(pallina.transform.position, Vector3.left, out hitCarino, Mathf.Infinity, maschera);

            if (Race.Corretto())
            {
                float campo = Race.GetSenso();

                // The probe direction is the hit normal of the leftward ray, or the right vector
                // when nothing was hit, scaled by campo. It is used only when it points the same
                // way as Race.GetVec3().
                if (Vector3.Dot(ricerca ? hitCarino.normal * campo : Vector3.right * campo, Race.GetVec3()) > 0)
                {
                    var collisore = Physics.RaycastAll(pallina.transform.position, ricerca ? hitCarino.normal * campo : Vector3.right * campo, Mathf.Infinity, pallina.layerMaskCollisori).Select(uccello => uccello.point.y);

                    if (collisore.Count() >= 2)
                    {
                        Debug.Log("Hai mai visto un cazzo circolare eh non so se hai visto..", this);
                    }

                    // With exactly one hit along the probe, its y is used; with none or several,
                    // the ball's y is kept.
                    float Y = collisore.Count() == 1 ? collisore.First() : pallina.transform.position.y;

                    // The magnitude of campo, truncated, picks the multiverso entry: campo 1 or -1
                    // uses index 0, and 2 or -2 uses index 1. The paddle takes height Y, and that
                    // body's local y is zeroed.
                    Rigidbody body = multiverso[Mathf.Abs((int)campo) - 1];

                    transform.position = new Vector3(transform.position.x, Y, transform.position.z);
                    body.transform.localPosition = new Vector3(body.transform.localPosition.x, 0, body.transform.localPosition.z);
                }

                return;
            }

        }

        /// <summary>
        /// Recomputes parametri for the next shot; Pallina.Servizio calls it for the serving
        /// paddle. The x of the local direzione, multiplied by a side factor, becomes
        /// parametri.direzione.
        /// </summary>
        public void CalcolaParametri()
        {
            #region CPU
            Vector3 direzione = Vector3.zero;
            Player giocatoreGiusto = giocatore == Player.Red ? Player.Blue : Player.Red;
            // giocatoreGiusto is the side the shot goes to, the other one; aiming at itself would be a fault.
            if (giocatoreGiusto == giocatore)
            {
                Debug.LogError("STO TIRANDO A ME STESSO!!!");
                return;
            }

            if (CPU)
            {
                // A CPU serve is recognised only when the ball's position equals one of the serve
                // transforms under Unity's Vector3 equality (which tolerates only tiny
                // differences) and isServing is set.
                bool giocatoreValido = (pallina.transform.position == pallina.posizioneServizioNord.position || pallina.transform.position == pallina.posizioneServizioSud.position) && pallina.isServing;

                Vector3 direzioneRaw;
                if (Race.Corretto())
                {
                    direzioneRaw = Race.GetVec3();
                }
                else
                {
                    // Without Race, the raw aim is the unit vector from the north serve point to
                    // the south one.
                    direzioneRaw = (pallina.posizioneServizioSud.position - pallina.posizioneServizioNord.position).normalized;

                }

                float giocatoreNord = 1;
                float giocatoreSud = -1;

                // The aim's z is then forced toward the receiver: -1 when Red receives, +1 when
                // Blue does.
                if (giocatoreGiusto == Player.Red)
                {
                    direzioneRaw.z = giocatoreSud;
                }

                if (giocatoreGiusto == Player.Blue)
                {
                    direzioneRaw.z = giocatoreNord;
                }
                if (giocatoreValido)
                {
                    var generaASyncrono = Race.Genera().Thread();

                    // On a serve, x comes from Race.Genera().Thread() clamped to -1..1, y is zero,
                    // and z is the normalised aim's z.
                    Vector3 cucu = new Vector3(Mathf.Clamp(generaASyncrono.Item1, -1, 1), 0, direzioneRaw.normalized.z);
                    direzione = cucu;
                    Debug.DrawLine(pallina.posizioneServizioSud.position, pallina.posizioneServizioNord.position, Color.blue, 2);
                }
                else
                {
                    direzione = direzioneRaw.normalized;
                }
            }
            #endregion

            #region GESTURE ACCHETTA
            else
            {
                // A player paddle takes its aim from the first finger. Without one, direzione
                // stays zero, so parametri.direzione becomes 0 while power and spin are still
                // read.
                Finger main = FingerManager.GetFirstFinger();
                if (main != null)
                {
                    // For Blue, both vectors are taken the other way round: paddle minus ball, and
                    // target minus start.
                    Vector3 direzionePallina = giocatore == Player.Blue ? transform.position - pallina.transform.position : pallina.transform.position - transform.position;
                    Vector3 direzioneFinger = giocatore == Player.Blue ? main.gestureTargetPosition - main.gestureStartPosition : main.gestureStartPosition - main.gestureTargetPosition;

                    // Finger x is divided by 100 and clamped to plus or minus 10, so a swipe of
                    // 350 along x gives 3.5 and one of 1500 gives 10.
                    if (timerSample < secondiSuCuiFareIlSampling)
                    {
                        timerSample += Time.fixedDeltaTime;                                   //Controllo che il gesture del finger non sia stato fatto troppo tempo fa ( codice brutto o da mettere a posto ), ma comunque migliora il feeling 
                        direzione.x = Mathf.Clamp(direzioneFinger.x / 100, -10f, 10f);
                    }                                                            //In questo modo è come se si prendono i parametri dall'ultimo gesture fatto, solo quello, non tutto ciò che viene fatto per tutto il tempo in cui il dito striscia sullo schermo 
                                                                                 //quindi nel momento in cui viene fatto un gesture ed il campione viene utilizzato, il seguente campione sara calcolabile soltanto dopo l'ultima scadenza
                    tempoTraSample += Time.fixedDeltaTime;
                    // After the window, about every 0.0333 seconds the latest gesture is accepted
                    // only if its angle to the ball direction is below
                    // angoloMassimoConsentitoGesture; otherwise x stays 0.
                    if (tempoTraSample > 0.033337f)
                    {
                        if (timerSample > secondiSuCuiFareIlSampling)
                        {
                            Debug.Log(Vector3.Angle(direzionePallina, direzioneFinger));
                            if (Vector3.Angle(direzionePallina, direzioneFinger) < angoloMassimoConsentitoGesture)
                                direzione.x = Mathf.Clamp(direzioneFinger.x / 100, -10f, 10f);
                        }
                        tempoTraSample = 0;
                    }
                }
            }
            #endregion

            //Otteniamo la potenza e il cutting ground da FINGERS MANAGER
            FingerManager.GetParameters(ref parametri.potenza);
            // Power and spin are written straight into the shared parametri by reference.
            FingerManager.GetCuttingGround(ref parametri.spin);

            // Calcolo direzione Z di riferimento
            float segno = 0;

            // For a CPU paddle the factor is the aim's z, via the dot product with forward; for a
            // player it is +1 on Blue and -1 on Red. For example, a Red player's aim x of 2 gives
            // direzione -2.
            if (CPU)
                segno = Vector3.Dot(direzione, Vector3.forward);
            else
                segno = giocatore == Player.Blue ? 1f : -1f;

            parametri.direzione = segno * direzione.x;
        }

        // Gizmos righe carine
        public void OnDrawGizmos()
        {
            Gizmos.DrawWireSphere(pallina.transform.position, pallina.raggioPallina);
        }

        
        /// <summary>
        /// Unregisters this paddle for the given touch through finger; OnKeep registers it.
        /// </summary>
        public void OnRelease(Tocco tocco)
        {
            finger.UnRegister(tocco, this);
        }

        public void OnKeep(Tocco tocco)
        {
            finger.Register(tocco, this);
        }


        /// <summary>
        /// Returns a new copy of the current values, so a shot keeps them even if CalcolaParametri
        /// later changes parametri. It never returns null.
        /// </summary>
        public Parametri PrendiParametriCollisione()
        { 
            Parametri paramss = new Parametri
            {
                direzione = this.parametri.direzione,
                potenza = this.parametri.potenza,
                spin = this.parametri.spin
            };

            return paramss;
        }
    }
}
