using UnityEngine;

/// <summary>
/// The inspector buttons call the double and triple gravity methods, whose bodies are empty here.
/// </summary>
public class ApplicaForzaCostante : MonoBehaviour
{
    [HeaderAttribute("Impostazioni rapide")]
    [SerializeField, ButtonInspector(nameof(GravitaDoppia), "Raddoppia la gravità", 0, 1f)] bool inspector_bottone_11;
    [SerializeField, ButtonInspector(nameof(GravitaTripla), "Triplica la gravità", 0, 1f)] bool inspector_bottone_12;

    /// <summary>
    /// Cached rigidbody reference; it is never assigned in the code shown.
    /// </summary>
    private Rigidbody myRigid;

    private void Start()
    {
    }

    public void GravitaNormale()
    {
    }

    public void GravitaDoppia()
    {
    }

    public void GravitaTripla()
    {
    }

    public void SetGravita(Vector3 forzaDaAggiungere)
    {
    }

    void FixedUpdate()
    {
    }

    void Reset()
    {
    }
}
