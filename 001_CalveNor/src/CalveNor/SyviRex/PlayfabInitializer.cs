using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// Holds the player objects of a game, in seat order.
    /// </summary>
    public class PlayfabInitializer : MonoBehaviour
    {
        public List<GameObject> Players = new List<GameObject>();
    }
}
