/*
 * Thin wrappers over Unity's Debug log. Message delegates run only when the wrapper is called, and
 * a failed assertion logs an error instead of throwing.
 */
using System;
using UnityEngine;

namespace CalveNor.SyviRex.Logging
{
    /// <summary>
    /// Messages are built only when logged.
    /// </summary>
    public static class Logger
    {
        public static void Assert(bool condition, string message = "")
        {
            // Execution carries on after a failed assertion.
            if (!condition)
                Debug.LogError("Assertion failed " + message);
        }

        public static void Log(Func<string> createMessage)
        {
            Debug.Log(createMessage());
        }

        public static void LogError(Func<string> createMessage)
        {
            Debug.LogError(createMessage());
        }

        public static void LogException(Exception exception, Func<string> createMessage)
        {
            // The message is logged before the exception, so it appears first in the console.
            Debug.LogError(createMessage());
            Debug.LogException(exception);
        }
    }
}
