/*
 * Each frame moves toward a point distanzaMinima units along world minus Z from the target,
 * covering velocitaFollow times frame time of the gap; target must be assigned.
 */
using UnityEngine;

/// <summary>
/// Segui catena.
/// </summary>
public class SeguiCatena : MonoBehaviour
{
    public Transform target;
    public float velocitaFollow;
    public float distanzaMinima;

    Transform myTrans;

    void Start()
    {
        myTrans=transform;
    }

    void Update()
    {
         myTrans.position=Vector3.Lerp(myTrans.position, target.position+(Vector3.back*distanzaMinima),velocitaFollow*Time.deltaTime);
    }


}
