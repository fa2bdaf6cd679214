using System.Collections;
using CalveNor.Shared.Utils;
using UnityEngine;

namespace CalveNor.Shared.Utilities
{
    internal static class IEnumeratorExtensions
    {
        /// <summary>
        /// Runs the routine as a coroutine on ThreadUtil's host object.
        /// </summary>
        internal static Coroutine Start(this IEnumerator routine)
        {
            return ThreadUtil.StartCoroutine(routine);
        }
    }
}
