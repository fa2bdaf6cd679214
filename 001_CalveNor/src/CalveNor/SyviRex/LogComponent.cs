/*
 * Forwards info and error messages unchanged to Unity's console log.
 */
using UnityEngine;

namespace CalveNor.SyviRex
{
    public static class LogComponent
    {
        public static void Info(string message) => Debug.Log(message);

        public static void Error(string message) => Debug.LogError(message);
    }
}
