using UnityEngine;

namespace CalveNor.Shared.Hubs
{
    // The currency panel's views, named by popups to choose which of them show.
    internal class HeartView : MonoBehaviour { }
    internal class KeyView : MonoBehaviour { }
    internal class EnergyView : MonoBehaviour { }
    internal class CoinView : MonoBehaviour { }
    internal class GemView : MonoBehaviour { }
}
