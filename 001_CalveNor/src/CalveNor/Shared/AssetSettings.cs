using UnityEngine;

namespace CalveNor.Shared
{
    internal static class AssetSettings
    {
        /// <summary>
        /// The app's store id: its bundle identifier.
        /// </summary>
        internal static string AppId => Application.identifier;
    }
}
