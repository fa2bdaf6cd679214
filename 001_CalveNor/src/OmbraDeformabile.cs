/*
 * Keeps a shadow object scaled to the height of a target transform, and runs in edit mode as well
 * as play mode because of ExecuteAlways. Each LateUpdate reads the target's world position. When
 * scaling by height is on and the target is above coordinataY, the shadow's x and y scale follow a
 * linear expression in that height, built from the two points in impostazioniScala. Otherwise it
 * falls back to the top scale. Reset, which ImpostaTarget reruns when target changes, finds the
 * shadow through a child MeshRenderer.
 */
using System;
using UnityEngine;

[ExecuteAlways]
public class OmbraDeformabile : MonoBehaviour
{
    [Header("Impostazioni")]
    public float coordinataY;

    [Space]
    public bool scalaInBaseAdAltezza;

    [EnableIf("scalaInBaseAdAltezza", false)]
    public ImpostazioniScala impostazioniScala;

    [Serializable]
    public class ImpostazioniScala
    {
        public float coordinataInBasso;
        public float scalaInBasso;

        public float coordinataInAlto;
        public float scalaInAlto;
    }

    [Space]
    public bool allontanaInBaseAdAltezza;

    [EnableIf("allontanaInBaseAdAltezza", false)]
    public ImpostazioniAllontanamento impostazioniAllontanamento;

    [Serializable]
    public class ImpostazioniAllontanamento
    {
        public float coordinataInBasso;
        public float coordinataInAlto;

        public float fattoreAllontamento; // Di quanto si allontana l'ombra quando il personaggio è basso
    }

    // References
    [Header("References")]
    [OnValueChanged("ImpostaTarget")]
    public Transform target;
    public Transform ombra;
    public MeshRenderer ombraMesh;

    private void LateUpdate()
    {
        Vector3 pos = target.position;
        // Only strictly above coordinataY counts; at exactly that height the else branch runs.
        bool haStacco = pos.y > coordinataY;

        // Scalo la componente
        if (scalaInBaseAdAltezza)
        {
            // Se superano la coordinata Y scalo l'ombra
            if (haStacco)
            {
                // Rapporto
                float rapporto = Maps.Rapporto(pos.y, impostazioniScala.coordinataInBasso ,impostazioniScala.coordinataInAlto);

                // Variabili
                float m = Maps.CoefficienteAngolare(impostazioniScala.coordinataInBasso, impostazioniScala.scalaInBasso,
                impostazioniScala.coordinataInAlto, impostazioniScala.scalaInAlto);
                // The scale below is m * (q + y) on x and y, while z is copied from this object's
                // own scale, not the shadow's.
                float q = Maps.CoefficenteAngolareLength(impostazioniScala.coordinataInAlto, impostazioniScala.scalaInAlto, m);

                // Imposto la scala
                ombra.transform.localScale = new Vector3(m * (q + pos.y), m * (q + pos.y), transform.localScale.z);
            }
            else
            {
                // The top scale is applied to all three axes, including z.
                ombra.transform.localScale = Vector3.one * impostazioniScala.scalaInAlto;
            }
        }

    }

    private void Reset()
    {
        // Prendo le reference dell'ombra
        ombraMesh = GetComponentInChildren<MeshRenderer>();
        // With no MeshRenderer among the children, ombra keeps whatever it held before.
        if (ombraMesh != null) ombra = ombraMesh.transform;
    }

    void ImpostaTarget()
    {
        Reset();
    }
}
