/*
 * Mirrors the points of a target LineRenderer onto this object's LineRenderer in Start and in
 * every LateUpdate, in edit mode too. In Offset mode each point is moved by this line's world
 * position. In Override mode each axis whose override is active is replaced. The x axis is skewed
 * by the point's height, and y and z take a fixed value. LateUpdate relies on linea having been
 * fetched by Start or Reset.
 */
using System;
using UnityEngine;

[ExecuteAlways]
public class OmbraLineRenderer : MonoBehaviour
{
    // References
    public LineRenderer target;

    public enum ModalitaOmbra
    {
        Offset, Override
    }
    [Header("OFFSET = aggiunge il vettore alla posizione, OVERRIDE = sovrascrive il componente")]
    public ModalitaOmbra modalita;

    [Serializable]
    public struct ComponenteOverride
    {
        public bool attivo;
        public float valore;
    }

    [EnableIf("IsOverride", false)]
    public ComponenteOverride overrideX;

    [EnableIf("IsOverride", false)]
    public ComponenteOverride overrideY;

    [EnableIf("IsOverride", false)]
    public ComponenteOverride overrideZ;

    [Space]
    [Header("Bordo")]
    public bool usaBordo;
    public float spessoreBordo;

    // References
    LineRenderer linea;

    bool IsOffset()
    {
        return modalita == ModalitaOmbra.Offset;
    }
    bool IsOverride()
    {
        return modalita == ModalitaOmbra.Override;
    }

    private void Start()
    {
        PrendiReference();
        RicalcolaPosizioni();
    }

    void RicalcolaPosizioni()
    {
        // Loop sulle coordinate
        for(int i=0; i<target.positionCount; i++)
        {
            // Prendo la posizione
            Vector3 pos = target.GetPosition(i);

            // Se sto in modalità offset aggiugno la coordinata
            if (IsOffset())
            {
                // The target's point plus this line's world position.
                pos += linea.transform.position;
            }

            // Se sono in modalita override sovrascrivo i componenti preimpostati
            else
            {
                // Example: point y 2, this y 1, valore 0.5, this x 3 gives delta 3 and x = 3 + 0.5
                // * 3 = 4.5.
                float delta = pos.y + transform.position.y;
                pos = new Vector3(
                    overrideX.attivo ? transform.position.x + overrideX.valore * delta : pos.x,
                    overrideY.attivo ? overrideY.valore : pos.y,
                    overrideZ.attivo ? overrideZ.valore : pos.z
                    );

            }

            // Indices follow the target's positionCount, so this line is written point for point
            // at the same indices.
            linea.SetPosition(i, pos);
        }
    }

    #region Metodi impliciti
    private void LateUpdate()
    {
        RicalcolaPosizioni();
    }

    private void Reset()
    {
        PrendiReference();

    }
    void PrendiReference()
    {
        // The LineRenderer on this same object receives the recomputed points.
        linea = GetComponent<LineRenderer>();
    }
    #endregion

}
