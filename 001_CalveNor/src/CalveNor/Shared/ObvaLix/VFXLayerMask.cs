using UnityEngine;

namespace CalveNor.Shared.ObvaLix
{
    /// <summary>
    /// The rendering layers of the explosions in front of the scene.
    /// </summary>
    internal static class VFXLayerMask
    {
        internal static LayerMask BeneficoPrimoPianoLayer = LayerMask.GetMask("BeneficoPrimoPiano");
        internal static LayerMask NocivoPrimoPianoLayer = LayerMask.GetMask("NocivoPrimoPiano");
    }
}
