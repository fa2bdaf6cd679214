using UnityEngine;

namespace CalveNor.Shared.NPlayers
{
    /// <summary>
    /// Shows the CPU's difficulty as a number of lit indicators.
    /// </summary>
    internal class AimingView : MonoBehaviour
    {
        [SerializeField] GameObject[] indicators;

        internal void SetIndicator(int count)
        {
            for (int i = 0; i < indicators.Length; i++)
                indicators[i].SetActive(i < count);
        }
    }
}
