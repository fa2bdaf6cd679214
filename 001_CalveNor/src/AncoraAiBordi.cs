using UnityEngine;

/// <summary>
/// Runs in edit mode as well. The four flags choose which screen edges to anchor to, relative to
/// telecamera.
/// </summary>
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
    }

    void Update ()
    {
    }

    public void Posiziona()
    {
    }

    private void Reset()
    {
    }
}
