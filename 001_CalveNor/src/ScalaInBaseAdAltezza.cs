/*
 * Sets a uniform local scale from one of the object's own local position coordinates, chosen by
 * asse. Each LateUpdate reads the coordinate and walks the list of intervals; every interval whose
 * bounds contain it maps the coordinate through its curve to a scale between scalaA and scalaB and
 * passes the coordinate to its event. When intervals overlap, each one's event fires and the last
 * matching one in the list sets the scale. Outside every interval the scale is left unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scala un GameObject in base a un numerico che varia di un'altro componente
/// </summary>
public class ScalaInBaseAdAltezza : MonoBehaviour
{

    #region VARIABILI
    [Header("Opzioni")]
    public Asse asse;

    [Reordable]
    public List<IntervalloScala> intervalli;
    [ButtonInspector("AggiungiElemento",null,1.25f)]
    [SerializeField] bool inspector_bottone_29;

    [ReadOnly]
    [SerializeField] float coordinataAttuale;

    Transform myTransform;


    //SIS STRUCT
    [System.Serializable]
    public class IntervalloScala
    {
        public float coordinataA;
        public float scalaA;
        [Space]
        public float coordinataB;
        public float scalaB;
        [Space]
        public AnimationCurve curvaScala;
        public EventoWrappedFloat eventoOnUpdate;
    }
    #endregion




    #region EVENTI
    void Start()
    {
        myTransform=transform;
    }

    void LateUpdate()
    {
        float coordinata=PrendiCoordinata();


        for (int i=0; i<intervalli.Count; i++)
        {
            // Both bounds are inclusive and coordinataA is expected to be the lower one; an
            // interval with A greater than B never matches.
            if(coordinata>=intervalli[i].coordinataA
                    && coordinata<=intervalli[i].coordinataB)
            {
                // Normalised position inside the interval: coordinata 5 in [0,10] gives 0.5 to the
                // curve. If coordinataA equals coordinataB the curve receives 0.
                float percentualeProgresso = intervalli[i].curvaScala.Evaluate( Mathf.InverseLerp(intervalli[i].coordinataA, intervalli[i].coordinataB, coordinata) );

                intervalli[i].eventoOnUpdate.VariabileEvento=coordinata;

                intervalli[i].eventoOnUpdate.Invoke();

                //Scala
                float scalaTaT = Mathf.Lerp(intervalli[i].scalaA, intervalli[i].scalaB, percentualeProgresso);
                myTransform.localScale=new Vector3(scalaTaT, scalaTaT, scalaTaT);
            }
        }


    }
    #endregion

    #region METODI
    float PrendiCoordinata()
    {
        // Stays 0 if asse is none of the three position values.
        float coordinata=0;

        if(asse==Asse.PosizioneY)
            coordinata=transform.localPosition.y;

        if(asse==Asse.PosizioneX)
            coordinata=transform.localPosition.x;

            if(asse==Asse.PosizioneZ)
            coordinata=transform.localPosition.z;

        return coordinata;
    }


    /// <summary>
    /// Quando metti il componente. Eseguito in edit mode.
    /// </summary>
    void Reset ()
    {
        //Inverti valori scala e coordinata
        for (int i=0; i<intervalli.Count; i++)
        {
            // Copies each interval's coordinate bounds into its scale bounds.
            intervalli[i].scalaA = intervalli[i].coordinataA;
            intervalli[i].scalaB = intervalli[i].coordinataB;
        }
    }

    void AggiungiElemento()
    {
        var nuovoIntervallo=new IntervalloScala();
        intervalli.Add(nuovoIntervallo);
    }
    #endregion
}
