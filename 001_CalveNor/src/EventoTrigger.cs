/*
 * Fires the UnityEvent evento at Start, on every OnEnable, or both, depending on onStart and
 * onEnable. With usaSendMessage, it instead sends a message to the method named in sendMessage.
 */
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

/// <summary>
/// Ti permette di attivare un evento quando l'oggetto viene abilitato (per esempio dopo un certo tempo grazie al DelayedActivatorHandler)
/// </summary>
public class EventoTrigger : MonoBehaviour {

    [Tooltip("Chiama l'evento solo alla prima attivazione")]
    public bool onStart;

    [Tooltip("Chiama l'evento ogni volta che si attiva")]
    public bool onEnable;

    [Tooltip("Ma non vedo perchè dovresti usare questo sistema...")]
    public bool usaSendMessage;

    [EnableIf("usaSendMessage", false)]
    public string sendMessage;

    [Tooltip("L'evento che viene chiamato")]
    public UnityEvent evento;

    [SerializeField, ButtonInspector("ChiamaEvento")] private bool inspector_bottone_17;

    /// <summary>
    /// Unity calls OnEnable before Start, so with both flags set the first activation fires twice.
    /// </summary>
    void Start()
    {
        if (onStart)
        {
            if (usaSendMessage)
            {
                // DontRequireReceiver avoids an error when no component on this object has that
                // method, and the return skips evento.
                SendMessage(sendMessage, SendMessageOptions.DontRequireReceiver);
                return;
            }

            evento?.Invoke();
        }
    }


    void OnEnable()
    {
        if (onEnable)
        {
            if (usaSendMessage)
            {
                SendMessage(sendMessage, SendMessageOptions.DontRequireReceiver);
                return;
            }
            

            evento?.Invoke();
        }
    }

    /// <summary>
    /// Always invokes the UnityEvent, whatever usaSendMessage is set to.
    /// </summary>
    public void ChiamaEvento()
    {
        evento?.Invoke();
    }
}
