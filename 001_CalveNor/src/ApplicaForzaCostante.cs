/*
 * Adds a constant extra acceleration to this object's Rigidbody on every physics step, on top of
 * normal gravity. The preset methods set that extra force to zero, once or twice Physics.gravity,
 * giving total gravity of one, two or three times normal. Two inspector buttons call the double
 * and triple presets.
 */
using UnityEngine;

public class ApplicaForzaCostante : MonoBehaviour
{
    [HeaderAttribute("Impostazioni rapide")]
    [SerializeField, ButtonInspector(nameof(GravitaDoppia), "Raddoppia la gravità", 0, 1f)] bool inspector_bottone_11;
    [SerializeField, ButtonInspector(nameof(GravitaTripla), "Triplica la gravità", 0, 1f)] bool inspector_bottone_12;

    private Rigidbody myRigid;

    [Tooltip("Forza costante aggiunta alla gravità")]
    public Vector3 forzaDaAggiungere;

    private void Start()
    {
        // Taken in Start; with no Rigidbody on the object, FixedUpdate does nothing.
        myRigid = GetComponent<Rigidbody>();
    }

    public void GravitaNormale()
    {
        SetGravita(Vector3.zero);
    }

    public void GravitaDoppia()
    {
        SetGravita(Physics.gravity);
    }

    public void GravitaTripla()
    {
        // Twice gravity added to gravity itself gives three times the normal pull.
        SetGravita(Physics.gravity * 2f);
    }

    public void SetGravita(Vector3 forzaDaAggiungere)
    {
        this.forzaDaAggiungere = forzaDaAggiungere;
    }

    void FixedUpdate()
    {
        // The extra force on top of gravity, as an acceleration.
        if (myRigid != null && forzaDaAggiungere != Vector3.zero)
            myRigid.AddForce(forzaDaAggiungere, ForceMode.Acceleration);
    }

    void Reset()
    {
        forzaDaAggiungere = Vector3.zero;
    }
}
