/*
 * While attivo is true, each physics step puts the object at the target's world position, so it
 * moves in fixed-timestep increments; SvuotaLista stops this by clearing attivo and disabling the
 * component.
 */
using UnityEngine;

/// <summary>
/// Segui catena.
/// </summary>
public class SeguiCatenaFisso : MonoBehaviour
{
    public Transform target;

    public int posizioniPerFrame;
    public int frameDiDistacco;

    public bool attivo;

    void FixedUpdate()
    {
        if (attivo==true)
        {

                Vector3 posizioneFrame = target.position;
                for (int i = 0; i < posizioniPerFrame; i++)
                {
                    posizioneFrame = target.position;
                }
                transform.position = posizioneFrame;


        }
        else
        {
            transform.position = transform.position;
        }
    }




    public void SvuotaLista()
    {
        attivo = false;
        // Disabling the component stops Unity from calling FixedUpdate on it.
        this.enabled = false;
    }
}
