/*
 * In 2D mode, sets 2D physics gravity to the x and y of 3D physics gravity at Start;
 * ImpostaGravita can also be called directly.
 */
using UnityEngine;

public class GravitySetter : MonoBehaviour {

    public Dimensioni dimensioni;

    void Start()
    {
        ImpostaGravita();
    }

    public void ImpostaGravita()
    {
        if(dimensioni == Dimensioni.me2D)
            Physics2D.gravity = new Vector3(Physics.gravity.x, Physics.gravity.y, Physics.gravity.z);
            else
            Physics.gravity = new Vector3(Physics.gravity.x, Physics.gravity.y, Physics.gravity.z);
    }
}
