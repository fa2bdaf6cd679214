using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.Shared.ObvaLix
{
    internal static class ObvaLixUtils
    {
        internal static class Parameters
        {
            /// <summary>
            /// The jelly colour of each impact type that has one.
            /// </summary>
            internal static Dictionary<TipoImpatto, Color> coloriGelatine = new Dictionary<TipoImpatto, Color>();
        }
    }
}
