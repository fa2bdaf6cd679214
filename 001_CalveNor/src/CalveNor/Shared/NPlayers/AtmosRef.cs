using UnityEngine;

namespace CalveNor.Shared.NPlayers
{
    /// <summary>
    /// Scene references the level controller reads; the latest one awoken is the singleton.
    /// </summary>
    internal class AtmosRef : MonoBehaviour
    {
        internal static AtmosRef singleton;

        public GameObject playerControls;

        void Awake()
        {
            singleton = this;
        }
    }
}
