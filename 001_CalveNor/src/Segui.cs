/*
 * Each LateUpdate moves the object toward the target's world position, either at once when
 * velocitaFollow is 0 or by a per-frame lerp that can skip locked axes. Rotation is either copied
 * from the target or reset to the local rotation captured in Start. In shadow mode the object
 * leaves its parent, hiding its renderers while it must stay parented, and destroys itself once
 * the target is gone.
 */
using UnityEngine;

/// <summary>
/// Segui.
/// </summary>
public class Segui : MonoBehaviour
{
    #region VARIABILI
    public Transform target;

    [Tooltip("ZERO=immediato")]
    public float velocitaFollow;

    [Tooltip("Se TRUE esce dal parent e si distrugge se viene a mancare il target")]
    public bool isShadow;

    [Tooltip("Le assi bloccate non si muovono. (Ma va?)")]
    public AssiBloccate bloccaAssi;

    [Tooltip("Se TRUE copia la rotazione")]
    [Space]
    public bool copiaRotazione;
    Quaternion rotazioneIniziale;

    bool rendererDisattivato;
    Transform myTrans;

    [System.Serializable]
    public class AssiBloccate
    {
        public bool x;
        public bool y;
        public bool z;

        /// <summary>
        /// True when at least one axis is locked; used to decide whether a shadow may stay under
        /// its parent.
        /// </summary>
        public bool IsSomethingBlocked()
        {
            return x || y || z;
        }

    }
    #endregion



    #region EVENTI
    void Start()
    {
        myTrans=transform;

        rotazioneIniziale=myTrans.localRotation;
    }

    void LateUpdate()
    {

        if(target!=null)
        {

            Vector3 nuovaPosizione=myTrans.position;
            Quaternion nuovaRotation=myTrans.rotation;

            // A speed of 0 means snapping straight to the target; that path ignores the axis
            // locks.
            bool isLastFrame=velocitaFollow==0;

            //Controlla se bisogna uscire dal gruppo
            if(isShadow && myTrans.parent!=null)
            {

                bool iBloccaAssi=bloccaAssi.IsSomethingBlocked();

                // A shadow with no locked axes always detaches; with locked axes it detaches only
                // when the target sits under a different parent, and otherwise stays parented with
                // its renderers hidden.
                if(!iBloccaAssi || (iBloccaAssi && target.parent!=myTrans.parent))
                {
                    myTrans.SetParent(null);
                    SetRendererAttivo(true);
                }
                else
                {
                    SetRendererAttivo(false);
                }
            }



            if(isLastFrame)
            {

                Posiziona(target.position);
            }
            else
            {
                // The lerp factor is speed times frame time: velocitaFollow 5 at 0.02 s covers 10%
                // of the remaining distance each frame, and Vector3.Lerp clamps the factor at 1.
                Vector3 newPosition=Vector3.Lerp(nuovaPosizione,target.position,velocitaFollow*Time.deltaTime);

                if(!bloccaAssi.x)
                    nuovaPosizione.x=newPosition.x;

                if(!bloccaAssi.y)
                    nuovaPosizione.y=newPosition.y;

                if(!bloccaAssi.z)
                    nuovaPosizione.z=newPosition.z;

                Posiziona(nuovaPosizione);
            }



            if(copiaRotazione) {
                myTrans.rotation=target.rotation;
            }else{
                // Reapplied every frame, so any other change to the local rotation is overwritten
                // while copiaRotazione is false.
                myTrans.localRotation = rotazioneIniziale;
            }





        }
        else if (isShadow)
        {

            if(myTrans.parent!=null) {
                myTrans.SetParent(null);
            }

            // Destroy takes effect at the end of the frame.
            Destroy(gameObject);
        }



    }

    /// <summary>
    /// Applica la nuova posizione all'oggetto
    /// </summary>
    /// <param name="posizione">Posizione</param>
    void Posiziona(Vector3 posizione)
    {
        myTrans.position=posizione;
    }
    #endregion

    /// <summary>
    /// Applies the state only when the requested state differs from the cached one. It toggles the
    /// renderers of this object and its children, leaving the GameObject active.
    /// </summary>
    void SetRendererAttivo(bool val)
    {
        // rendererDisattivato starts false, so a first call with true changes nothing; a call with
        // false disables every renderer, inactive children included, and sets the flag.
        if(rendererDisattivato == val)
        {
            foreach(Renderer r in myTrans.GetComponentsInChildren<Renderer>(true))
                r.enabled=val;
            rendererDisattivato=!val;
        }

    }
}
