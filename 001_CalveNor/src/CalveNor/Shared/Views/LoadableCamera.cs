using UnityEngine;

namespace CalveNor.Shared.Views
{
    /// <summary>
    /// A camera whose object is only active while it is loaded.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    internal class LoadableCamera : MonoBehaviour
    {
        internal bool isLoaded { get; private set; }

        internal void Load()
        {
            gameObject.SetActive(true);
            isLoaded = true;
        }

        internal void Unload()
        {
            isLoaded = false;
            gameObject.SetActive(false);
        }
    }
}
