/*
 * Forwards Unity's visibility callbacks to two inspector events, fired when any camera starts or
 * stops seeing this object's renderer.
 */
using UnityEngine;
using UnityEngine.Events;

public class VisibileCallback : MonoBehaviour
{
    [Header("Chiamato quando l'oggetto diventa VISIBILE")]
    public UnityEvent eventoOnVisible;
    [Header("Chiamato quando l'oggetto diventa INVISIBILE")]
    public UnityEvent eventoOnInvisible;

    private void OnBecameVisible()
    {
        eventoOnVisible?.Invoke();
    }

    private void OnBecameInvisible()
    {
        eventoOnInvisible?.Invoke();
    }
}
