using UnityEngine;

namespace CalveNor.TwoPlayers.FlappyDunk
{
    /// <summary>
    /// Holds GameObject helpers used by this game.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Takes a LayerMask to apply to the object and, by its name, its whole hierarchy.
        /// </summary>
        public static void SetLayerOnHierarchy(this GameObject gameObject, LayerMask layer)
        {
        }
    }
}
