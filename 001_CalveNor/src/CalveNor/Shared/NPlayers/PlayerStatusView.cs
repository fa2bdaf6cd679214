using QuaroZo.SerializableDictionary;
using UnityEngine;

namespace CalveNor.Shared.NPlayers
{
    /// <summary>
    /// The players' status bar: one icon per player.
    /// </summary>
    internal class PlayerStatusView : MonoBehaviour
    {
        [SerializeField] internal SerializableDictionary<Player, GameObject> icons;
    }
}
