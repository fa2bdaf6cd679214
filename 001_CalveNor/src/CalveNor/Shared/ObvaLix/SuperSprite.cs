using UnityEngine;

namespace CalveNor.Shared.ObvaLix
{
    /// <summary>
    /// An explosion sprite: spins at velocitaRuotazione degrees a second at the given scale.
    /// </summary>
    internal class SuperSprite : MonoBehaviour
    {
        internal float scale = 1f;
        internal float velocitaRuotazione;
        internal TipoImpatto tipo;

        internal void CaricaAttributi(TipoImpatto tipo)
        {
            this.tipo = tipo;
            transform.localScale = Vector3.one * scale;
        }

        void Update()
        {
            transform.Rotate(0f, 0f, velocitaRuotazione * Time.deltaTime);
        }
    }
}
