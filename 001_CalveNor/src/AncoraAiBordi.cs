/*
 * Moves the object onto chosen edges of a camera's view, keeping its current depth in front of
 * that camera. Awake fills in Camera.main when no camera is set and, if onStart is set, places the
 * object once and then invokes callbackPosizionato with its transform. Update repeats the
 * placement every frame while onUpdate is set. ExecuteInEditMode makes these callbacks run in the
 * editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AncoraAiBordi : MonoBehaviour
{
    public Camera telecamera;
    [Space]
    [Header("Attiva solo in start? Utile per performance!")]
    public bool onStart;
    [Tooltip("Viene chiamato SOLO se onStart è TRUE")]
    public UnityEventTransform callbackPosizionato;

    [Header("Attiva anche in update? Attento alle performance!")]
    public bool onUpdate;

    [Header("Ancoraggio")]
    [Label("▲")]
    public bool up;
    [Label("▼")]
    public bool down;
    [Label("►")]
    public bool right;
    [Label("◄")]
    public bool left;

    void  Awake()
    {
        if (telecamera == null)
            telecamera = Camera.main;
        // Because of ExecuteInEditMode this also runs when the scene loads in the editor, so the
        // object can move outside play mode.
        if (onStart)
        {
            Posiziona();
            if (callbackPosizionato != null)
                callbackPosizionato.Invoke(transform);
        }
    }

    void Update ()
    {
        if (onUpdate)
            Posiziona();
    }

    public void Posiziona()
    {
        if (telecamera == null)
            return;
        // The chosen screen edges, brought to the object's depth in front of the camera.
        float profondita = Vector3.Dot(transform.position - telecamera.transform.position, telecamera.transform.forward);
        Vector3 bordoMin = telecamera.ViewportToWorldPoint(new Vector3(0f, 0f, profondita));
        Vector3 bordoMax = telecamera.ViewportToWorldPoint(new Vector3(1f, 1f, profondita));
        Vector3 posizione = transform.position;
        // When both flags of a pair are set, up wins over down and right wins over left; an axis
        // with neither flag keeps its value.
        if (up)
            posizione.y = bordoMax.y;
        else if (down)
            posizione.y = bordoMin.y;
        if (right)
            posizione.x = bordoMax.x;
        else if (left)
            posizione.x = bordoMin.x;
        transform.position = posizione;
    }

    /// <summary>
    /// Editor Reset: the scene's main camera, placement on start only.
    /// </summary>
    private void Reset()
    {
        telecamera = Camera.main;
        onStart = true;
        onUpdate = false;
    }
}
