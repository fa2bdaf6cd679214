/*
 * Invokes callback on the frame tasto goes down; holding the key does not repeat it.
 */
using UnityEngine;
using UnityEngine.Events;

public class InputFromKeyboard : MonoBehaviour {

    public KeyCode tasto;

    public UnityEvent callback;
    
    void Update()
    {
        if (Input.GetKeyDown(tasto))
        {
            callback?.Invoke();
        }
    }
}
