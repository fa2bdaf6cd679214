using UnityEngine;

namespace CalveNor.TwoPlayers.Solitaire
{
    /// <summary>
    /// The drawing order of a card side: its layer band and its order within it.
    /// </summary>
    public class SortingLayerEditor : MonoBehaviour
    {
        public int sortingLayer;
        public int OrderInLayer;
    }
}
