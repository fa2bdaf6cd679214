/*
 * Drags a physics object by touch, giving each touch an anchor: a child GameObject that follows
 * the finger while forces pull the rigidbody toward it. OnPress records the object's depth in
 * distanzaDallOggetto and adds a Vincolo to listaVincoli. OnKeep moves that anchor under the
 * cursor, either at the stored depth or onto a camera-facing plane, and FixedUpdate pushes the
 * body toward the first anchor. The first grab swaps in the opzioniRigidbodyPreso drag and fires
 * eventoOnBeginDrag. The last release pushes or snaps the body, clamps the rigidbody's velocity,
 * restores the drag saved in Start and fires eventoOnEndDrag. Start must run before any press,
 * because it caches the camera and the rigidbodies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trascina un oggetto con un tocco (non fa scattare gli eventi Touchable). L'oggetto è raccolto.
/// 
/// Attaccalo ad un oggetto e assegna la telecamera che lo guarda.
/// 
/// A differenza di Touchable questo componente è per gli oggetti e non per il tocco! Lo puoi comunque usare insieme 
/// a Touchable nello stesso oggetto perchè Touchable si riferisce al tocco degli oggetti.
/// </summary>
[RequireComponent(typeof(Touchable))]
public partial class Draggable : MonoBehaviour
{
    /// <summary>
    /// One anchor for each touch that holds the object. owner and tocco tie it back to this
    /// component and to its touch. transform is the runtime anchor object, and FixedUpdate uses its
    /// position both as the target and as the point where force is applied.
    /// </summary>
    [Serializable]
    public class Vincolo
    {
        public Draggable owner;
        [HideInInspector]
        public Tocco tocco;

        public int fingerIdTocco;

        public Transform transform;

        /// <summary>
        /// Set by OnPress only for 3D drags with usaPianoOrthographic. OnKeep then intersects each
        /// cursor ray with this plane instead of using a fixed depth.
        /// </summary>
        public Plane pianoOrthographic;
        
        /// <summary>
        /// Moves only the anchor. The body follows it through the forces applied in FixedUpdate, or
        /// is snapped onto it on a 2D release.
        /// </summary>
        public void SetPosizione(Vector3 posizione)
        {
            transform.position = posizione;
        }
    }

    public enum Modalita
    {
        CameraPlane = 0,
        TriggerCollider = 1
    }

    [System.Serializable]
    public class OpzioniDistanzaMassima
    {
        [Tooltip("La distanza massima permessa")]
        public float distanzaMassimaVincolo = 1f;

        [Tooltip("Se TRUE la distanza massima viene calcolata in 2D e non in 3D (non prende per esempio in considerazione l'altezza")]
        public bool distanzaMassimaCalcolataSuUnPiano;
       
        /// <summary>
        /// The chosen component is zeroed before clamping: when Y is excluded, a vector (0, 5, 3)
        /// becomes (0, 0, 3), and with a limit of 1 it becomes (0, 0, 1).
        /// </summary>
        [Tooltip("Escludo un'asse? Così la distanza viene calcolata solo su un piano")]
        [EnableIf("distanzaMassimaCalcolataSuUnPiano")]
        public Asse asseDaEscluderePerIlCalcoloDellaDistanza;
    }

    [System.Serializable]
    public class OpzioniRigidbody
    {
        public float drag;
        public float angularDrag;
    }

    [Tooltip("2D o 3D?")]
    public Dimensioni dimensione;

    [Tooltip("CameraPlane: Trascina l'oggetto perpendicolarmente alla camera\n" + 
            "TriggerCollider: Trascina l'oggetto SOLO su un tipo di collider scelto")]
    [Header("Opzioni comuni"),Space]
    public Modalita modalita;

    [EnableIf("IsTriggerColliderMode", false)]
    [Indent]
    public LayerMask layerMaskCollider;

    [EnableIf("IsTriggerColliderMode", false)]
    [Indent]
    [Tooltip("Mettila bassa per performance migliori")]
    public float distanzaRaycast = 5f;

    [SpaceStackable]
    [SerializeField, EnableIf("IsTriggerColliderMode", false)] private bool inspector_spaceAttribute_71;

    [Tooltip("Se TRUE limita la distanza dall'anchor al vincolo. Utile per non applicare forze troppo potenti")]
    public bool limitaDistanzaMassimaVincolo;

    [EnableIf("limitaDistanzaMassimaVincolo")]
    public OpzioniDistanzaMassima opzioniDistanzaMassima;

    [SpaceStackable]
    [SerializeField, EnableIf("limitaDistanzaMassimaVincolo")] private bool inspector_spaceAttribute_35;

    [Tooltip("Se TRUE l'oggetto viene raccolto dal centro. Se FALSE dalla posizione dove si è toccato")]
    public bool centerOfMass = true;

    [EnableIf("centerOfMass", false), Indent, Tooltip("Se TRUE l'oggetto non segue il dito ma la posizione del tocco iniziale")]
    public bool usaOffset;

    /// <summary>
    /// OnPress ignores further presses once listaVincoli holds this many anchors, so at 0 the
    /// object can never be grabbed.
    /// </summary>
    [Range(0, 10)]
    [Tooltip("Massimo numero di tocchi possibili su un oggetto")]
    public int vincoliMassimiSuOggetto = 1;

    /// <summary>
    /// Added to modificatoreForzaRaggiungiTocco to scale the unit direction in FixedUpdate and the
    /// release offset in OnRelease.
    /// </summary>
    [Tooltip("La velocita dell'oggetto per raggiungere il tocco")]
    public float potenza = 10f;

    /// <summary>
    /// Caps the length of the combined force vector each physics step, after the direction term and
    /// direzione2 have been added together.
    /// </summary>
    [Tooltip("Forza massima che verrà applicata al singolo vincolo")]
    public float forzaMassimaPerVincolo = 1000f;

    [Tooltip("Se TRUE il tocco non intercetta i Kinematic (anche se dopo diventano nonKinematic)")]
    public bool ignoraKinematic;
    
    /// <summary>
    /// Applied when the first anchor is created. The last release puts back the values that Start
    /// read from the rigidbody.
    /// </summary>
    [Tooltip("Drag da applicare al rigidbody quando è raccolto")]
    public OpzioniRigidbody opzioniRigidbodyPreso = new Draggable.OpzioniRigidbody()
    {
        drag = 20,
        angularDrag = 20f
    };

    [Header("Opzioni specifiche"), Space]
    [EnableIf("IsCameraPlaneMode && Is3D", true)]
    [Tooltip("Se TRUE si trascina su un piano perpendicolare alla camera e non su una curva. DISATTIVA se la telecamera può girare!")]
    public bool usaPianoOrthographic;

    [Tooltip("Se TRUE sui livelli selezionati il tocco non funziona")]
    public bool bloccaRaycastSuCertiLayerMask;

    [Indent, EnableIf("bloccaRaycastSuCertiLayerMask", false)]
    [Tooltip("Il tocco non può andare su questi livelli")]
    public LayerMask layerMaskBloccaRaycast;

    [SpaceStackable]
    [SerializeField, EnableIf("bloccaRaycastSuCertiLayerMask", false)] private bool inspector_spaceAttribute_45;

    [Tooltip("La telecamera da considerare")]
    public Camera telecamera;

    [SpaceStackable]
    [SerializeField, EnableIf("centerOfMass", false)] private bool inspector_spaceAttribute_72;

    [Tooltip("Quando l'oggetto viene lasciato questo modificatore si applica alla sua velocita")]
    public float modificatorePotenzaThrow = 1f;

    [Tooltip("Tipo di forza da applicare. Utile per considerare la massa degli oggetti"), EnableIf("Is3D", false)]
    public ForceMode tipoForza = ForceMode.Force;

    [Tooltip("Tipo di forza da applicare. Utile per considerare la massa degli oggetti"), EnableIf("Is2D", false)]
    public ForceMode2D tipoForza2D = ForceMode2D.Force;

    [ButtonInspector("ImpostaTouchable"), SpaceAttribute]
    [SerializeField]  private bool inspector_bottone_87;

    [Header("Eventi")]
    [Tooltip("Chiamato al primo (e solo al primo) tocco sull'oggetto")]
    [Space]
    public EventoTocco eventoOnBeginDrag;

    [Tooltip("Chiamato quando tutti i tocchi sull'oggetto sono stati lasciati")]
    public EventoTocco eventoOnEndDrag;

    /// <summary>
    /// Kept in press order. FixedUpdate drives the body only from index 0, which is the oldest
    /// touch still held.
    /// </summary>
    public List<Draggable.Vincolo> listaVincoli = new List<Vincolo>();

    private OpzioniRigidbody opzioniRigidbodyIniziali;

    private Rigidbody myRigid = null;

    private Rigidbody2D myRigid2D = null;

    private Transform myTransform;

    /// <summary>
    /// Il tocco che ha preso questo oggetto
    /// </summary>
    [HideInInspector]
    public Touchable touchable;

    /// <summary>
    /// Depth passed as z to ScreenToWorldPoint in OnKeep and OnRelease. In 3D it is the object's
    /// distance from the camera, or its depth along the camera's forward when usaPianoOrthographic
    /// is set. In 2D it is the distance from the object's position to tocco.posizioneDelCursore.
    /// Every press overwrites it, so with several touches it holds the value from the latest press.
    /// </summary>
    private float distanzaDallOggetto;

    private float distanzaDallOggettoNonProiettatoSulNearClipPlane;

    private float nearClipPlane;

    private Transform telecameraTransform;

    private Quaternion rotazioneTelecamera;

    private Quaternion rotazioneTelecameraFramePrecedente;

    private bool IsTriggerColliderMode() => modalita == Modalita.TriggerCollider;

    private bool IsCameraPlaneMode() => modalita == Modalita.CameraPlane;

    private bool Is2D() => dimensione == Dimensioni.me2D;

    private bool Is3D() => dimensione == Dimensioni.me3D;

    public int numeroVincoli { get { return listaVincoli.Count; } }

    private bool telecameraMossa;

    void Start()
    {
        myTransform = transform;

        touchable = GetComponent<Touchable>();

        myRigid = GetComponent<Rigidbody>();

        myRigid2D = GetComponent<Rigidbody2D>();

        // Snapshot of the body's own drag values, which OnRelease restores. With no rigidbody of
        // either kind, both stay 0.
        opzioniRigidbodyIniziali = new OpzioniRigidbody();

        // When both kinds of rigidbody exist, the 3D one is read, which matches the priority used
        // in ApplicaOpzioniRigidbody.
        if (myRigid != null)
        {
            opzioniRigidbodyIniziali.drag = myRigid.drag;
            opzioniRigidbodyIniziali.angularDrag = myRigid.angularDrag;
        }
        else if (myRigid2D != null)
        {
            opzioniRigidbodyIniziali.drag = myRigid2D.drag;
            opzioniRigidbodyIniziali.angularDrag = myRigid2D.angularDrag;
        }

        if (telecamera == null)
        {
            Debug.Log("Assegna la telecamera a DRAGGABLE: " + gameObject.name);
        }

        // The projection helpers use telecameraTransform and nearClipPlane from here, so a press
        // before Start would find them unset.
        telecameraTransform = telecamera.transform;

        nearClipPlane = telecamera.nearClipPlane;

        rotazioneTelecamera = telecameraTransform.rotation;

        rotazioneTelecameraFramePrecedente = rotazioneTelecamera;
    }

    /// <summary>
    /// Crea un vincolo tra il punto del tocco e il rigidbody (se ne ha uno)
    /// </summary>
    public Vincolo CreaVincolo(Tocco tocco)
    {
        // Builds the anchor at the touch's anchored world position. The per-object limit is
        // checked by OnPress, not here.
        var nuovoVincolo = new Vincolo();

        nuovoVincolo.owner = this;

        nuovoVincolo.tocco = tocco;

        nuovoVincolo.fingerIdTocco = tocco.fingerId;

        nuovoVincolo.transform = new GameObject("Vincolo").transform;

        nuovoVincolo.transform.position = tocco.posizioneAncorataTrasformata;

        // Parenting keeps the anchor moving with the object between OnKeep updates, and destroying
        // the object also destroys any anchors left under it.
        nuovoVincolo.transform.parent = myTransform;

        // A new GameObject starts with identity world rotation; the anchor takes the object's
        // current rotation only when usaOffset is set.
        if (usaOffset)
        {
            nuovoVincolo.transform.rotation = myTransform.rotation;
        }

        listaVincoli.Add(nuovoVincolo);
        
        return nuovoVincolo;
    }

    /// <summary>
    /// Removes only the first anchor tied to this touch. A touch with no anchor leaves the list
    /// unchanged.
    /// </summary>
    public void DistruggiVincolo(Tocco tocco)
    {
        Vincolo vincolo = listaVincoli.Find(x => x.tocco == tocco);

        if (vincolo != null)
        {
            // The anchor object may already have been destroyed, for example together with its
            // parent. Unity's null check covers destroyed objects, so in that case only the list
            // entry is removed.
            if (vincolo.transform != null)
                Destroy(vincolo.transform.gameObject);

            listaVincoli.Remove(vincolo);
        }
    }

    public void DistruggiTuttiVincoli()
    {
        for (int i = listaVincoli.Count -1; i >= 0; i--)
        {
            var item = listaVincoli[i];

            if (item.transform != null)
                Destroy(item.transform.gameObject);

            listaVincoli.RemoveAt(i);
        }
    }

    private Vincolo TrovaVincoloConToccoAssociato(Tocco tocco)
    {
        return listaVincoli.Find(x => x.tocco == tocco);
    }

    private void ApplicaOpzioniRigidbody(OpzioniRigidbody opzioniRigidbody)
    {
        // -1 is a skip marker checked separately for each value, so drag can be changed while
        // angular drag keeps the body's current setting.
        if (opzioniRigidbody.drag != -1)
        {
            if (myRigid != null)
                myRigid.drag = opzioniRigidbody.drag;
            else if (myRigid2D != null)
                myRigid2D.drag = opzioniRigidbody.drag;
        }

        if (opzioniRigidbody.angularDrag != -1)
        {
            if (myRigid != null)
                myRigid.angularDrag = opzioniRigidbody.angularDrag;
            else if (myRigid2D != null)
                myRigid2D.angularDrag = opzioniRigidbody.angularDrag;
        }
    }

    //Importante notare che il rigidbody si ferma quando vai a tirare la corda solo se è in modalità interpolate!
    public void OnPress(Tocco tocco)
    {
        // Presses past the limit are dropped without creating an anchor, so OnKeep and OnRelease
        // find nothing for that touch and return.
        if (listaVincoli.Count >= vincoliMassimiSuOggetto)
        {
            return;
        }

        if (Is3D())
        {
            distanzaDallOggetto = DistanzaDallOggettoAllaCamera(tocco, usaPianoOrthographic);
        }
        else
        {
            distanzaDallOggetto = Vector3.Distance(myTransform.position, tocco.posizioneDelCursore);
        }

        //CREO IL VINCOLO
        Vincolo vincolo = CreaVincolo(tocco);

        // The plane faces along the camera's forward and passes through the touch point, moved
        // back by the object's depth and then forward by nearClipPlane. Example: camera at the
        // origin facing +z, near plane 0.3, object at z 10, touch at (1, 2, 10.5). The projection
        // gives (1, 2, 0.5), so the plane sits at z 0.8.
        if (usaPianoOrthographic && Is3D())
        {
            Vector3 puntoProiettatoSulPiano = PuntoProiettatoSulPianoDellaCamera(tocco.posizioneAncorataTrasformata);

            Plane piano = new Plane(telecameraTransform.forward, puntoProiettatoSulPiano + (telecameraTransform.forward * nearClipPlane));

            vincolo.pianoOrthographic = piano;
        }

        if (!Is3D())
        {
            vincolo.transform.position = tocco.posizioneAncorataTrasformata;
        }

        // Only the first anchor changes the drag and fires eventoOnBeginDrag; later touches just
        // add anchors.
        if (listaVincoli.Count == 1)
        {
            if (Is3D())
            {
                // Without the rigidbody that matches dimensione, the method returns here, so that
                // grab gets neither the drag change nor eventoOnBeginDrag.
                if (myRigid == null)
                {
                    return;
                }

                ApplicaOpzioniRigidbody(opzioniRigidbodyPreso);
            }
            else
            {
                if (myRigid2D == null)
                {
                    return;
                }

                ApplicaOpzioniRigidbody(opzioniRigidbodyPreso);
            }

            //si triggera solo ad inizio trascinamento
            eventoOnBeginDrag?.Invoke(new OutputEventTocco(this, tocco));
        }
       
    }

    /// <summary>
    /// In the orthographic case this is the object's depth along the camera's forward; otherwise it
    /// is the straight-line distance. With the camera at the origin facing +z and the object at (3,
    /// 0, 10), the first gives 10 and the second about 10.44.
    /// </summary>
    private float DistanzaDallOggettoAllaCamera(Tocco tocco, bool usaPianoOrthographic = false)
    {
        if (usaPianoOrthographic)
        {
            return Vector3.Distance(PuntoProiettatoSulPianoDellaCamera(myTransform.position), myTransform.position);
        }
        else
        {
            return (myTransform.position - telecamera.transform.position).magnitude;
        }
    }

    /// <summary>
    /// Moves the point back along the camera's forward by the object's depth, not by the point's
    /// own depth. Facing +z from the origin with the object at z 10, the point (1, 2, 12) becomes
    /// (1, 2, 2). Only the plane's normal is used, so nearClipPlane does not change the result.
    /// </summary>
    private Vector3 PuntoProiettatoSulPianoDellaCamera(Vector3 puntoDaProiettare)
    {
        Plane piano = new Plane(telecameraTransform.forward, telecameraTransform.position + (telecameraTransform.forward * nearClipPlane));

        float distance = Vector3.Dot(piano.normal, (myTransform.position - telecameraTransform.position));//il lato del triangolo di proiezione

        return (puntoDaProiettare + piano.normal * -distance);
    }

    /// <summary>
    /// Touches with no anchor on this object are ignored. This method moves only the anchor; the
    /// body follows through FixedUpdate.
    /// </summary>
    public void OnKeep(Tocco tocco)
    {
        if (touchable == null)
        {
            return;
        }

        Vincolo vincolo = TrovaVincoloConToccoAssociato(tocco);

        if (vincolo == null)
        {
            return;
        }

        //Spostamento lineare solo per cubi e palline
        if (centerOfMass)
        {
            if (usaPianoOrthographic && dimensione == Dimensioni.me3D)
            {
                Ray ray = telecamera.ScreenPointToRay(tocco.posizioneDelCursore);

                // The hit result is discarded and enter is used as returned. A cursor ray parallel
                // to the plane leaves enter at 0, which puts the anchor on the ray origin.
                vincolo.pianoOrthographic.Raycast(ray, out float enter);

                Vector3 offsetDistanzaDaOggetto = ray.origin + ray.direction * enter;

                vincolo.SetPosizione(offsetDistanzaDaOggetto);
            }
            else
            {
                #region 3D
                // ScreenToWorldPoint reads z as world distance in front of the camera, so the
                // anchor sits under the cursor at the depth measured on press.
                if (dimensione == Dimensioni.me3D)
                {
                    vincolo.SetPosizione(telecamera.ScreenToWorldPoint(new Vector3(tocco.posizioneDelCursore.x, tocco.posizioneDelCursore.y, distanzaDallOggetto)));
                }
                else
                {
                    vincolo.SetPosizione(telecamera.ScreenToWorldPoint(new Vector3(tocco.posizioneDelCursore.x, tocco.posizioneDelCursore.y, distanzaDallOggetto)));
                }
                #endregion
            }
        }
        else
        {
            #region Non Lineare
            // For an off-centre grab, the anchor follows the cursor at the stored depth but keeps
            // its previous height. Example: from (0, 1, 5) with a new cursor point at (2, 3, 5),
            // the offset is (2, 2, 0) and the anchor ends at (2, 1, 5).
            Vector3 nuovaPosizioneWorld = new Vector3(tocco.posizioneDelCursore.x, tocco.posizioneDelCursore.y, distanzaDallOggetto);

            Vector3 lastPosition = vincolo.transform.position;

            vincolo.SetPosizione(telecamera.ScreenToWorldPoint(nuovaPosizioneWorld));

            Vector3 offset = vincolo.transform.position - lastPosition;

            Vector3 posizioneCasualeDaRaggiuungere = new Vector3(vincolo.transform.position.x, vincolo.transform.position.y - offset.y, vincolo.transform.position.z);

            // touchable.drag takes the held drag only while it is still 0, so a value set
            // elsewhere is kept.
            if (touchable.drag == 0)
            {
                touchable.drag = opzioniRigidbodyPreso.drag;
            }

            vincolo.SetPosizione(posizioneCasualeDaRaggiuungere);
            #endregion
        }

    }

    /// <summary>
    /// Ends one touch. It gives the body a last push toward the anchor, or snaps it there in 2D,
    /// and removes that anchor. It then either finishes the drag or, if other touches remain,
    /// refreshes their anchors.
    /// </summary>
    public void OnRelease(Tocco tocco)
    {
        Vincolo vincolo = listaVincoli.Find(x => x.tocco == tocco);

        if (vincolo != null)
        {
            // Reset on the last release, before the 3D throw, so the ScreenToWorldPoint below uses depth 0.
            if (listaVincoli.Count == 1)
                distanzaDallOggetto = 0;

            if (vincolo.transform != null)
            {
                Vector3 direzioneT = Vector3.zero;

                if (dimensione == Dimensioni.me3D)
                {
                    if (usaPianoOrthographic)
                    {
                        direzioneT = PuntoProiettatoSulPianoDellaCamera(tocco.posizioneAncorataTrasformata);
                    }
                    else
                    {
                        direzioneT = tocco.posizioneAncorataTrasformata;
                    }
                }
                else
                {
                    direzioneT = tocco.posizioneAncorataTrasformata;
                }

                if (dimensione == Dimensioni.me3D)
                {
                    // In orthographic mode both terms get the same shift, so the offset always
                    // equals the anchored touch position minus the object position. For example, a
                    // touch anchor at (1, 2, 10) and the object at (0, 0, 10) give (1, 2, 0).
                    direzioneT -= usaPianoOrthographic ? PuntoProiettatoSulPianoDellaCamera(myTransform.position) : myTransform.position;

                    if (limitaDistanzaMassimaVincolo)
                    {
                        // ClampMagnitude here limits the offset from the object to the anchored
                        // position.
                        direzioneT = Vector3.ClampMagnitude(direzioneT, opzioniDistanzaMassima.distanzaMassimaVincolo);
                    }

                    // direzione and forza here only feed the debug line; the push itself uses
                    // forza2.
                    Vector3 direzione = (telecamera.ScreenToWorldPoint(new Vector3(tocco.posizioneDelCursore.x, tocco.posizioneDelCursore.y, distanzaDallOggetto)));

                    Vector3 forza = (direzione - myTransform.position).normalized;

                    Debug.DrawLine(direzione, direzione + forza, Color.blue);

                    Vector3 forza2 = direzioneT;

                    if (forza2.magnitude > 1000)
                    {
                        Debug.LogWarning("forza: " + forza2 + ". " + direzioneT);
                    }

                    // The push is the offset scaled by modificatoreForzaRaggiungiTocco + potenza
                    // and applied at the anchor, so an off-centre anchor also adds torque.
                    if (myRigid != null)
                        myRigid.AddForceAtPosition(forza2 * (modificatoreForzaRaggiungiTocco + potenza), vincolo.transform.position, tipoForza);
                }
                else
                {
                    // In 2D the body is moved straight onto the anchor instead of being pushed.
                    myTransform.position = vincolo.transform.position;
                }
            }

            // Removing the anchor first lets the count below tell whether this was the last touch.
            DistruggiVincolo(tocco);

            if (listaVincoli.Count == 0)
            {
                if (Is3D() && myRigid != null)
                {
                    // The drop speed is first limited by velocitaMassimaDropOggetto and only then
                    // scaled for the throw.
                    myRigid.velocity = Vector3.ClampMagnitude(myRigid.velocity, velocitaMassimaDropOggetto);

                    if (modificatorePotenzaThrow > 0)
                    {
                        if (limitaDistanzaMassimaVincolo)
                        {
                        // With the distance limit on, the scaled velocity is capped at
                        // distanzaMassimaVincolo × modificatorePotenzaThrow × 100. Example: a
                        // limit of 1, a modifier of 2 and a speed of 150 give 300, which is capped
                        // to 200.
                        myRigid.velocity = Vector3.ClampMagnitude(myRigid.velocity * modificatorePotenzaThrow, opzioniDistanzaMassima.distanzaMassimaVincolo * modificatorePotenzaThrow * 100);
                        }
                        else
                        {
                            myRigid.velocity *= modificatorePotenzaThrow;
                        }
                    }

                    //riporto il drag al valore iniziale
                    myRigid.drag = opzioniRigidbodyIniziali.drag;
                    myRigid.angularDrag = opzioniRigidbodyIniziali.angularDrag;

                }
                else if (!Is3D())
                {
                    // The 2D release only limits the speed; modificatorePotenzaThrow is not
                    // applied here.
                    myRigid2D.velocity = Vector2.ClampMagnitude(myRigid2D.velocity, velocitaMassimaDropOggetto);

                    //riporto il drag al valore iniziale
                    myRigid2D.drag = opzioniRigidbodyIniziali.drag;
                    myRigid2D.angularDrag = opzioniRigidbodyIniziali.angularDrag;
                }

                // Fires when the last anchor is gone, passing the touch that let go last.
                eventoOnEndDrag?.Invoke(new OutputEventTocco(this, tocco));
            }
            else
            {
                //aggiornare ancore vincolo
                foreach (var item in listaVincoli)
                {
                    // Runs only while other touches still hold the object; the end event waits
                    // until the list is empty.
                    item.tocco.AggiornaAncora();
                }
            }
        }
    }

    /// <summary>
    /// Each physics step pulls the body toward the first anchor. The force combines a scaled
    /// unit-direction term with a direct offset term, and the total is clamped.
    /// </summary>
    void FixedUpdate()
    {
        if (listaVincoli.Count < 1)
        {
            return;
        }

        if (touchable == null)
        {
            return;
        }

        for (int i = 0; i < touchable.touchesData.Count; i++)
        {
            //this is where the boxes stop when you re pushing them against a rigidbody
            if (listaVincoli.Count != 0)
            {
                #region Applicazione delle forze
                Vincolo vincolo = listaVincoli[0];

                // direzione points from the touch's lastTrackedPosition to the anchor and sets the
                // force's direction. direzione2 points from trackedPosition to the anchor and is
                // added unchanged.
                Vector3 direzione = vincolo.transform.position - vincolo.tocco.lastTrackedPosition;
                Vector3 direzione2 = vincolo.transform.position - vincolo.tocco.trackedPosition;

                #region Vincoli di spazio

                if (limitaDistanzaMassimaVincolo)
                {
                    if (opzioniDistanzaMassima.distanzaMassimaCalcolataSuUnPiano)
                    {
                        switch (opzioniDistanzaMassima.asseDaEscluderePerIlCalcoloDellaDistanza)
                        {
                            case Asse.X:
                                direzione = Vector3.ClampMagnitude(new Vector3(0f, direzione.y, direzione.z), opzioniDistanzaMassima.distanzaMassimaVincolo);
                                direzione2 = Vector3.ClampMagnitude(new Vector3(0f, direzione.y, direzione.z), opzioniDistanzaMassima.distanzaMassimaVincolo);
                                break;
                            case Asse.Y:
                                direzione = Vector3.ClampMagnitude(new Vector3(direzione.x, 0f, direzione.z), opzioniDistanzaMassima.distanzaMassimaVincolo);
                                direzione2 = Vector3.ClampMagnitude(new Vector3(direzione.x, 0f, direzione.z), opzioniDistanzaMassima.distanzaMassimaVincolo);
                                break;
                            case Asse.Z:
                                direzione = Vector3.ClampMagnitude(new Vector3(direzione.x, direzione.y, 0), opzioniDistanzaMassima.distanzaMassimaVincolo);
                                direzione2 = Vector3.ClampMagnitude(new Vector3(direzione.x, direzione.y, 0), opzioniDistanzaMassima.distanzaMassimaVincolo);
                                break;
                        }

                    }
                    else
                    {
                        // Without an excluded axis the full 3D length is limited: with a limit of
                        // 1, (0, 3, 4) becomes (0, 0.6, 0.8).
                        direzione = Vector3.ClampMagnitude(direzione, opzioniDistanzaMassima.distanzaMassimaVincolo);
                        direzione2 = Vector3.ClampMagnitude(direzione, opzioniDistanzaMassima.distanzaMassimaVincolo);
                    }
                }
                #endregion

                if (myRigid != null)
                {
                    if (Is3D())
                    {
                        Debug.DrawLine(vincolo.transform.position, vincolo.tocco.lastTrackedPosition, Color.green);
                        Debug.DrawLine(vincolo.transform.position, vincolo.tocco.trackedPosition, Color.cyan);

                        // This return leaves FixedUpdate entirely, so a kinematic body gets no
                        // force while ignoraKinematic is set.
                        if (ignoraKinematic && myRigid.isKinematic)
                        {
                            return;
                        }

                        // The 3D force is the unit direction times
                        // (modificatoreForzaRaggiungiTocco + potenza), scaled by (1, 1, 1), plus
                        // direzione2. It is then clamped to forzaMassimaPerVincolo and applied at
                        // the anchor. Example: with a sum of 10, direction (1, 0, 0) and
                        // direzione2 (2, 0, 0), the force is (12, 0, 0).
                        Vector3 forza = (direzione.normalized);

                        Vector3 vectorNormalized = new Vector3(1, 1, 1);

                        myRigid.AddForceAtPosition(Vector3.ClampMagnitude(Vector3.Scale(forza * (modificatoreForzaRaggiungiTocco + potenza), vectorNormalized) 
                            + direzione2, forzaMassimaPerVincolo), vincolo.transform.position, tipoForza);
                    }
                    else
                    {
                        //2D parte
                        Vector2 forza = (direzione.normalized);

                        //#arbitrario
                        Vector2 vectorNormalized = new Vector2(100, 100);

                        // In 2D with a 3D rigidbody, the direction term is multiplied by 100 on
                        // each axis. A sum of 10 along (0, 1) gives (0, 1000) before direzione2 is
                        // added and the total is clamped.
                        myRigid.AddForceAtPosition(Vector2.ClampMagnitude(forza * (modificatoreForzaRaggiungiTocco + potenza) * vectorNormalized
                            + (Vector2)direzione2, forzaMassimaPerVincolo), vincolo.transform.position, tipoForza);
                    }
                }
                else
                {
                    if (myRigid2D != null)
                    {
                        if (ignoraKinematic && myRigid2D.isKinematic)
                        {
                            return;
                        }

                        if (Is3D())
                        {
                            Vector3 forza = (direzione.normalized);

                            Vector3 vectorNormalized = new Vector3(1, 1, 1);

                            myRigid2D.AddForceAtPosition(Vector3.ClampMagnitude(Vector3.Scale(forza * (modificatoreForzaRaggiungiTocco + potenza), vectorNormalized)
                                + direzione2, forzaMassimaPerVincolo), vincolo.transform.position, tipoForza2D);
                        }
                        else
                        {
                            //2D parte
                            Vector2 forza = (direzione.normalized);

                            //#arbitrario
                            Vector2 vectorNormalized = new Vector2(1000, 1000);

                            // Here the factor on each axis is 1000, so a sum of 10 along (0, 1)
                            // gives (0, 10000). After direzione2 is added, the default
                            // forzaMassimaPerVincolo of 1000 cuts the total back to length 1000.
                            myRigid2D.AddForceAtPosition(Vector2.ClampMagnitude(forza * (modificatoreForzaRaggiungiTocco + potenza) * vectorNormalized
                                + (Vector2)direzione2, forzaMassimaPerVincolo), vincolo.transform.position, tipoForza2D);
                        }
                    }
                    else
                    {
                        // Reached while anchors exist but the object has neither kind of
                        // rigidbody.
                        Debug.LogWarning("niente rigidbody");
                    }
                }
                #endregion
            }
        }
    }
}
